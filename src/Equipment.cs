/*
 * Equips a wearable item by swapping it with the matching slot in the equipment panel, then
 * recomputes the person's stats. It also formats the item's stats as Chinese or English text.
 * UseEquipment picks the slot from equipmentData.type and exchangeEquipmentItem swaps the two grid
 * items. CalculatePeopleParameters runs after the swap, so the new values apply. GetEquipmentData
 * picks the language through the localization manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Equipment : MonoBehaviour
{
    /// <summary>
    /// Values 1 to 6 are explicit; Eye follows implicitly as 7.
    /// </summary>
    public enum Type
    {
        Hat = 1,
        Clothes = 2,
        Trousers = 3,
        Shoes = 4,
        BodyArmor = 5,
        Knapsack = 6,
        Eye,
    }

    /// <summary>
    /// Stat bonuses this piece adds; any zero field is left out of the stats text.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        [Header("Base")]
        [Tooltip("装备类型")]
        public Type type = Type.Hat;

        [Tooltip("装备名称")]
        public string Name;

        [Tooltip("防御")]
        public float Defense;

        [Tooltip("保暖")]
        public float Warm;

        [Tooltip("附加携带格子数")]
        public int AdditionalGrid;

        [Tooltip("附加的移动速度")]
        public float AdditionalMoveSpeed;

        
        [Tooltip("增加发现敌人的距离")]
        public float AdditionalSightDistance;

    }

    public Equipment.Data equipmentData;

    /// <summary>
    /// 交换装备背包中的装备
    /// </summary>
    /// <param name="equipmentItem"></param>
    /// <param name="useItem"></param>
    private void exchangeEquipmentItem(Item equipmentItem, Item useItem)
    {
        // The slot's contents are copied out first, because ResetGridItem below overwrites them
        // with useItem's.
        Sprite curSpr = equipmentItem.showImg.sprite;
        string curCountStr = equipmentItem.countTxt.text;
        float curFillAmount = equipmentItem.completeImg.fillAmount;
        GameObject obj = equipmentItem.resourceObj;
        string partIDs= equipmentItem.partObjIDStr;
       
        equipmentItem.ResetGridItem(useItem);

        // The saved slot contents go into the used item, completing the swap.
        useItem.ResetGridItem(true,curSpr,curCountStr,obj,curFillAmount, partIDs);

    }

    public void UseEquipment(People people,Item useItem)
    {
        Debug.Log("Use UseEquipment:" + equipmentData.Name);

        // Each type maps to exactly one panel slot; stats are recomputed after whichever swap
        // runs.
        switch(equipmentData.type)
        {
            case Type.Hat:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.HatItem, useItem);
                break;

            case Type.Clothes:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.ClothesItem, useItem);
                break;

            case Type.Trousers:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.TrousersItem, useItem);
                break;

            case Type.Shoes:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.ShoesItem, useItem);
            break;

            case Type.BodyArmor:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.BodyArmorItem, useItem);
                break;

            case Type.Knapsack:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.KnapsackItem, useItem);
                break;
                
            case Type.Eye:
                exchangeEquipmentItem(UI_GameCanvas.controller.EquipmentPanel.EyeItem, useItem);
                break;
        }

        //计算角色属性
        people.CalculatePeopleParameters();

    }


    public string GetEquipmentData()
    {
        // Language is checked on every call, so the text follows a language change.
        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            return getEquipmentDataCN();
        }
        else
        {
            return getEquipmentDataEN();
        }
    }

    /// <summary>
    /// 获取装备的数据
    /// </summary>
    /// <returns></returns>
    private string getEquipmentDataEN()
    {
        // Builds one Label:value line per nonzero stat, each ending in a newline; e.g. Defense 3
        // and Warm 2 give the lines Defense:3 and Warm:2, and all zeros give an empty string.
        string data = string.Empty;

        if (equipmentData.Defense != 0)
        {
            data += "Defense:" + equipmentData.Defense + "\n";
        }

        if (equipmentData.Warm != 0)
        {
            data += "Warm:" + equipmentData.Warm + "\n";
        }

        if (equipmentData.AdditionalGrid != 0)
        {
            data += "Grid:" + equipmentData.AdditionalGrid + "\n";
        }

        if (equipmentData.AdditionalMoveSpeed != 0)
        {
            data += "Move Speed:" + equipmentData.AdditionalMoveSpeed + "\n";
        }      

        if (equipmentData.AdditionalSightDistance != 0)
        {
            data += "Sight Distance:" + equipmentData.AdditionalSightDistance + "\n";
        }

        return data;
    }


    private string getEquipmentDataCN()
    {
        // Same rules and order as the English text, with Chinese labels.
        string data = string.Empty;

        if (equipmentData.Defense != 0)
        {
            data += "防御:" + equipmentData.Defense + "\n";
        }

        if (equipmentData.Warm != 0)
        {
            data += "保暖:" + equipmentData.Warm + "\n";
        }

        if (equipmentData.AdditionalGrid != 0)
        {
            data += "格子:" + equipmentData.AdditionalGrid + "\n";
        }

        if (equipmentData.AdditionalMoveSpeed != 0)
        {
            data += "移动速度:" + equipmentData.AdditionalMoveSpeed + "\n";
        }

        if (equipmentData.AdditionalSightDistance != 0)
        {
            data += "视线:" + equipmentData.AdditionalSightDistance + "\n";
        }

        return data;
    }

}
