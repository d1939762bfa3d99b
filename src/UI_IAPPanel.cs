/*
 * Lists the purchasable bundles for a map of type IAP, shows their localized names, prices and
 * rewards, and starts a purchase through the native plugin. OnShowIAPPanel stores the map and
 * fills in the texts. OnIAPClick sends the chosen product's ID and blocks input behind a wait
 * prompt. IAP_CallBack takes a result string and either shows that bundle's rewards for the stored
 * map or shows a failure prompt; on both outcomes it then removes the block. The callback depends
 * on OnShowIAPPanel having run first, so that exploreMap is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_IAPPanel : MonoBehaviour
{
    /// <summary>
    /// One reward entry: the prefab whose BaseObject supplies the displayed name, and how many
    /// units the bundle grants.
    /// </summary>
    [Serializable]
    public class ProductResource
    {
        public GameObject ProductObj;
        public float ProductCount;
    }

    /// <summary>
    /// Inspector data for one bundle. Its position in IAPDatas is the index that OnIAPClick
    /// receives and that IAP_CallBack parses back from a string.
    /// </summary>
    [Serializable]
    public class IAPItem
    {
        public string ProductID;

        public ProductResource[] ProductResources;

        public string Value;
        public string ValueCN;

        public string Name;
        public string NameCN;

        public Text NameTxt;
        public Text ValueTxt;
        public Text ProductDescribeTxt;
    }

    public IAPItem[] IAPDatas;

    private Map exploreMap;

    /// <summary>
    /// index is a position in IAPDatas. The black control panel and the pause prompt opened here
    /// stay up until IAP_CallBack closes them.
    /// </summary>
    public void OnIAPClick(int index)
    {
        NativePlugin.IAPBuy(IAPDatas[index].ProductID);
        UI_GameCanvas.controller.OnOpenBlackGameCtrlPanel();
        UI_GameCanvas.controller.ClickPanel.OnOpenPausePanel("One moment please", "请稍等");

    }

    /// <summary>
    /// productIndex is either "Fail" or a decimal index into IAPDatas; for example, "2" shows the
    /// rewards of the third bundle.
    /// </summary>
    public void IAP_CallBack(string productIndex)
    {
        if (productIndex!="Fail")
        {
          
            int index = int.Parse(productIndex);
            UI_GameCanvas.controller.ToBeFoundPanel.ShowIAPProductResources(exploreMap, IAPDatas[index].ProductResources);
            UI_GameCanvas.controller.OnOpenBlackPanel();
            UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
        }
        else
        {
            UI_GameCanvas.controller.OnOpenFailIAPPrompt();
        }
        // Runs on both outcomes and undoes the blocking set up in OnIAPClick.
        UI_GameCanvas.controller.OnCloseBlackGameCtrlPanel();
        UI_GameCanvas.controller.ClickPanel.OnClosePausePanel();
    }

    public void OnShowIAPPanel(Map map)
    {
        exploreMap = map;
        this.gameObject.SetActive(true);
        UI_GameCanvas.controller.TopPanel.ResetTopColorExplore();

        for (int i = 0; i < IAPDatas.Length; i++)
        {
            if (LocalizationManager.instance.IsChinese())
            {

                IAPDatas[i].NameTxt.text = IAPDatas[i].NameCN;
                // Chinese price text: only the TapTap platform uses ValueCN; every other platform
                // shows Value, even in Chinese.
                if (OutputPlatform.controller.platform == OutputPlatform.PlatformType.TapTap)
                {
                    IAPDatas[i].ValueTxt.text = IAPDatas[i].ValueCN;
                }
                else
                {
                    IAPDatas[i].ValueTxt.text = IAPDatas[i].Value;
                }

                string describeStr = string.Empty;
                for (int j = 0; j < IAPDatas[i].ProductResources.Length; j++) 
                {
                    // Adds "NameCNxCount," for each reward, with no spaces. Two rewards with
                    // counts 3 and 1 give "Ax3,Bx1" once TrimEnd removes the trailing comma.
                    describeStr += IAPDatas[i].ProductResources[j].ProductObj.GetComponent<BaseObject>().NameCN + "x" + IAPDatas[i].ProductResources[j].ProductCount + ",";
                }
                IAPDatas[i].ProductDescribeTxt.text = describeStr.TrimEnd(',');
            }
            else
            {
                IAPDatas[i].NameTxt.text = IAPDatas[i].Name;
                IAPDatas[i].ValueTxt.text = IAPDatas[i].Value;
                string describeStr = string.Empty;
                for (int j = 0; j < IAPDatas[i].ProductResources.Length; j++)
                {
                    // The English format puts spaces around the x, giving "A x 3,B x 1". A bundle
                    // with no rewards ends up with an empty string.
                    describeStr += IAPDatas[i].ProductResources[j].ProductObj.GetComponent<BaseObject>().NameEN + " x " + IAPDatas[i].ProductResources[j].ProductCount + ",";
                }
                IAPDatas[i].ProductDescribeTxt.text = describeStr.TrimEnd(',');
            }
        }
    }

    public void OnCloseIAPPanel()
    {
        UI_GameCanvas.controller.TopPanel.ResetTopColorInit();
        this.gameObject.SetActive(false);
    }
}
