/*
 * Tests the capsule machine that sells ball skins. It checks the normal draw, its cost and using
 * and keeping the drawn skin, and the lack-of-coins path for a special draw. It also covers which
 * skins each pool can give, refusal when a pool is sold out and the daily draw limit. Some tests
 * drive the game through Play.Run. Others call SkinManager.Instance directly after Owning has
 * pointed the engine at a fresh device and set the owned skins. DeviceWith prepares a device's
 * saved prefs ahead of a Play.Run instead.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkinTests
    {
        /// <summary>
        /// Opening the machine shows a tips popup, which is closed so later clicks reach the
        /// machine itself.
        /// </summary>
        static readonly string[] OpenMachine = { "wait 2", "click _btnClose", "click _btnSkin", "wait 1", "click _btnGetSkin", "wait 1", "click UITomasTips(Clone)/_btnClose" };

        [Fact]
        public void DrawNormalCapsuleUseItKeepItAndLackCoinsForSpecial()
        {
            string device = Play.NewDevice();
            string[] screens = Play.Run(device, OpenMachine.Concat(new[] { "click _lotteryNormal", "wait 5", "show",
                "click _btnUseNow", "click UITomas(Clone)/_btnBack", "click UISkin(Clone)/_btnBack", "wait 1",
                "click _btnStartGame", "wait 2", "show" }).ToArray()).Split("state:");
            // The lazy match takes the first _ball after the new-skin popup, which is the drawn
            // skin's sprite path.
            string drawn = Regex.Match(screens[0], @"UINewSkin\(Clone\)[\s\S]*?_ball \((\S+)\)").Groups[1].Value;
            Assert.StartsWith("Prefab/Skins/ball_", drawn);
            Assert.NotEqual("Prefab/Skins/ball_1", drawn);
            // A normal draw takes the balance from 100 to 50.
            Assert.Contains("_coin \"50\"", screens[0]);
            Assert.DoesNotContain("_coin \"100\"", screens[0]);
            Assert.Contains("ball sprite: " + drawn, screens[1]);

            string again = Play.Run(device, "wait 2", "show", "click _btnSkin", "wait 1", "show", "click _btnGetSkin", "wait 1",
                "click _lotterySpecial", "click _btnShop", "wait 1", "show");
            string[] after = again.Split("state:");
            Assert.Contains("_ball (" + drawn + ")", after[0]);
            // In the skin list, the drawn ball's entry is the one followed by _checked, meaning it
            // is in use after the restart.
            Assert.Matches(@"skin_boarder\)\s+_ballNode\s+_wing\[0\].*\s+_wing\[1\].*\s+_ball \(" + Regex.Escape(drawn) + @"\)\s+_checked", after[1]);
            // With 50 coins left, the special draw opens the lack-of-money dialog, which offers
            // the charge screen.
            Assert.Contains("UILackMoney(Clone)", after[2]);
            Assert.Contains("UICharge", after[2]);
        }

        [Fact]
        public void DrawGivesAnUnownedSkinOfThePool()
        {
            SkinManager skins = Owning(1, 2, 3, 4, 6, 7, 8);
            // With 1 to 4 and 6 to 8 owned, the normal pool has only 5 and 9 left. The special
            // pool still gives 9 to 11.
            Assert.Equal(new[] { 5, 9 }, Draws(skins, LotteryType.Normal));
            // 12 is won with lucky stars, never drawn.
            Assert.Equal(new[] { 9, 10, 11 }, Draws(skins, LotteryType.Special));
        }

        [Fact]
        public void SoldOutPoolIsRefused()
        {
            SkinManager skins = Owning(1, 2, 3, 4, 5, 6, 7, 8, 9);
            Assert.False(skins.CanLottery(LotteryType.Normal));
            Assert.True(skins.CanLottery(LotteryType.Special));
            // This call works on SkinManager.Instance again, and the next assertions read it
            // through skins.
            Owning(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
            Assert.False(skins.CanLottery(LotteryType.Special));
            // A draw from a sold-out pool returns 0 instead of a skin id.
            Assert.Equal(0, skins.GetRandomBall(LotteryType.Special));

            string output = Play.Run(DeviceWith("1,2,3,4,5,6,7,8,9", 0), OpenMachine.Concat(new[] { "click _lotteryNormal", "wait 1", "show" }).ToArray());
            Assert.Contains("_message \"普通扭蛋已经全部售空啦!\"", output);
            // The refused draw costs nothing, so the balance never drops to 50.
            Assert.DoesNotContain("_coin \"50\"", output);
        }

        [Fact]
        public void DailyLimitRefusesTheDrawPastIt()
        {
            string output = Play.Run(DeviceWith("1", 19), OpenMachine.Concat(new[] { "click _lotteryNormal", "wait 5",
                "click UINewSkin(Clone)/_btnClose", "click _lotteryNormal", "wait 1", "show" }).ToArray());
            // Nineteen draws are already recorded, so the first click is the twentieth and goes
            // through. The second is refused.
            Assert.Contains("_message \"今天抽奖次数已达上限!\"", output);
            Assert.Contains("_coin \"50\"", output);
            // The refused draw leaves the balance at 50 instead of charging again.
            Assert.DoesNotContain("_coin \"0\"", output);
        }

        static SkinManager Owning(params int[] ids)
        {
            // A fresh device makes Init start from empty saved data before the owned list is
            // replaced.
            EngineHost.PersistentDataPath = Play.NewDevice();
            SkinManager.Instance.Init();
            SkinManager.Instance.SetCurrentSkins(ids.Select(SkinManager.Instance.GetSkinById).ToList());
            return SkinManager.Instance;
        }

        static int[] Draws(SkinManager skins, LotteryType type)
        {
            // 300 draws are collapsed to the distinct ids, sorted, so tests compare the set of
            // reachable skins rather than counts.
            return Enumerable.Range(0, 300).Select(_ => skins.GetRandomBall(type)).Distinct().OrderBy(id => id).ToArray();
        }

        // A device that already owns these skins and drew this many capsules today.
        static string DeviceWith(string ownedSkins, int drawsToday)
        {
            string device = Play.NewDevice();
            // The engine points at the device before the prefs are written, so the values are
            // there when Play.Run opens it.
            EngineHost.PersistentDataPath = device;
            PlayerPrefs.SetString("Skins", ownedSkins);
            PlayerPrefs.SetInt(TimeUtil.GetDateTimeKey(), drawsToday);
            return device;
        }
    }
}
