/*
 * Checks the leaderboards, name changes and the config page end to end. Several devices play the
 * same short endless game against one server started once per test process. Records from every
 * test stay on that server, so places are checked against each other, not as fixed numbers. Rows
 * and OwnRank pull the board rows and the player's own rank out of a printed screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class RankTests
    {
        // Two swishes (2 + 3) and a fall; the revive offer is declined.
        private static readonly string[] EndlessGame =
        {
            "wait 2", "click _btnClose", "click _btnStartGame", "wait 0.5", "tap", "contact ball ring1/hoop",
            "contact ball ring2/hoop", "contact ball bottomBorder", "wait 2", "click _btnClose", "wait 2", "show",
        };

        /// <summary>The rows of one list in order: rank shown (medal or number), name, place, score.</summary>
        private static List<(int Rank, string Name, string Place, int Score)> Rows(string screen, string grid)
        {
            // Takes the text from the named grid, lazily, up to the next section marker or the
            // end, so rows from later grids are left out.
            string part = Regex.Match(screen, grid + @"[\s\S]*?(?=_scrollViews|_noRankTitle|_imgRank|_rankStr|$)").Value;
            // A row shows either a medal image rank_N or a number, and only one of groups 1 and 2
            // matches. Joining them gives the rank: for example, rank_2 and an empty group 2 give
            // 2.
            return Regex.Matches(part, @"row\s+(?:_rankTitle \(Prefab/Items/rank_(\d)\)|_rank ""(\d+)"")\s+_name ""([^""]*)""\s+_location ""([^""]*)""\s+_score ""(\d+)""")
                .Select(m => (int.Parse(m.Groups[1].Value + m.Groups[2].Value), m.Groups[3].Value, m.Groups[4].Value, int.Parse(m.Groups[5].Value)))
                .ToList();
        }

        private static string OwnRank(string screen)
        {
            // Returns the first group that matched: the medal digit, or the rank text, which is
            // not a number when the player has no record.
            return Regex.Match(screen, @"_imgRank \(Prefab/Items/rank_(\d)\)|_rankStr ""([^""]*)""").Groups.Values.Skip(1).First(g => g.Success).Value;
        }

        [Fact]
        public void GuestRenamesThenBoardsRankByScoreFollowTheDeviceAreaAndFifthTipOpensTuning()
        {
            string first = Play.NewDevice();
            string second = Play.NewDevice();
            // The first device scores 2 + 3 = 5. The second makes a plain pass worth 1, then
            // falls, so it must rank below.
            Play.Run(first, EndlessGame);
            Play.Run(second, "wait 2", "click _btnClose", "click _btnStartGame", "wait 0.5", "tap",
                "contact ball ring1/frameTop", "contact ball ring1/hoop", "contact ball bottomBorder", "wait 3");
            string secondName = Regex.Match(Play.Run(second, "wait 2", "click _configBtn", "wait 1", "show"), @"_userName ""([^""]*)""").Groups[1].Value;

            // The screens are the guest's name dialog, the page after the rename, the area tab,
            // the tips at the fourth _btnTip press, the page after the fifth press, and the page
            // after two _adState clicks.
            string[] screens = Play.Run(first, "wait 2", "click _configBtn", "wait 1", "show",
                "type _nameInput 飞球王", "click _btnConfirm", "wait 5", "show",
                "click _tabs[1]", "wait 1", "show",
                "click _btnTip", "click UIRankTips(Clone)/_btnClose", "click _btnTip", "click UIRankTips(Clone)/_btnClose",
                "click _btnTip", "click UIRankTips(Clone)/_btnClose", "click _btnTip", "show",
                "click UIRankTips(Clone)/_btnClose", "click _btnTip", "show",
                "click _adState", "click _adState", "show").Split("state:");
            Assert.Contains("_nameInput [input \"游客", screens[0]);

            Assert.DoesNotContain("UIChangeName", screens[1]);
            Assert.Contains("_userName \"飞球王\"", screens[1]);
            var total = Rows(screens[1], "totalRankGrid");
            // Scores must run highest first, ranks must run 1, 2, 3 and on without gaps, and the
            // own rank shown on the page must match the player's own row.
            Assert.Equal(total.Select(r => r.Score).OrderByDescending(s => s), total.Select(r => r.Score));
            Assert.Equal(Enumerable.Range(1, total.Count), total.Select(r => r.Rank));
            var own = total.Single(r => r.Name == "飞球王");
            Assert.Equal(5, own.Score);
            Assert.True(total.FindIndex(r => r.Name == secondName) > total.IndexOf(own));
            Assert.Equal(own.Rank.ToString(), OwnRank(screens[1]));

            Assert.Contains("_selfLocation \"北京 朝阳区\"", screens[2]);
            // Both area boards must list the renamed player with the device's area and must not
            // list the other device.
            foreach (string grid in new[] { "provinceRankGrid", "cityRankGrid" })
            {
                var rows = Rows(screens[2], grid);
                Assert.Contains(("飞球王", "北京 朝阳区"), rows.Select(r => (r.Name, r.Place)));
                Assert.DoesNotContain(secondName, rows.Select(r => r.Name));
            }

            Assert.Contains("UIRankTips(Clone)", screens[3]);
            Assert.DoesNotContain("UIConfig", screens[3]);
            // The fifth press opens the _gravity tuning field instead of the tips, and two
            // _adState clicks leave the shown state unchanged.
            Assert.Contains("_gravity [input \"", screens[4]);
            Assert.DoesNotContain("UIRankTips", screens[4]);
            Assert.Contains("_adStateStr \"开启\"", screens[4]);
            Assert.Contains("_adStateStr \"开启\"", screens[5]);
        }

        [Fact]
        public void NameDialogRefusesEmptyAndForbiddenWordsAndKeepsTheGuestName()
        {
            string device = Play.NewDevice();
            string[] screens = Play.Run(device, "wait 2", "click _btnClose", "click _configBtn", "wait 1",
                "type _nameInput", "click _btnConfirm", "show", "click UIMessageBox(Clone)/_btnClose",
                "type _nameInput 我是超级管理员", "click _btnConfirm", "show", "click UIMessageBox(Clone)/_btnClose",
                "type _nameInput myadmin1", "click _btnConfirm", "wait 1", "show").Split("state:");
            // An empty name and both entries with forbidden words are refused with a message; the
            // dialog stays open and the guest name is kept.
            Assert.Contains("_message \"名字不能为空\"", screens[0]);
            Assert.Contains("_message \"输入中包含非法字符，请重新输入！\"", screens[1]);
            Assert.Contains("_message \"输入中包含非法字符，请重新输入！\"", screens[2]);
            Assert.Contains("UIChangeName(Clone)", screens[2]);
            Assert.Contains("_userName \"游客", screens[2]);

            // Nothing was stored: the guest is asked again.
            Assert.Contains("UIChangeName(Clone)", Play.Run(device, "wait 2", "click _configBtn", "wait 1", "show"));
        }

        [Fact]
        public void EqualBestsRankInRecordOrderOwnRowAgreesWithTheResultAndNoGameIsNotListed()
        {
            for (int i = 0; i < 3; i++)
            {
                // Three devices first record the same best of 5, so this one ranks fourth or
                // lower, lower still if other tests left records.
                Play.Run(Play.NewDevice(), EndlessGame);
            }
            string device = Play.NewDevice();
            string[] screens = Play.Run(device, EndlessGame.Concat(new[] { "click _btnHome", "wait 1", "click _configBtn", "wait 5",
                "click UIChangeName(Clone)/_btnBack", "show" }).ToArray()).Split("state:");
            int place = int.Parse(Regex.Match(screens[0], @"最高分排名第(\d+)").Groups[1].Value);
            Assert.True(place >= 4);
            Assert.Equal(place.ToString(), OwnRank(screens[1]));
            string name = Regex.Match(screens[1], @"_userName ""([^""]*)""").Groups[1].Value;
            var total = Rows(screens[1], "totalRankGrid");
            // The row at the place shown on the result screen must be this player's, and the row
            // above must also have scored 5, so equal bests keep record order.
            Assert.Equal((place, name, 5), (total[place - 1].Rank, total[place - 1].Name, total[place - 1].Score));
            Assert.Equal(5, total[place - 2].Score);

            // A device that never played sees the not-listed text in place of a rank.
            string never = Play.Run(Play.NewDevice(), "wait 2", "click _btnClose", "click _configBtn", "wait 5", "show");
            Assert.Equal("未上榜", OwnRank(never));
        }
    }
}
