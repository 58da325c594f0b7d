/*
 * Checks achievements end to end, by sending typed commands to the Player process through Play.Run
 * and reading what it prints, and directly on the AchievementManager singleton after Fresh resets
 * it onto a new data folder. Each show's printout ends with a "state:" marker, so after splitting,
 * screens[i] holds the (i+1)th show. Another Play.Run on the same device folder acts as a restart,
 * and that is how kept state is checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests
    {
        [Fact]
        public void GameFillsTheListClaimPaysAndRaisesTheLevelOfflineChangesNothingAndRestartKeepsIt()
        {
            string device = Play.NewDevice();
            // Six hoop contacts in a row are swishes worth 2, 3, 4, 4, 4 and 4, so the game scores
            // 21. The fall ends it, and _btnClose declines the revive. Then come the home screen,
            // the list, one claim and an offline claim.
            string[] screens = Play.Run(device, "wait 2", "click _btnClose", "click _btnStartGame", "wait 0.5", "tap",
                "contact ball ring1/hoop", "contact ball ring2/hoop", "contact ball ring3/hoop",
                "contact ball ring4/hoop", "contact ball ring5/hoop", "contact ball ring6/hoop",
                "contact ball bottomBorder", "wait 3", "click _btnClose", "wait 3", "click _btnHome", "wait 1", "show",
                "click _btnAchivement", "wait 1", "show",
                "click _getReward", "wait 1", "show",
                "offline on", "click _getReward", "wait 1", "show").Split("state:");
            // The badge counts achievements that have a level ready to claim, and the list has one
            // claim button for each such row.
            Assert.Contains("_AchivementCountText \"3\"", screens[0]);
            Assert.Equal(3, Regex.Matches(screens[1], "_getReward \\[button\\]").Count);
            Assert.Contains("已达成成就 <color=#FA7C1E>0/38</color>", screens[1]);
            Assert.Contains("_name \"高分达人 等级.1\"", screens[1]);

            // 110 is a new device's 100 coins plus the 10 paid by high score level 1. The row then
            // moves to level 2, showing the 21 points against its goal of 50.
            Assert.Contains("_coin \"110\"", screens[2]);
            Assert.Contains("_name \"高分达人 等级.2\"", screens[2]);
            Assert.Contains("_progress \"21/50\"", screens[2]);
            Assert.Contains("已达成成就 <color=#FA7C1E>1/38</color>", screens[2]);
            Assert.Contains("_AchivementCountText \"2\"", screens[2]);

            // Offline, the claim shows this message and leaves the coins and the claim buttons as
            // they were.
            Assert.Contains("_message \"当前没有网络连接，请检查网络后重试\"", screens[3]);
            Assert.Contains("_coin \"110\"", screens[3]);
            Assert.Equal(2, Regex.Matches(screens[3], "_getReward \\[button\\]").Count);

            string again = Play.Run(device, "wait 2", "click _btnAchivement", "wait 1", "show");
            Assert.Contains("_coin \"110\"", again);
            Assert.Contains("_name \"高分达人 等级.2\"", again);
            Assert.Contains("_progress \"21/50\"", again);
        }

        [Fact]
        public void HiddenDescriptionShowsOnlyOnceTheLastLevelIsClaimed()
        {
            string device = Play.NewDevice();
            // Points this process's engine at the device folder before PlayerPrefs is written, so
            // the Player run on this device loads the stored state.
            EngineHost.PersistentDataPath = device;
            // SameScoreThreeTime reached but unclaimed; TotalDeadMethods reached and claimed.
            PlayerPrefs.SetString("CurrentAchievementState", string.Join(",", Enumerable.Range(1, 15)
                .Select(id => id + (id == 10 ? ",3,0" : id == 11 ? ",4,1" : ",0,0"))));
            // The stored text is flat id,progress,level triples for ids 1 to 15, such as
            // 1,0,0,...,10,3,0,11,4,1,...; all other ids hold zeros.
            string output = Play.Run(device, "wait 2", "click _btnClose", "click _btnAchivement", "wait 1", "show");
            // The \n and the spaces must match how the Player indents nested objects.
            Assert.Contains("_name \"似曾相识\"\n          _desc \"成就达成后可获知详细说明\"", output);
            Assert.Contains("_name \"花式出局\"\n          _desc \"体验所有的出局方式\"", output);
        }

        /// <summary>
        /// The singleton outlives each test, so its list is replaced, the file is loaded again and
        /// progress is cleared before LoadAchievement reads the new, empty folder.
        /// </summary>
        static AchievementManager Fresh()
        {
            EngineHost.PersistentDataPath = Play.NewDevice();
            SkinManager.Instance.Init();
            AchievementManager manager = AchievementManager.Instance;
            manager.Achievements = new List<Achievement>();
            FileReader.LoadAchievementFile();
            manager.GetAchievementProgress().Clear();
            manager.LoadAchievement();
            return manager;
        }

        static AchievementInfo Row(AchievementManager manager, Achievement.AchivementType type)
        {
            return manager.GenerateAchievementsInfo().Single(i => i.id == (int)type);
        }

        [Fact]
        public void ClaimableLevelIsTheFirstReachedUnclaimedOneAndTheLastClaimedIsMax()
        {
            AchievementManager manager = Fresh();
            Achievement.AchivementType high = Achievement.AchivementType.SingleGameHighScore;
            // 19 is below level 1's goal, so level 1 is offered but cannot be claimed.
            manager.UpdateAchievementProgress(high, 19);
            AchievementInfo row = Row(manager, high);
            Assert.Equal((1, false), (row.level, row.canGetReward));
            Assert.Equal(0, manager.GetAchievementCount());

            // At 60, levels 1 and 2 are both reached, yet GetAchievementCount is 1 because it
            // counts claimable rows, not levels.
            manager.UpdateAchievementProgress(high, 60);
            row = Row(manager, high);
            Assert.Equal((1, true, 10), (row.level, row.canGetReward, row.coin));
            Assert.Equal(1, manager.GetAchievementCount());

            // Recording level 1 as claimed moves the row to the next reached level, 2, which pays
            // 20.
            manager.UpdateAchievementLevel(high, 1);
            row = Row(manager, high);
            Assert.Equal((2, true, 20), (row.level, row.canGetReward, row.coin));

            manager.UpdateAchievementLevel(high, 2);
            row = Row(manager, high);
            Assert.Equal((3, false, false), (row.level, row.canGetReward, row.isMaxLevel));

            // Once level 3 is reached and claimed, the row stays at 3 as its max.
            // AchievementCount, unlike GetAchievementCount, totals claimed levels, here 3.
            manager.UpdateAchievementProgress(high, 100);
            manager.UpdateAchievementLevel(high, 3);
            row = Row(manager, high);
            Assert.Equal((3, false, true), (row.level, row.canGetReward, row.isMaxLevel));
            Assert.Equal(3, manager.AchievementCount);
        }

        [Fact]
        public void ListSortsByCompletionHighestFirstAndMaxLevelLast()
        {
            AchievementManager manager = Fresh();
            // TotalDeadMethods is at max after level 1 and must sort last. The three rows with
            // partial progress must keep the order ids 1, 7, 2, most complete first; the other
            // rows' places are not checked.
            manager.UpdateAchievementProgress(Achievement.AchivementType.TotalDeadMethods, 4);
            manager.UpdateAchievementLevel(Achievement.AchivementType.TotalDeadMethods, 1);
            manager.UpdateAchievementProgress(Achievement.AchivementType.TotalScore, 100);
            manager.UpdateAchievementProgress(Achievement.AchivementType.TotalGameTime, 8);
            manager.UpdateAchievementProgress(Achievement.AchivementType.SingleGameHighScore, 20);

            List<int> ids = manager.GenerateAchievementsInfo().Select(i => i.id).ToList();
            int[] order = { 1, 7, 2 };
            Assert.Equal(order, ids.Where(order.Contains));
            Assert.Equal(15, ids.Count);
            Assert.Equal((int)Achievement.AchivementType.TotalDeadMethods, ids[14]);
        }

        [Fact]
        public void ProgressAndLevelOnlyRiseFromPlayLoginAndRepeatedScores()
        {
            AchievementManager manager = Fresh();
            Achievement.AchivementType high = Achievement.AchivementType.SingleGameHighScore;
            manager.UpdateAchievementProgress(high, 30);
            manager.UpdateAchievementLevel(high, 1);
            // Lower progress or levels leave 30 and 1 in place, whether set directly, through
            // UpdateAchievements or through RefreshAchievementStates. Only the higher 70 and 2 are
            // taken.
            manager.UpdateAchievementProgress(high, 10);
            manager.UpdateAchievementLevel(high, 0);
            manager.UpdateAchievements(new List<AchievementProgress> { new AchievementProgress { id = (int)high, progress = 5, level = 0 } });
            manager.RefreshAchievementStates(new List<AchievementProgress> { new AchievementProgress { id = (int)high, progress = 5, level = 0 } });
            Assert.Equal((30, 1), (manager.GetAchievementProgress(high), manager.GetAchievementLevel(high)));

            manager.UpdateAchievements(new List<AchievementProgress> { new AchievementProgress { id = (int)high, progress = 70, level = 2 } });
            Assert.Equal((70, 2), (manager.GetAchievementProgress(high), manager.GetAchievementLevel(high)));

            // SameScoreThreeTime keeps the longest run of equal scores: 7, 7 gives 2, 8 breaks the
            // run, and three 10s raise it to 3.
            manager.AddScore(7);
            manager.AddScore(7);
            manager.AddScore(8);
            manager.AddScore(9);
            Assert.Equal(2, manager.GetAchievementProgress(Achievement.AchivementType.SameScoreThreeTime));
            manager.AddScore(10);
            manager.AddScore(10);
            manager.AddScore(10);
            Assert.Equal(3, manager.GetAchievementProgress(Achievement.AchivementType.SameScoreThreeTime));

            // A repeated dead method counts only once.
            manager.AddDeadMethod(GameManager.DeadMethod.TouchBottom);
            manager.AddDeadMethod(GameManager.DeadMethod.TouchBottom);
            Assert.Equal(1, manager.GetAchievementProgress(Achievement.AchivementType.TotalDeadMethods));
        }

        [Fact]
        public void TotalScoreResumesFromStoredProgressAfterARestart()
        {
            AchievementManager manager = Fresh();
            // Stored TotalScore progress must come back as GameManager's TotalScore after a reload
            // and DataManager.InitData.
            manager.UpdateAchievementProgress(Achievement.AchivementType.TotalScore, 3);
            manager.SaveAchievementProgress();
            manager.GetAchievementProgress().Clear();
            manager.LoadAchievement();

            DataManager.Instance.InitData();
            Assert.Equal(3, GameManager.Instance.TotalScore);
        }
    }
}
