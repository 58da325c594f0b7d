/*
 * Covers the coin shop: the listed packs, unpaid purchases that must not credit coins and a free
 * video that does. It also checks that an unpaid order is cleared so a later purchase is not
 * blocked. The first two tests run through Play.Run with billing left at its default, which
 * answers unpaid. The last test opens a Player.Session in this process so it can turn
 * PayHelper.AnswerPaid on, call PayHelper and UnityPlayer directly and read GameManager and
 * PurchaseManager state. It puts all static settings back in finally.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Android;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        private const string Unpaid = "订单未支付，购买没有完成！";
        private const string OrderOpen = "当前有未处理完的订单";

        [Fact]
        public void ShopListsPacksUnpaidBuyMovesNoCoinsAndFreeVideoPays()
        {
            // _btnIAP buys the first listed pack. _btnEnableAd is the free video, which raises the
            // balance from 100 to 120.
            string[] screens = Play.Run(Play.NewDevice(), "wait 2", "click _btnClose", "click _btnCharge", "show",
                "click _btnIAP", "wait 4", "show", "click UIMessageBox(Clone)/_btnClose",
                "click _btnEnableAd", "wait 3", "show").Split("state:");
            Assert.Contains("_coin \"×400\"", screens[0]);
            Assert.Contains("_cost \"6元\"", screens[0]);
            Assert.Contains("_coin \"×2500\"", screens[0]);
            Assert.Contains("_cost \"30元\"", screens[0]);
            Assert.Contains(Unpaid, screens[1]);
            Assert.Contains("_coin \"100\"", screens[1]);
            Assert.Contains("_coin \"120\"", screens[2]);
        }

        [Fact]
        public void UnpaidOrderIsClearedSoTheNextPurchaseReachesBilling()
        {
            string output = Play.Run(Play.NewDevice(), "wait 2", "click _btnClose", "click _btnRemoveAd",
                "click _btnConfirm", "wait 4", "click _btnConfirm", "wait 4", "show");
            Assert.DoesNotContain(OrderOpen, output);
            // Three pieces means the unpaid message appeared exactly twice, once for each
            // confirmed purchase, and neither attempt was blocked by an open order.
            Assert.Equal(3, output.Split(Unpaid).Length);
            Assert.DoesNotContain("UIRemoveAdSuccess", output);
            Assert.Contains("_coin \"100\"", output);
        }

        /// <summary>
        /// Billing answers paid only here, in this process: the pack bought in the shop is verified
        /// and credited; the same store order delivered twice pays once; a receipt not signed by the
        /// store pays nothing.
        /// </summary>
        [Fact]
        public void PaidOrderIsVerifiedAndCreditedOnce()
        {
            // Running Play's static constructor first makes its setup happen before this test uses
            // the engine directly, since Play.Run is never called here.
            RuntimeHelpers.RunClassConstructor(typeof(Play).TypeHandle);
            // The session reads the server address from this variable, so it must be set before
            // Open.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + GameServer.Server.Port);
            EngineHost.PersistentDataPath = Play.NewDevice();
            StringWriter screen = new StringWriter();
            Player.Session session = new Player.Session(screen);
            try
            {
                session.Open();
                PayHelper.AnswerPaid = true;
                foreach (string line in new[] { "wait 2", "click _btnClose", "click _btnCharge", "click _btnIAP", "wait 2", "show" })
                {
                    session.Execute(line);
                }
                // 2600 is the starting 100 plus the 2500-coin pack bought through _btnIAP.
                Assert.Contains("UIChargeSuccess(Clone)", screen.ToString());
                Assert.Equal(2600, GameManager.Instance.CoinCount);
                // After a paid order is credited, the current order id is cleared, which lets
                // another purchase start.
                Assert.Equal(string.Empty, PurchaseManager.Instance.CurrentOrderId);

                string order = "{\"order_id\":\"GPA.1\",\"good_info\":{\"goods_id\":\"201\"}}";
                PayHelper.doPay(null, order);
                // The same order id GPA.1 is delivered twice, and the balance below shows it
                // credited once.
                PayHelper.doPay(null, order);
                // The receipt for GPA.2 carries no store signature, so its goods must add nothing.
                UnityPlayer.UnitySendMessage("PurchaseManager", "OnPayResult",
                    "{\"state\":\"paid\",\"order_id\":\"GPA.2\",\"receipt\":\"{\\\"order_id\\\":\\\"GPA.2\\\",\\\"goods_id\\\":\\\"204\\\"}\"}");
                session.Execute("wait 2");
                // The 60-coin rise from 2600 is the single credit for GPA.1.
                Assert.Equal(2660, GameManager.Instance.CoinCount);
            }
            finally
            {
                PayHelper.AnswerPaid = false;
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                // Resetting in finally keeps the paid answer, the server address and the engine
                // host from reaching other tests, even when an assertion fails.
                EngineHost.Reset();
            }
        }
    }
}
