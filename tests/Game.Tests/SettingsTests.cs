/*
 * Checks that the mute and shake settings and the help guide behave as expected and that the mute
 * and shake choices survive a restart. It also checks that the back key asks before quitting. The
 * test drives the game through Play.Run and reads each show as a piece of the output split on the
 * state: marker.
 */
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void MuteShakeHelpAreKeptAndBackKeyAsksBeforeQuitting()
        {
            string device = Play.NewDevice();
            // Mute and shake are switched off before the game is played, so the later check that
            // the last log has no audio: line depends on mute holding through the round.
            string[] screens = Play.Run(device, "wait 2", "click _btnClose", "click _btnMute", "click btnShakeIcon",
                "click _btnQuestion", "wait 1", "show", "click UIGuide(Clone)/_btnClose", "key escape", "show",
                "key escape", "show", "click _btnStartGame", "tap", "contact ball bottomBorder", "wait 2").Split("state:");
            Assert.Contains("_imgMute (Prefab/Items/icon_Mute)", screens[0]);
            Assert.Contains("btnShakeIcon [button] (Prefab/Items/noshake)", screens[0]);
            Assert.Contains("UIGuide(Clone)", screens[0]);
            Assert.DoesNotContain("UIGuide", screens[1]);
            Assert.Contains("UIAlert(Clone)", screens[1]);
            // Splitting on the alert name gives at most two pieces, so a second escape may leave
            // one alert open but never stacks a second one.
            Assert.True(screens[2].Split("UIAlert(Clone)").Length <= 2);
            Assert.DoesNotContain("audio:", Play.LastLog);

            string again = Play.Run(device, "wait 2", "show", "click _btnMute", "click btnShakeIcon", "show",
                "key escape", "click _btnConfirm", "show");
            string[] restarted = again.Split("state:");
            Assert.Contains("_imgMute (Prefab/Items/icon_Mute)", restarted[0]);
            Assert.Contains("(Prefab/Items/noshake)", restarted[0]);
            Assert.Contains("_imgMute (Prefab/Items/icon_Voice)", restarted[1]);
            Assert.Contains("(Prefab/Items/shake)", restarted[1]);
            // Three pieces means exactly two state markers appeared, although three shows were
            // sent.
            Assert.Equal(3, restarted.Length);
        }
    }
}
