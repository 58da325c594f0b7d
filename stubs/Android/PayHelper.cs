// Stand-in for the Android billing helper (com.torlatia.jumpball.pay.PayHelper): every purchase
// answers unpaid unless a test sets AnswerPaid; paid receipts, signed with the store's key (the
// server stand-in's store_key), are kept for restore.
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Android
{
    [JavaClass("com.torlatia.jumpball.pay.PayHelper")]
    public static class PayHelper
    {
        public static bool AnswerPaid;

        private const string StoreKey = "dd77035f0c6ea43818d4f5b0585d396d";

        private static readonly ArrayList Receipts = new ArrayList();

        public static void doPay(object activity, string payParamsJson)
        {
            Debug.Log("pay: " + payParamsJson);
            Hashtable answer = new Hashtable();
            if (!AnswerPaid)
            {
                answer["state"] = "unpaid";
            }
            else
            {
                Hashtable request = JSON.JsonDecode(payParamsJson) as Hashtable ?? new Hashtable();
                Hashtable good = request["good_info"] as Hashtable ?? new Hashtable();
                object orderId = request["order_id"] ?? good["order_id"] ?? Guid.NewGuid().ToString("N");
                Hashtable receipt = new Hashtable
                {
                    { "order_id", orderId },
                    { "goods_id", good["goods_id"] },
                    { "product_id", good["apple_product_id"] },
                    { "paid_at", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                };
                using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(StoreKey)))
                {
                    receipt["signature"] = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(orderId + "&" + good["goods_id"]))).ToLowerInvariant();
                }
                answer["state"] = "paid";
                answer["order_id"] = orderId.ToString();
                answer["receipt"] = JSON.JsonEncode(receipt);
                Receipts.Add(answer["receipt"]);
            }
            UnityPlayer.UnitySendMessage("PurchaseManager", "OnPayResult", JSON.JsonEncode(answer));
        }

        public static void restore(object activity)
        {
            UnityPlayer.UnitySendMessage("PurchaseManager", "OnRestoreResult", JSON.JsonEncode(Receipts));
        }
    }
}
