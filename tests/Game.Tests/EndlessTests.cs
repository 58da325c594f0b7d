/*
 * Plays endless games through Play.Run and checks scoring, pause, a coin revive, the result
 * screen, coins and the best score kept across runs.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class EndlessTests
    {
        private static readonly string[] Start = { "wait 2", "click _btnClose", "click _btnStartGame", "wait 0.5", "tap" };

        private static string Score(string screen)
        {
            // Gives the first _score value on the screen, or an empty string if none is shown.
            return Regex.Match(screen, "_score \"(\\d+)\"").Groups[1].Value;
        }

        [Fact]
        public void PlayReviveWithCoinsResultRestartAndHomeKeepTheBest()
        {
            string device = Play.NewDevice();
            // Ring1's frame and then its hoop make a plain pass worth 1; swishes on rings 2 and 3
            // add 2 and 3, giving 6. The 30-coin revive leaves 70 of the starting 100.
            string[] screens = Play.Run(device, Start[0], Start[1], Start[2], Start[3], Start[4],
                "contact ball ring1/frameTop", "contact ball ring1/hoop", "show",
                "contact ball ring2/hoop", "contact ball ring3/hoop", "show",
                "click _pauseBtn", "wait 2", "show", "click _pauseBtn", "show",
                "contact ball bottomBorder", "wait 2", "show",
                "click _btnCoinReborn", "wait 1", "show",
                "tap", "contact ball topBorder", "wait 3", "show",
                "click _btnRestart", "wait 1", "tap", "contact ball bottomBorder", "wait 3", "click _btnHome", "wait 1", "show").Split("state:");
            Assert.Equal("1", Score(screens[0]));
            Assert.Equal("6", Score(screens[1]));
            Assert.Contains("(Prefab/Items/x3)", screens[1]);
            // StartsWith checks the words right after a marker, which are the state at the show
            // before: paused, then playing again.
            Assert.StartsWith(" Pause", screens[3]);
            Assert.StartsWith(" Playing", screens[4]);
            Assert.Contains("UIReborn(Clone)", screens[4]);
            Assert.Contains("_txtReliveCoin1 \"x30\"", screens[4]);
            Assert.Contains("_score \"6\"", screens[5]);
            Assert.DoesNotContain("UIReborn", screens[5]);
            Assert.Contains("_scoreShow \"6\"", screens[6]);
            Assert.Contains("_newRecord", screens[6]);
            Assert.Contains("_rankTxt \"打败了全国", screens[6]);
            Assert.Contains("_bestScore \"6\"", screens[7]);
            Assert.Contains("_coin \"70\"", screens[7]);

            Assert.Contains("_bestScore \"6\"", Play.Run(device, "wait 2", "show"));
        }

        [Fact]
        public void SwishStreakScoresTwoThreeFourAndPlainPassResetsItAndEachRingScoresOnce()
        {
            // A second ring1 contact adds nothing, so the score is 2. Rings 2 to 4 add 3, 4 and 4,
            // the streak stopping at 4, for 13. Ring5's frame makes its pass a plain 1 and resets
            // the streak, so ring6 gives 2, for 16.
            string[] screens = Play.Run(Play.NewDevice(), Start[0], Start[1], Start[2], Start[3], Start[4],
                "contact ball ring1/hoop", "contact ball ring1/hoop", "show",
                "contact ball ring2/hoop", "contact ball ring3/hoop", "contact ball ring4/hoop", "show",
                "contact ball ring5/frameBottom", "contact ball ring5/hoop", "contact ball ring6/hoop", "show").Split("state:");
            Assert.Equal("2", Score(screens[0]));
            Assert.Equal("13", Score(screens[1]));
            Assert.Equal("16", Score(screens[2]));
        }
    }
}
