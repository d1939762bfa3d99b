/*
 * Holds the inspector-set plant types, each with needed items, a growing time and a harvest.
 * GetPlateNeedsFormat turns the needs into prompt text, and IsCanPlate checks every need against
 * the backpack with the third argument false. ReduceResource repeats each need with true only
 * after all of them pass that check, and returns whether it did so.
 */
using System;
using UnityEngine;
using DRADELIX;

/// <summary>
/// 种植：每块农田的种子和其他需要的物品、成熟时间和收获。
/// </summary>
public class PlateController : MonoBehaviour
{
    public static PlateController Instance;

    [Serializable]
    public class PlateNeed
    {
        public GameObject NeedObj;
        public float NeedCount;
    }

    [Serializable]
    public class PlateHarvest
    {
        public GameObject HarvestObj;
        public float HarvestCount;
    }

    [Serializable]
    public class Plate
    {
        public string ID;
        public string Name;
        public string NameCN;
        [Tooltip("成熟时间")]
        public float UseTime;
        [Tooltip("种子和其他需要的物品")]
        public PlateNeed[] Needs;
        public PlateHarvest Harvest;
    }

    public Plate[] farmlandDatas;

    void Awake()
    {
        Instance = this;
    }

    public string GetPlateNeedsFormat(Plate plate)
    {
        bool isChinese = LocalizationManager.instance.IsChinese();
        string text = isChinese ? "需要：" : "Need: ";
        for (int i = 0; i < plate.Needs.Length; i++)
        {
            BaseObject baseObj = plate.Needs[i].NeedObj.GetComponent<BaseObject>();
            // There is no space around "x". Needs of Seed 1 and Water 2 give "Need:
            // Seedx1,Waterx2" once the trailing comma is trimmed. Empty Needs leave just "Need: ".
            text += (isChinese ? baseObj.NameCN : baseObj.NameEN) + "x" + plate.Needs[i].NeedCount + ",";
        }
        return text.TrimEnd(',');
    }

    public bool IsCanPlate(Plate plate)
    {
        for (int i = 0; i < plate.Needs.Length; i++)
        {
            if (!UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(plate.Needs[i].NeedObj.GetComponent<BaseObject>().ID, plate.Needs[i].NeedCount, false))
            {
                return false;
            }
        }
        // A plant with no needs can always be planted.
        return true;
    }

    public bool ReduceResource(Plate plate)
    {
        if (!IsCanPlate(plate))
        {
            return false;
        }
        for (int i = 0; i < plate.Needs.Length; i++)
        {
            UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(plate.Needs[i].NeedObj.GetComponent<BaseObject>().ID, plate.Needs[i].NeedCount, true);
        }
        return true;
    }
}
