/*
 * Shows a Unity Ads rewarded video and grants the reward through the supply panel only when the ad
 * plays to the end. A skipped or failed view just logs a message.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so whichever instance wakes last replaces any earlier one.
    /// </summary>
    public static AdsManager Instances;
    public void Awake()
    {
        Instances = this;
    }

    /// <summary>
    /// 展示观看激励广告
    /// </summary>
    public bool ShowRewardedAd()
    {
        // Returns false without showing anything when the placement is not loaded, so the caller
        // learns that no ad is coming.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }
        return false;
    }


    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                UI_GameCanvas.controller.SupplyPanel.VideoAwardCallBack("Unity Ads");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before resching the end.");
                break;
            case ShowResult.Failed:
                Debug.Log("The ad failed to be shown.");
                break;
        }
    }
}
