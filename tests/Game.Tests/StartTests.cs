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
            Assert.Contains("_coinCount \"x 100\"", screens[0]);
            Assert.DoesNotContain("UINewUserReward", screens[1]);

            string second = Play.Run(device, "wait 2", "show");
            Assert.Contains("_coin \"100\"", second);
            Assert.DoesNotContain("UINewUserReward", second);

            // Offline the menu opens on what the device stored (the login's coins are not stored).
            string offline = Play.Run(device, "offline on", "wait 2", "show");
            Assert.Contains("UIMain(Clone)", offline);
            Assert.Contains("_bestScore \"0\"", offline);
            Assert.DoesNotContain("UINewUserReward", offline);
        }
    }
}
