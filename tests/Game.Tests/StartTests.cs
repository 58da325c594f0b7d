/*
 * Checks the first-start coin reward: it is given once, kept across restarts and shown from stored
 * data when offline. It also checks how GameManager.DealWithConfigs treats a server config that
 * lacks the difficulty table and the activity times. Play.Run is called three times on the same
 * device so later runs see what earlier ones saved.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewDeviceGetsCoinsAndRewardOnceAndKeepsThemOffline()
        {
            string device = Play.NewDevice();
            string first = Play.Run(device, "wait 2", "show", "click _btnClose", "show");
            string[] screens = first.Split("state:");
            Assert.Contains("UIMain(Clone)", screens[0]);
            Assert.Contains("_coin \"100\"", screens[0]);
            // On a new device the reward dialog shows the 100 coins that the menu balance also
            // shows.
            Assert.Contains("_coinCount \"x 100\"", screens[0]);
            Assert.DoesNotContain("UINewUserReward", screens[1]);

            // A second start on the same device keeps the balance at 100 without showing the
            // reward again.
            string second = Play.Run(device, "wait 2", "show");
            Assert.Contains("_coin \"100\"", second);
            Assert.DoesNotContain("UINewUserReward", second);

            // Offline the menu opens on what the device stored from the last login.
            string offline = Play.Run(device, "offline on", "wait 2", "show");
            Assert.Contains("UIMain(Clone)", offline);
            Assert.Contains("_bestScore \"0\"", offline);
            Assert.DoesNotContain("UINewUserReward", offline);
        }

        [Fact]
        public void ConfigWithoutDifficultiesOrActivityTimesKeepsTheLocalTableAndReadsTheRest()
        {
            // The test server's config.json is loaded and edited in memory, so the file itself
            // stays unchanged.
            Hashtable config = (Hashtable)((Hashtable)JSON.JsonDecode(File.ReadAllText(
                Path.Combine(AppContext.BaseDirectory, "GameServerData", "config.json"))))["platform_config"];
            ((Hashtable)config["game_config"]).Remove("difficulty_v2");
            ((Hashtable)config["activity_switch"]).Remove("time");
            // store_switch is set to "0" so the test can see that the rest of the config is still
            // read.
            config["store_switch"] = "0";
            GameManager.Instance.Difficulties.Clear();
            // LoadDifficulty is private, so it is called through reflection to fill the local
            // table whose size the test compares against.
            typeof(GameManager).GetMethod("LoadDifficulty", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameManager.Instance, null);
            int local = GameManager.Instance.Difficulties.Count;
            // StoreSwitch starts true here so that false after DealWithConfigs can only come from
            // the config.
            GameManager.Instance.StoreSwitch = true;

            // DealWithConfigs expects the platform config wrapped under a data key.
            GameManager.DealWithConfigs(new Hashtable { { "data", config } });
            // A non-empty local table keeps the equality below from passing trivially at zero.
            Assert.True(local > 0);
            Assert.Equal(local, GameManager.Instance.Difficulties.Count);
            Assert.False(GameManager.Instance.StoreSwitch);
        }
    }
}
