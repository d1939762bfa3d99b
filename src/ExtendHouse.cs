/*
 * Enlarges each map's warehouse in levels. Each entry of extendLevels costs CostCount of CostObj's
 * item and adds AddGridCount slots on top of baseGridCount. The level is stored per map ID through
 * DataManager. Every ExtendHouse hooks the shared extend button in Start, and only the one whose
 * Map is the panel's exploreMap acts on a click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

/// <summary>
/// 房屋仓库的扩建：每一级花费一些物品，增加仓库格子。
/// </summary>
public class ExtendHouse : MonoBehaviour
{
    [Serializable]
    public class ExtendLevel
    {
        public GameObject CostObj;
        public float CostCount;
        public int AddGridCount;
    }

    [Tooltip("初始格子数")]
    public int baseGridCount = 8;
    public ExtendLevel[] extendLevels;

    void Start()
    {
        //仓库面板的扩建按钮扩建打开的房屋
        UI_GameCanvas.controller.ToBeFoundPanel.extendHouseBtnObj.GetComponent<Button>().onClick.AddListener(OnExtendHouseClick);
    }

    private int getLevel(string mapID)
    {
        // A negative stored level is treated as 0.
        return Mathf.Max(DataManager.Instance.GetWarehouseLevel(mapID), 0);
    }

    public int GetGridCount(string mapID)
    {
        int gridCount = baseGridCount;
        int level = getLevel(mapID);
        // Slots are added only for completed levels. With a base of 8 and levels adding 4 and 4,
        // level 1 gives 12 slots. A stored level beyond the array counts every entry, and the
        // result is capped at the panel's item slot count.
        for (int i = 0; i < level && i < extendLevels.Length; i++)
        {
            gridCount += extendLevels[i].AddGridCount;
        }
        return Mathf.Min(gridCount, UI_GameCanvas.controller.ToBeFoundPanel.items.Length);
    }

    public void OnExtendHouseClick()
    {
        Map map = GetComponent<Map>();
        if (UI_GameCanvas.controller.ToBeFoundPanel.exploreMap != map)
        {
            return;
        }
        string mapID = map.mapData.MapID;
        int level = getLevel(mapID);
        // A level equal to the array length means every extension has been bought, so
        // extendLevels[level] below is always in range.
        if (level >= extendLevels.Length)
        {
            Debug.Log("仓库已经是最高等级");
            return;
        }
        ExtendLevel extend = extendLevels[level];
        // The cost is checked with the third argument true, the same form ReduceResource and
        // SubmitTask use when spending. If it fails, a prompt names the item and count in the
        // current language.
        if (!UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(extend.CostObj.GetComponent<BaseObject>().ID, extend.CostCount, true))
        {
            BaseObject cost = extend.CostObj.GetComponent<BaseObject>();
            UI_GameCanvas.controller.OnOpenBrokenPrompt(LocalizationManager.instance.IsChinese() ? "扩建需要" + cost.NameCN + "x" + extend.CostCount : "Extending needs " + cost.NameEN + " x " + extend.CostCount);
            return;
        }
        // The old count is read before the new level is saved, so ExtendGrid receives both the
        // before and after counts.
        int oldCount = GetGridCount(mapID);
        DataManager.Instance.SaveWarehouseLevel(mapID, level + 1);
        DataManager.Instance.SaveGameData();
        UI_GameCanvas.controller.ToBeFoundPanel.ExtendGrid(oldCount, GetGridCount(mapID));
    }
}
