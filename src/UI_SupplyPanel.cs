/*
 * Holds the configured supply drops and their UI items, and fills item i from data entry i when
 * shown. It also receives the video ad result as a string, which picks the action. "NULL" tries
 * two other ad sources before showing the no-ads prompt. "NOFINISH" grants nothing. Any other
 * value grants the award of the item whose index OnGetClick stored.
 */
using System;
using UnityEngine;

public class UI_SupplyPanel : MonoBehaviour {
    public Supply[] supplyDatas;

    public UI_SupplyItem[] supplyItems;

    public int supplyAwardIndex;

    public void OnShowSupplyPanel(Map map) {
        gameObject.SetActive(true);
        UI_GameCanvas.controller.TopPanel.ResetTopColorExplore();
        for (int i = 0; i < supplyItems.Length; i++) {
            // supplyDatas is read by the same index, so it needs at least as many entries as
            // supplyItems.
            supplyItems[i].SetSupplyItem(map, supplyDatas[i]);
        }
    }

    public void OnCloseSupplyPanel() {
        UI_GameCanvas.controller.TopPanel.ResetTopColorInit();
        gameObject.SetActive(false);
    }

    public void VideoAwardCallBack(String str) {

        Debug.Log("video from:"+str);
        if ("NULL".Equals(str))
        {
            if (AdsManager.Instances.ShowRewardedAd())
            {
                //广告能够展示
            }
            else if (NativePlugin.ShowOneWayVideoAd())
            {
                
            }
            else
            {
                 UI_GameCanvas.controller.OnOpenNoAdsPrompt();
            }
        }
        else
        {
            if ("NOFINISH".Equals(str))
            {
            }
            else
            {
                supplyItems[supplyAwardIndex].GetAward();
            }
            
        }
    }

    [Serializable]
    public class SupplyAward {
        public GameObject supplyObj;
        public float supplyCount;
    }

    [Serializable]
    public class Supply {
        public string ID;
        public string Name;
        public string NameCN;
        /// <summary>
        /// Compared against differences of TimeController.GetCurrentTime, so it is in the same
        /// units as that value.
        /// </summary>
        public float IntervalTime;
        public SupplyAward[] supplyAward;
    }
}
