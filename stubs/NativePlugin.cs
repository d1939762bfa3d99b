// Stand-in for NativePlugin, the bridge to the phone's native ad and store SDKs, which answer by
// sending a message to a named scene object (as UnitySendMessage does), a moment later.
// Billing answers unpaid ("Fail"); only a test's own call of PayNextPurchase makes it pay.
// There is no native ad network here: ShowVideoAd answers "NULL".
using UnityEngine;

public static class NativePlugin
{
    /// <summary>The scene objects that receive the answers (the ones holding UI_IAPPanel and UI_SupplyPanel).</summary>
    public static string iapReceiver = "IAPPanel";
    public static string videoReceiver = "SupplyPanel";

    private static string paidAnswer;

    /// <summary>Tests only: the next purchase is answered paid with this product index.</summary>
    public static void PayNextPurchase(int productIndex) { paidAnswer = productIndex.ToString(); }

    private static void Answer(string receiver, string method, string value)
    {
        EngineLoop.AfterRealTime(0.5f, () =>
        {
            var target = GameObject.Find(receiver);
            if (target != null) target.SendMessage(method, value);
        });
    }

    public static void IAPBuy(string productID)
    {
        Debug.Log("[Store stand-in] buy " + productID);
        string answer = paidAnswer ?? "Fail";
        paidAnswer = null;
        Answer(iapReceiver, "IAP_CallBack", answer);
    }

    public static bool ShowVideoAd()
    {
        Answer(videoReceiver, "VideoAwardCallBack", "NULL");
        return true;
    }

    public static bool ShowOneWayVideoAd() { return false; }

    public static void ShowInsertAd() { Debug.Log("[Ads stand-in] interstitial ad"); }
}
