/*
 * Survivor encounter during exploration. ShowGivePanel stores the survivor and the map and shows
 * the localized name, description and needed item with its count. Each button hands the choice
 * back to the map and hides the panel, and refusing reuses GiveOtherPeople with null.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

/// <summary>
/// 遇到需要物品的幸存者：给予、拒绝或者劫掠。
/// </summary>
public class UI_GivePanel : MonoBehaviour
{
    public Text nameTxt;
    public Text describeTxt;
    public Text needTxt;

    private Map.OtherPeopleBeFound otherPeople;
    private Map exploreMap;

    public void ShowGivePanel(Map.OtherPeopleBeFound found, Map map)
    {
        otherPeople = found;
        exploreMap = map;
        gameObject.SetActive(true);
        // The needed item's name comes from the BaseObject on specialObj, and the count from
        // needCount.
        BaseObject need = found.specialObject.specialObj.GetComponent<BaseObject>();
        if (LocalizationManager.instance.IsChinese())
        {
            nameTxt.text = found.NameCN;
            describeTxt.text = found.DescribeCN;
            needTxt.text = "需要：" + need.NameCN + "x" + found.specialObject.needCount;
        }
        else
        {
            nameTxt.text = found.Name;
            describeTxt.text = found.Describe;
            needTxt.text = "Need: " + need.NameEN + " x " + found.specialObject.needCount;
        }
    }

    public void OnGiveClick()
    {
        exploreMap.GiveOtherPeople(otherPeople);
        gameObject.SetActive(false);
    }

    public void OnRefuseClick()
    {
        // Passing null tells the map the survivor was refused, through the same call that giving
        // uses.
        exploreMap.GiveOtherPeople(null);
        gameObject.SetActive(false);
    }

    public void OnPlunderClick()
    {
        // Plundering goes through its own map method instead of GiveOtherPeople.
        exploreMap.PlunderOtherPeople(otherPeople);
        gameObject.SetActive(false);
    }
}
