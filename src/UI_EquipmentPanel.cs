/*
 * Holds the worn equipment and weapon slots and restores them from saved data on Awake. It answers
 * stat queries from other code: weight, defense, warmth, move speed, extra backpack grids, sight
 * and attack, each summed over the occupied slots. It also spreads wear across worn slots, empties
 * every slot on request, and shows a description popup for a clicked item. The slot order in
 * equipmentItems and weaponItems is the index DataManager uses for each slot's saved data, so both
 * lists must be built before any query runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DRADELIX;

public class UI_EquipmentPanel : MonoBehaviour
{
    public Text nameTxt;
    [Space(10)]
    [Header("Equipment")]
    public Item HatItem;
    public Item ClothesItem;
    public Item TrousersItem;
    public Item ShoesItem;
    public Item BodyArmorItem;
    public Item KnapsackItem;
    public Item EyeItem;

    [Space(10)]
    [Header("Weapon")]
    public Item PrimaryWeapon;
    public Item SecondWeapon;
    public Item MeleeWeapon;

    [Space(10)]
    [Header("Data Info")]
    public Text attackTxt;
    public Text defenseTxt;
    public Text moveSpeedTxt;
    public Text goodEvilTxt;

    [Space(10)]
    [Header("Item Info Panel")]
    public GameObject itemInfoObj;
    public Text itemInfoTxt;

    [Space(10)]
    public List<Item> equipmentItems;
    public List<Item> weaponItems;

    private void Awake()
    {
        // The index comments give each slot's position in the saved records read below.
        equipmentItems = new List<Item>();
        equipmentItems.Add(HatItem);//Hat=0
        equipmentItems.Add(ClothesItem);//Clothes=1
        equipmentItems.Add(TrousersItem);//Trousers=2
        equipmentItems.Add(ShoesItem);//Shoes=3
        equipmentItems.Add(BodyArmorItem);//BodyArmor=4
        equipmentItems.Add(KnapsackItem);//Knapsack=5
        equipmentItems.Add(EyeItem);//Eye=6

        weaponItems = new List<Item>();
        // Weapon order matches the index passed to GetWeaponItemData.
        weaponItems.Add(PrimaryWeapon);//PrimaryWeapon = 0,
        weaponItems.Add(SecondWeapon);//SecondWeapon = 1,
        weaponItems.Add(MeleeWeapon);//MeleeWeapon = 2

        // Each slot is emptied before saved data is loaded into it, taken from index i of the
        // saved equipment records.
        for (int i = 0; i < equipmentItems.Count; i++)
        {
            equipmentItems[i].ResetGridItem(true);
            equipmentItems[i].ResetGridItem(DataManager.Instance.GetEquipmentItemData(i));
        }

        for(int i = 0; i < weaponItems.Count; i++)
        {
            weaponItems[i].ResetGridItem(true);
            weaponItems[i].ResetGridItem(DataManager.Instance.GetWeaponItemData(i));
        }
    }

    public void OnOpenEquipmentPanel()
    {
        // A true return from the backpack call cancels opening; otherwise the panel shows the
        // player name and good/evil value.
        if(UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(true))
        {
            return;
        }

        this.gameObject.SetActive(true);    
        nameTxt.text = DataManager.Instance.GetPlayerName();
        // goodEvilVaule is read from the current people each time the panel opens.
        goodEvilTxt.text = CareerController.Instance.people.goodEvilVaule.ToString();
    }

    public void OnCloseEquipmentPanel(bool isSave)
    {
        this.gameObject.SetActive(false);
        // The backpack always closes with this panel, passing the save flag through.
        UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(isSave);
    }

    //服装重量+枪械重量
    public float GetEquipmentUseWeight()
    {
        // Adds the BaseObject Weight of every occupied slot, the seven equipment slots plus the
        // three weapons; empty slots add 0.
        float weight = 0f;
        if (HatItem.resourceObj)
        {
            weight += HatItem.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (ClothesItem.resourceObj)
        {
            weight += ClothesItem.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (TrousersItem.resourceObj)
        {
            weight += TrousersItem.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (ShoesItem.resourceObj)
        {
            weight += ShoesItem.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (BodyArmorItem.resourceObj)
        {
            weight += BodyArmorItem.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (KnapsackItem.resourceObj)
        {
            weight += KnapsackItem.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (EyeItem.resourceObj)
        {
            weight += EyeItem.resourceObj.GetComponent<BaseObject>().Weight;
        }

        if (PrimaryWeapon.resourceObj)
        {
            weight += PrimaryWeapon.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (SecondWeapon.resourceObj)
        {
            weight += SecondWeapon.resourceObj.GetComponent<BaseObject>().Weight;
        }
        if (MeleeWeapon.resourceObj)
        {
            weight += MeleeWeapon.resourceObj.GetComponent<BaseObject>().Weight;
        }

        return weight;
    }

    /// <summary>
    /// Only writes the given People values to the labels; it computes nothing.
    /// </summary>
    public void ResetPeopleDataInEquipment(People p)
    {
        attackTxt.text = p.attack.ToString();
        defenseTxt.text = p.defense.ToString();
        moveSpeedTxt.text = p.moveSpeed.ToString();
    }


    #region 查看装备数值

    public float GetEquipmentsDefense()
    {
        // Defense, warmth, move speed and grid count sum only equipmentItems, never weapons, and
        // each occupied slot must carry an Equipment component.
        float defense = 0f;
        for (int i = 0; i < equipmentItems.Count; i++)
        {
            if (equipmentItems[i].resourceObj)
            {
                defense += equipmentItems[i].resourceObj.GetComponent<Equipment>().equipmentData.Defense;
            }
        }
        return defense;
    }

    public float GetEquipmentsWarm()
    {
        float warm = 0f;
        for (int i = 0; i < equipmentItems.Count; i++)
        {
            if (equipmentItems[i].resourceObj)
            {
                warm += equipmentItems[i].resourceObj.GetComponent<Equipment>().equipmentData.Warm;
            }
        }
        return warm;
    }

    public float GetEquipmentsMoveSpeed()
    {
        float defense = 0f;
        for (int i = 0; i < equipmentItems.Count; i++)
        {
            if (equipmentItems[i].resourceObj)
            {
                defense += equipmentItems[i].resourceObj.GetComponent<Equipment>().equipmentData.AdditionalMoveSpeed;
            }
        }
        return defense;
    }

    public int GetEquipmentsBackpackGridCount()
    {
        int defense = 0;
        for(int i = 0; i < equipmentItems.Count; i++)
        {
            if(equipmentItems[i].resourceObj)
            {
                defense += equipmentItems[i].resourceObj.GetComponent<Equipment>().equipmentData.AdditionalGrid;
            }
        }
        return defense;
    }

    /// <summary>
    /// Slots tagged "Night" add sight only at night and all other slots only in daylight; the
    /// best weapon sight then scales the total.
    /// </summary>
    public float GetSightDistance()
    {
        // Example in daylight: a hat with 2 plus clothes with 1 give 3, a Night-tagged item is
        // skipped, and a best weapon sight of 0.5 makes 3 × 1.5 = 4.5.
        float sight = 0f;
        for (int i = 0; i < equipmentItems.Count; i++)
        {
            if (equipmentItems[i].resourceObj)
            {
                if (TimeController.Instance.IsDaylight() == false && equipmentItems[i].resourceObj.tag=="Night")
                {
                    sight += equipmentItems[i].resourceObj.GetComponent<Equipment>().equipmentData.AdditionalSightDistance;
                }
                else if(TimeController.Instance.IsDaylight() && equipmentItems[i].resourceObj.tag != "Night")
                {
                    sight += equipmentItems[i].resourceObj.GetComponent<Equipment>().equipmentData.AdditionalSightDistance;
                }
            }
        }
        // Weapon sight only multiplies the equipment total, so with no equipment sight the result
        // stays 0 whatever the weapons give.
        float maxSight = 0f;
        for (int i = 0; i < weaponItems.Count; i++)
        {
            if (weaponItems[i].resourceObj)
            {                
                maxSight = Mathf.Max(maxSight, weaponItems[i].resourceObj.GetComponent<Weapon>().GetCompleteWeaponData(weaponItems[i].partObjIDStr, true).sight);
            }
        }
        Debug.Log("max sight:" + maxSight);
        sight *= (1+maxSight);
        return sight;
    }

    public float GetWeaponsAttack()
    {
        float attack = 0f;
        for(int i = 0; i < weaponItems.Count; i++)
        {
            if (weaponItems[i].resourceObj)
            {
                // Each weapon's attack is computed from the slot's part ID string.
                attack += weaponItems[i].resourceObj.GetComponent<Weapon>().GetCompleteWeaponData(weaponItems[i].partObjIDStr,false).attack;
            }
        }
        return attack;
    }
    #endregion
    /// <summary>
    /// Loss cascades through the worn slots in a fixed order, each taking a share of what is left:
    /// armor 35%, clothes 20%, hat 15%, trousers 15%, shoes 10% and knapsack 5%; the eye slot takes
    /// none.
    /// </summary>
    public void ResetEquipmentLoss(float loss)
    {
        Debug.Log("Loss:" + loss);
        // Example with 10 and every slot filled: armor 3.5 leaves 6.5, clothes 1.3 leaves 5.2, hat
        // 0.78 leaves 4.42, trousers 0.663 leaves 3.757, shoes 0.376 leaves 3.381, and the
        // knapsack takes 0.169.
        float tempLoss = loss;
        if (BodyArmorItem.resourceObj)
        {
            Debug.Log("BodyArmor:" + (tempLoss * 0.35f));
            BodyArmorItem.ReduceItemComplete(tempLoss * 0.35f);
            // An empty slot takes nothing, so the next slot's share comes from a larger remainder.
            tempLoss -= tempLoss * 0.35f;
        }

        if (ClothesItem.resourceObj)
        {
            Debug.Log("Clothes:" + (tempLoss * 0.2f));
            ClothesItem.ReduceItemComplete(tempLoss * 0.2f);
            tempLoss -= tempLoss * 0.2f;
        }

        if (HatItem.resourceObj)
        {
            Debug.Log("Hat:" + (tempLoss * 0.15f));
            HatItem.ReduceItemComplete(tempLoss * 0.15f);
            tempLoss -= tempLoss * 0.15f;
        }

        if (TrousersItem.resourceObj)
        {
            Debug.Log("Trousers:" + (tempLoss * 0.15f));
            TrousersItem.ReduceItemComplete(tempLoss * 0.15f);
            tempLoss -= tempLoss * 0.15f;
        }

        if (ShoesItem.resourceObj)
        {
            Debug.Log("Shoes:" + (tempLoss * 0.1f));
            ShoesItem.ReduceItemComplete(tempLoss * 0.1f);
            tempLoss -= tempLoss * 0.1f;
        }

        if (KnapsackItem.resourceObj)
        {
            Debug.Log("Knapsack:" + (tempLoss * 0.05f));
            KnapsackItem.ReduceItemComplete(tempLoss * 0.05f);
            tempLoss -= tempLoss * 0.05f;
        }
        // Whatever remains after the knapsack is only logged and is not applied anywhere.
        Debug.Log("-----tempLoss:" + tempLoss);
    }

    public void ResetShoesLoss(float loss)
    {
        // Applies the whole loss to the shoes directly, bypassing the cascade.
        ShoesItem.ReduceItemComplete(loss);
    }

    public float ResetWeaponLoss(Weapon.Type type)
    {
        // Primary weapons wear by 0.5 per call, second and melee weapons by 1; the amount applied
        // is returned, and 0 for any other type.
        switch (type)
        {
            case Weapon.Type.PrimaryWeapon://PrimaryWeapon = 0,
                PrimaryWeapon.ReduceItemComplete(0.5f);
                return 0.5f;
            case Weapon.Type.SecondWeapon://SecondWeapon = 1,
                SecondWeapon.ReduceItemComplete(1f);
                return 1f;
            case Weapon.Type.MeleeWeapon://MeleeWeapon = 2
                MeleeWeapon.ReduceItemComplete(1f);
                return 1f;
        }
        return 0f;
    }

    public void RemoveAllResources()
    {
        for(int i = 0; i < equipmentItems.Count; i++)
        {
            if (equipmentItems[i].resourceObj != null)
            {
                // Occupied slots are reset with ResetGridItem(false); empty slots are left
                // untouched.
                equipmentItems[i].ResetGridItem(false);
            }
        }

        for(int i = 0; i < weaponItems.Count; i++)
        {
            if (weaponItems[i].resourceObj != null)
            {
                weaponItems[i].ResetGridItem(false);
            }
        }
        Debug.Log("Remove All Equipment Resources");
    }

    public void ShowItemInfo(Item clickItem)
    {
        var tempStr = string.Empty;
        // Equipment is checked before Weapon, so an object carrying both is described as
        // equipment.
        if (clickItem.resourceObj.GetComponent<Equipment>())
        {
            // The text comes from whichever slot matches the clicked item's type, not from
            // clickItem itself.
            tempStr = getEquipmentData(clickItem.resourceObj.GetComponent<Equipment>().equipmentData.type);
        }
        else if(clickItem.resourceObj.GetComponent<Weapon>())
        {
            tempStr = getWeaponData(clickItem.resourceObj.GetComponent<Weapon>().weaponData.type);
        }

        // An empty result, such as from a type whose slot is empty, leaves the popup hidden.
        if (tempStr != string.Empty)
        {
            itemInfoObj.SetActive(true);
            itemInfoTxt.text = tempStr;
        }
    }

    private string getEquipmentData(Equipment.Type type)
    {
        // Stays null when the matching slot is empty, which makes the method return an empty
        // string.
        Item eItem = null;
        switch (type)
        {
            case Equipment.Type.Hat:
                if (HatItem.resourceObj != null)
                {
                    eItem = HatItem;
                }
                break;
            case Equipment.Type.Clothes:
                if (ClothesItem.resourceObj != null)
                {
                    eItem = ClothesItem;
                }
                break;
            case Equipment.Type.Trousers:
                if (TrousersItem.resourceObj != null)
                {
                    eItem = TrousersItem;
                }
                break;
            case Equipment.Type.Shoes:
                if (ShoesItem.resourceObj != null)
                {
                    eItem = ShoesItem;
                }
                break;
            case Equipment.Type.BodyArmor:
                if (BodyArmorItem.resourceObj != null)
                {
                    eItem = BodyArmorItem;
                }
                break;
            case Equipment.Type.Knapsack:
                if (KnapsackItem.resourceObj != null)
                {
                    eItem = KnapsackItem;
                }
                break;
            case Equipment.Type.Eye:
                if (EyeItem.resourceObj != null)
                {
                    eItem = EyeItem;
                }
                break;
        }

        string tempStr = string.Empty;
        if (eItem != null)
        {
            BaseObject baseObj = eItem.resourceObj.GetComponent<BaseObject>();
            // The description line is added only when the English Describe is non-empty, even when
            // the Chinese DescribeCN is the one shown.
            if (baseObj.Describe != string.Empty)
            {
                if (LocalizationManager.instance.IsChinese())
                {
                    tempStr += baseObj.DescribeCN + "\n";
                }
                else
                {
                    tempStr += baseObj.Describe + "\n";
                }
            }

            // The popup is moved 0.8 world units above the slot before its stats text is returned.
            itemInfoObj.transform.position = eItem.transform.position + new Vector3(0, 0.8f, 0);
            return tempStr + eItem.resourceObj.GetComponent<Equipment>().GetEquipmentData();
        }

        return tempStr;
    }

    private string getWeaponData(Weapon.Type type)
    {
        // Mirrors getEquipmentData for the three weapon slots.
        Item wItem = null;
        switch (type)
        {
            case Weapon.Type.PrimaryWeapon://PrimaryWeapon = 0,
                if (PrimaryWeapon.resourceObj != null)
                {
                    wItem = PrimaryWeapon;
                }
                break;
            case Weapon.Type.SecondWeapon://SecondWeapon = 1,
                if (SecondWeapon.resourceObj != null)
                {
                    wItem = SecondWeapon;
                }
                break;
            case Weapon.Type.MeleeWeapon://MeleeWeapon = 2
                if (MeleeWeapon.resourceObj != null)
                {
                    wItem = MeleeWeapon;
                }
                break;
        }

        string tempStr = string.Empty;
        if (wItem != null)
        {
            BaseObject baseObj = wItem.resourceObj.GetComponent<BaseObject>();
            if (baseObj.Describe != string.Empty)
            {
                if (LocalizationManager.instance.IsChinese())
                {
                    tempStr += baseObj.DescribeCN + "\n";
                }
                else
                {
                    tempStr += baseObj.Describe + "\n";
                }
            }

            itemInfoObj.transform.position = wItem.transform.position + new Vector3(0, 0.8f, 0);
            // Weapon stats are also built from the slot's part ID string.
            return tempStr + wItem.resourceObj.GetComponent<Weapon>().GetWeaponData(wItem.partObjIDStr);
        }
        return tempStr;
    }

    public void HideItemInfoPanel()
    {
        itemInfoObj.SetActive(false);
    }
}
