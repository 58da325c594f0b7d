/*
 * Checks mission levels end to end through Play.Run, and directly on the MissionManager singleton
 * and on SceneMission objects whose private fields are set by reflection. The direct tests set
 * CurrentMissionId and CurrentRingId before each scene call that reads them. Those that create
 * engine objects end with EngineHost.Reset.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Scripts.Core.Resource;
using Scripts.Logic.GameObjects;
using Scripts.Scenes;
using Scripts.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        // Level 4 (the last node on the map): 10 rings, 3 swishes required, reward 60.
        private static readonly string[] Level4 = { "click UIMissionNode(Clone)/_btnMission", "click _btnStartMission", "wait 1" };

        private static IEnumerable<string> SwishAll()
        {
            // Swishes all ten rings of level 4, crosses the finish line and waits for the end
            // screen.
            return Enumerable.Range(1, 10).Select(i => "contact ball ring" + i + "/hoop")
                .Concat(new[] { "contact ball finishLine(Clone)", "wait 3" });
        }

        [Fact]
        public void MapLevelFailRestartAndFinishPaysTheReward()
        {
            List<string> commands = new List<string> { "wait 2", "click _btnClose", "click _btnMission", "wait 1", "show" };
            commands.AddRange(Level4);
            // The screens are the map, level 4 before the first tap, its fail screen, the level
            // after the restart, and the finished level.
            commands.AddRange(new[] { "show", "tap", "contact ball ring1/frameTop", "wait 3", "show", "click _btnReStart", "wait 1", "show", "tap" });
            commands.AddRange(SwishAll());
            commands.Add("show");
            string[] screens = Play.Run(Play.NewDevice(), commands.ToArray()).Split("state:");

            // Splitting on the node name gives one piece more than there are nodes.
            Assert.Equal(4, screens[0].Split("UIMissionNode(Clone)").Length - 1);
            Assert.Contains("world: ball ring1 ring2 ring3 ring4 ring5 ring6 ring7 ring8 ring9 ring10 finishLine(Clone)", screens[1]);
            // After ring1's frame is touched and time passes, the fail screen counts all 10 rings
            // as still left.
            Assert.Contains("_txtFail \"距离终点还有10个篮筐\"", screens[2]);
            Assert.Contains("world: ball ring1 ", screens[3]);
            Assert.DoesNotContain("UIMissionFail", screens[3]);
            Assert.Contains("UIMissionComplete(Clone)", screens[4]);
            Assert.Contains("_txtReward \"奖励：+60\"", screens[4]);
            // 160 is a new device's 100 coins plus the reward of 60.
            Assert.Contains("_coin \"160\"", screens[4]);
            Assert.Contains("(Prefab/Mission/mission_bg_1)", screens[4]);
        }

        [Fact]
        public void RewardIsPaidOnlyTheFirstTimeInTheRunAndAfterARestart()
        {
            string device = Play.NewDevice();
            List<string> commands = new List<string> { "wait 2", "click _btnClose", "click _btnMission", "wait 1" };
            for (int i = 0; i < 2; i++)
            {
                commands.AddRange(Level4);
                commands.Add("tap");
                commands.AddRange(SwishAll());
                commands.AddRange(new[] { "show", "click _btnComfirm" });
            }
            string[] screens = Play.Run(device, commands.ToArray()).Split("state:");
            Assert.Contains("_txtReward \"奖励：+60\"", screens[0]);
            Assert.Contains("_coin \"160\"", screens[0]);
            // The second finish shows the no-reward text and pays nothing.
            Assert.Contains("_txtNoRewardMissionInfo \"顺利通过第4关\"", screens[1]);
            Assert.DoesNotContain("_txtReward", screens[1]);
            Assert.Contains("_coin \"160\"", screens[1]);

            // A new start learns the completed level from the login reply.
            string again = Play.Run(device, "wait 2", "click _btnMission", "wait 1", Level4[0], "show");
            Assert.Contains("_txtNoRewardMissionInfo", again);
            Assert.DoesNotContain("_txtReward", again);
            Assert.Contains("_coin \"160\"", again);
        }

        [Fact]
        public void TablesAndLevelFilesKeepTheirDotDecimalsUnderACommaLocaleAndLoadEveryRingLayout()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the comma is the decimal mark, so -0.044 and 1.2 come back only if the
            // dots in the files are read as decimal points whatever the locale.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                MissionManager.Instance.Init();
                Assert.Equal(-0.044f, MissionManager.Instance.GetMissionConfigById(1).scrollSpeed);
                Assert.Equal(new[] { 6, 8, 8, 10 }, MissionManager.Instance.Missions.Select(m => m.ringConfig.Count));
                Assert.Equal(1.2f, MissionManager.Instance.Missions[0].ringConfig[0].scale);

                // Level 4's file ends with a newline; its first ring is 1.2 wide, its second at y 0.5.
                SceneMission scene = new SceneMission();
                GameObject root = new GameObject("GameObjects");
                // InitRings needs the scene's private root and ball, which reflection sets here;
                // the ball is taken from the ball prefab.
                typeof(SceneMission).GetField("_gameObjectsRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene, root);
                typeof(SceneMission).GetField("_ball", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(scene, ResLoad.Get("prefab/ball", ResideType.None, 0).GetGameObject().GetComponent<Ball>());
                MissionManager.Instance.CurrentMissionId = 4;
                MissionManager.Instance.CurrentRingId = 1;
                // Builds level 4 from ring 1. The root's children follow the file's ring order, so
                // child 0 is the first ring and child 1 the second.
                scene.InitRings(1);
                Assert.Equal(10, typeof(SceneMission).GetField("_totalRingCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene));
                Assert.Equal(1.2f, root.transform.GetChild(0).localScale.x);
                Assert.Equal(0.5f, root.transform.GetChild(1).position.y);
            }
            finally
            {
                // Runs even when an assert fails, so later tests neither run under de-DE nor see
                // this test's objects.
                CultureInfo.CurrentCulture = culture;
                EngineHost.Reset();
            }
        }

        [Fact]
        public void OpenMapKeepsOneNodePerLevelWhenTheLoginRefreshesTheSkins()
        {
            EngineHost.PersistentDataPath = Play.NewDevice();
            MissionManager.Instance.Init();
            SkinManager.Instance.Init();
            UIMission map = Object.Instantiate(Resources.Load("prefab/UI/UIMission", typeof(UIMission))) as UIMission;
            // One frame lets the map build its nodes. Setting the skins again, as a login reply
            // does, followed by another frame must still leave one node per level.
            EngineHost.Step();
            SkinManager.Instance.SetCurrentSkins(SkinManager.Instance.GetCurrentSkins());
            EngineHost.Step();
            Assert.Equal(4, map._content.GetComponentsInChildren<UIMissionNode>().Length);
            EngineHost.Reset();
        }

        [Fact]
        public void SwishRequirementFailsOnceTheRemainingRingsCannotMeetIt()
        {
            MissionManager.Instance.Init();
            SceneMission scene = new SceneMission();
            // Only the ring total is set; the required swishes come from the current level.
            typeof(SceneMission).GetField("_totalRingCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene, 10);

            // Level 4 needs 3 swishes of its 10 rings.
            MissionManager.Instance.CurrentMissionId = 4;
            MissionManager.Instance.CurrentRingId = 1;
            // Level 4 needs 3 swishes out of 10 rings. At ring 8, rings 8, 9 and 10 can still give
            // 3; at ring 9 only 2 remain.
            Assert.False(scene.HasFailToSwishRequire());
            MissionManager.Instance.CurrentRingId = 8;
            Assert.False(scene.HasFailToSwishRequire());
            MissionManager.Instance.CurrentRingId = 9;
            Assert.True(scene.HasFailToSwishRequire());

            // A swish counts toward the requirement: one swish, then at ring 9 three are still possible.
            MissionManager.Instance.CurrentRingId = 1;
            // SwitchShoot records one swish, leaving 2 needed. At ring 9, rings 9 and 10 are
            // enough; at ring 10 only 1 is left.
            scene.SwitchShoot();
            MissionManager.Instance.CurrentRingId = 9;
            Assert.False(scene.HasFailToSwishRequire());
            MissionManager.Instance.CurrentRingId = 10;
            Assert.True(scene.HasFailToSwishRequire());

            // A level without a requirement never fails on it.
            MissionManager.Instance.CurrentMissionId = 1;
            // Ring 11 is past all 10 rings, yet level 1 has no swish requirement, so the check
            // stays false.
            MissionManager.Instance.CurrentRingId = 11;
            Assert.False(scene.HasFailToSwishRequire());
        }
    }
}
