/*
 * Handles one in-app purchase or restore at a time through a Java billing helper, whose answers
 * come back later as JSON strings. A caller sets CurrentOrderId, CurrentProductId,
 * CurrentProductCoin and CurrentPrice, then calls PurchaseWithProductId. OnPayResult reads those
 * same properties to verify the order, report the price and pick the success window. A paid
 * ad-removal product and a restore that finds one both go through RemoveAds, which sets, saves and
 * announces the ad flag.
 */
using System.Collections;
using Scripts.Core.Message;
using Scripts.UI;
using UnityEngine;

/// <summary>
/// Purchases through the Android billing helper, which answers on the "PurchaseManager" object
/// (OnPayResult, OnRestoreResult). One order at a time: CurrentOrderId is empty when none is open.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// Fully qualified Java class name, looked up again on each call of PurchaseWithProductId and
    /// RestoreProduct.
    /// </summary>
    private const string PayHelper = "com.torlatia.jumpball.pay.PayHelper";

    private static PurchaseManager _instance;

    public static PurchaseManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access. The GameObject name must stay "PurchaseManager" so the
                // billing answers reach OnPayResult and OnRestoreResult.
                _instance = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
            }
            return _instance;
        }
    }

    private string _currentOrderId = string.Empty;

    public string CurrentOrderId
    {
        get { return _currentOrderId; }
        set { _currentOrderId = value; }
    }

    public string CurrentProductId { get; set; }
    public int CurrentProductCoin { get; set; }
    public float CurrentPrice { get; set; }

    /// <summary>
    /// Hands the open order (CurrentOrderId) for this product to billing.
    /// </summary>
    public void PurchaseWithProductId(string id)
    {
        Hashtable userInfo = new Hashtable();
        userInfo.Add("sid", GameManager.Instance.SessionId);
        userInfo.Add("uid", GameManager.Instance.UserId);
        userInfo.Add("device_id", DeviceManager.Instance.DeviceId);
        Hashtable payParams = new Hashtable();
        payParams.Add("user_info", userInfo);
        payParams.Add("order_id", CurrentOrderId);
        // The good is matched by its apple_product_id field; with no match, good_info is left out
        // of the request.
        Configs.Good good = Configs.Instance.Goods.Find(g => g.apple_product_id == id);
        if (good != null)
        {
            // Decoded first so that JsonEncode nests the config as an object instead of a quoted
            // string.
            payParams.Add("good_info", JSON.JsonDecode(good.source_config));
        }
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaClass pay = new AndroidJavaClass(PayHelper))
        {
            // The JSON string holds user_info, order_id and, when found, good_info; the outcome
            // arrives later through OnPayResult, not from this call.
            pay.CallStatic("doPay", player.GetStatic<AndroidJavaObject>("currentActivity"), JSON.JsonEncode(payParams));
        }
    }

    public void RestoreProduct()
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaClass pay = new AndroidJavaClass(PayHelper))
        {
            pay.CallStatic("restore", player.GetStatic<AndroidJavaObject>("currentActivity"));
        }
    }

    /// <summary>
    /// {"state":"paid","order_id":…,"receipt":…} or {"state":"unpaid"}.
    /// </summary>
    void OnPayResult(string json)
    {
        Hashtable result = JSON.JsonDecode(json) as Hashtable;
        WindowManager.Instance.HideLoadingProgress();
        // A missing answer, one that is not an object, or any state other than the string "paid"
        // closes the order as failed.
        if (result == null || !"paid".Equals(result["state"]))
        {
            CurrentOrderId = string.Empty;
            WindowManager.Instance.ShowMessageBox("订单未支付，购买没有完成！");
            return;
        }
        Network.Instance.OrderVerify(result["order_id"].ToString(), result["receipt"].ToString(), GameManager.VerifyCallback);
        // The price is truncated to whole units, so 5.99 is reported as 5.
        Network.Instance.ReportOrderComplete((int)CurrentPrice);
        // The order is closed before any window opens; the product, coin and price values stay set
        // until the next purchase overwrites them.
        CurrentOrderId = string.Empty;
        if (IsRemoveAd(CurrentProductId))
        {
            RemoveAds();
            UIRemoveAdSuccess success = WindowManager.Instance.Show<UIRemoveAdSuccess>();
            // An ad-removal product with no coins shows the window without a coin amount.
            if (CurrentProductCoin > 0)
            {
                success.SetCoin(CurrentProductCoin);
            }
        }
        else
        {
            WindowManager.Instance.Show<UIChargeSuccess>().SetCoin(CurrentProductCoin);
        }
    }

    /// <summary>
    /// The receipts of past purchases; one for the ad removal gives it back.
    /// </summary>
    void OnRestoreResult(string json)
    {
        ArrayList receipts = JSON.JsonDecode(json) as ArrayList;
        if (receipts != null)
        {
            // Each entry is itself a JSON string and is decoded a second time; entries that do not
            // decode to an object are skipped.
            foreach (object receipt in receipts)
            {
                Hashtable info = JSON.JsonDecode(receipt.ToString()) as Hashtable;
                if (info != null && info["product_id"] != null && IsRemoveAd(info["product_id"].ToString()))
                {
                    RemoveAds();
                    WindowManager.Instance.ShowMessageBox("已恢复去广告");
                    return;
                }
            }
        }
        WindowManager.Instance.ShowMessageBox("没有可恢复的购买");
    }

    private static bool IsRemoveAd(string productId)
    {
        // A case-sensitive substring test: "coins_noad_1" and "removeads" match, "NoAd" does not.
        return productId != null && (productId.Contains("noad") || productId.Contains("removead"));
    }

    private static void RemoveAds()
    {
        AdManager.Instance.HasRemovedAd = true;
        // Kept for the next login, which trusts it over the server's ad_state once.
        PlayerPrefs.SetInt("RemoveAd", 1);
        // Listeners of CHARGE_GIFT_UPDATE run synchronously, after the flag and the saved value
        // are set.
        AdManager.Instance.HideBannerAd();
        MessageHandler.Instance.notify(Messages.CHARGE_GIFT_UPDATE);
    }
}
