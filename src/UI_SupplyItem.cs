/*
 * Shows one timed supply drop: its localized name, the awarded items with their counts, and a
 * countdown until it can be claimed again. Claiming goes through a video ad. OnGetClick stores
 * this item's index on the supply panel and requests an ad. The panel's callback later calls
 * GetAward, which shows the rewards, restarts the full countdown and saves the claim time through
 * DataManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_SupplyItem : MonoBehaviour {

    public Text supplyNameTxt;
    public Text supplyResourcesTxt;
    public Text supplyDownTimeTxt;

    public Button getAwardBtn;

    private UI_SupplyPanel.Supply supply;

    private Map exploreMap;

    public void SetSupplyItem(Map map, UI_SupplyPanel.Supply s) {
        exploreMap = map;
        supply = s;

        if (LocalizationManager.instance.IsChinese())
        {
            supplyNameTxt.text = s.NameCN;
        }
        else
        {
            supplyNameTxt.text = s.Name;
        }
        
        supplyResourcesTxt.text = getSupplyFormat();

        // If the last claim is earlier than now, only the rest of the interval is counted down.
        // Example: interval 600, claimed at 100, now 400, leaves 300. A result of zero or less
        // skips the loop and enables the button at once.
        float preTime = DataManager.Instance.GetSupplyStartTime(s.ID);
        if(preTime< TimeController.Instance.GetCurrentTime())
        {
            StartCoroutine(IE_downTimeSupply(supply.IntervalTime- (TimeController.Instance.GetCurrentTime() - preTime)));//重算，物资可能已刷新
        }
        else
        {
            getAwardBtn.interactable = true;
            supplyDownTimeTxt.text = string.Empty;
        }
       

    }

    public void OnGetClick(int supplyIndex) {
        UI_GameCanvas.controller.SupplyPanel.supplyAwardIndex = supplyIndex;
        // supplyAwardIndex must be set before the ad plays, because the panel's callback reads it
        // to decide which item gets the award.
        if (NativePlugin.ShowVideoAd())
        {
            //广告能够展示
        }
        else
        {
            UI_GameCanvas.controller.OnOpenNoAdsPrompt();
        }
    }

    public void GetAward() {
        UI_GameCanvas.controller.ToBeFoundPanel.ShowSupplyAwardResources(exploreMap, supply);
        UI_GameCanvas.controller.OnOpenBlackPanel();
        UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);

        // A full interval still passes the time <= IntervalTime check, so the button locks
        // straight away.
        StartCoroutine(IE_downTimeSupply(supply.IntervalTime));

        // 记录领取时间
        DataManager.Instance.SaveSupplyStartTime(supply.ID, TimeController.Instance.GetCurrentTime());

        UI_GameCanvas.controller.ClickPanel.OnOpenPausePanel(null, null);
    }

    private IEnumerator IE_downTimeSupply(float downTime) {
        Debug.Log("Supply Time: " + downTime);
        float time = downTime;

        // WaitForSeconds uses scaled time. The countdown therefore runs faster while sleep has the
        // time scale at 20, and halts while the time scale is 0.
        if (time <= supply.IntervalTime) {
            getAwardBtn.interactable = false;
            while (time > 0.0f) {
                time -= 0.5f;

                supplyDownTimeTxt.text = TimeController.Instance.ToFormatTime(time);

                yield return new WaitForSeconds(0.5f);
            }
        }

        getAwardBtn.interactable = true;
        supplyDownTimeTxt.text = string.Empty;
        yield return null;
    }

    private string getSupplyFormat() {
        string str = string.Empty;
        if (LocalizationManager.instance.IsChinese())
        {
            for (int i = 0; i < supply.supplyAward.Length; i++)
            {
                str += supply.supplyAward[i].supplyObj.GetComponent<BaseObject>().NameCN + "x" + supply.supplyAward[i].supplyCount + ",";
            }
        }
        else
        {
            for (int i = 0; i < supply.supplyAward.Length; i++)
            {
                str += supply.supplyAward[i].supplyObj.GetComponent<BaseObject>().NameEN + "x" + supply.supplyAward[i].supplyCount + ",";
            }
        }
       

        // Removes the trailing separator, so two awards read as "Ax2,Bx1".
        str = str.TrimEnd(',');

        return str;
    }
}
