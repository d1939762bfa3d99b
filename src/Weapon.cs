/*
 * Equips a weapon by swapping it into its panel slot, then computes and formats its stats with
 * attached parts. UseWeapon picks the slot from weaponData.type, exchangeWeapon swaps the grid
 * items, and stats are recomputed afterwards. GetCompleteWeaponData parses the '='-separated part
 * IDs, sums each part's fractional bonuses and applies them to the base values. GetWeaponData
 * formats that result without the day/night check.
 */
using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Hand and Throw have no case in UseWeapon, so using such a weapon only recomputes stats.
    /// </summary>
    public enum Type
    {
        PrimaryWeapon = 1,
        SecondWeapon = 2,
        MeleeWeapon = 3,
        Hand = 4,
        Throw = 5,
    }

    [System.Serializable]
    public class Data
    {
        [Header("Base")]
        [Tooltip("武器类型")]
        public Type type = Type.MeleeWeapon;

        [Tooltip("武器名称")]
        public string Name;

        [Tooltip("武器攻击力")]
        public float Attack;

        [Tooltip("武器攻射击间隔，射速")]
        public float Interval;

        [Tooltip("武器攻击范围，开始攻击距离")]
        public float Distance;

        [Tooltip("使用的子弹")]
        public GameObject Bullet;

        [Tooltip("使用的配件类型")]
        public WeaponPart.Type weaponPartTypeUses;
    }

    public Weapon.Data weaponData;

    /// <summary>
    /// 切换武器
    /// </summary>
    /// <param name="weaponItem"></param>
    /// <param name="useItem"></param>
    private void exchangeWeapon(Item weaponItem, Item useItem)
    {
        // Slot contents are saved before ResetGridItem overwrites them, then written into the used
        // item to complete the swap.
        Sprite curSpr = weaponItem.showImg.sprite;
        string curCountStr = weaponItem.countTxt.text;
        float curFillAmount = weaponItem.completeImg.fillAmount;
        GameObject weaponObj = weaponItem.resourceObj;
        string partIDs = weaponItem.partObjIDStr;

        weaponItem.ResetGridItem(useItem);

        useItem.ResetGridItem(true, curSpr, curCountStr, weaponObj, curFillAmount, partIDs);
    }

    /// <summary>
    /// 使用武器
    /// </summary>
    /// <param name="people"></param>
    /// <param name="useItem"></param>
    public void UseWeapon(People people,Item useItem)
    {
        Debug.Log("Use Weapon:" + weaponData.Name);

        switch(weaponData.type)
        {
            case Type.PrimaryWeapon:
                exchangeWeapon(UI_GameCanvas.controller.EquipmentPanel.PrimaryWeapon, useItem);
                break;

            case Type.SecondWeapon:
                exchangeWeapon(UI_GameCanvas.controller.EquipmentPanel.SecondWeapon, useItem);
                break;

            case Type.MeleeWeapon:
                exchangeWeapon(UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon, useItem);
                break;
        }

        //计算角色属性
        people.CalculatePeopleParameters();
    }



    /// <summary>
    /// Final weapon values after parts; sight is only the summed fraction, not a distance.
    /// </summary>
    public class ForPartData
    {
        public float attack;
        public float interval;
        public float distance;
        public float sight;
    }

    /// <summary>
    /// 获取武器全部数据 若配件需要白/晚上使用类型  则 isCheckTime 为true
    /// </summary>
    /// <param name="isCheckTime"></param>
    /// <returns></returns>
    public Weapon.ForPartData GetCompleteWeaponData(string partDataStr,bool isCheckTime)
    {
        float additionalDamage = 0;
        float reduceInterval = 0;
        float additionalDistance = 0;
        float additionalSight = 0;
 
        //获取由ID装备的配件数据
        if(partDataStr!=string.Empty)
        {
            // An empty string means no parts and leaves the base values; each '='-separated ID
            // must name a resource that has a WeaponPart component.
            string[] allPartObjIDStr = partDataStr.Split('=');

            for (int a = 0; a < allPartObjIDStr.Length; a++)
            {
                WeaponPart part = BaseObjectManager.Instance.GetResourceByName(allPartObjIDStr[a]).GetComponent<WeaponPart>();
                additionalDamage += part.GetAdditionalDamage(isCheckTime);
                reduceInterval += part.GetReduceInterval(isCheckTime);
                additionalDistance += part.GetAdditionalDistance(isCheckTime);
                additionalSight += part.GetAdditionalSight(isCheckTime);
            }
        }

        ForPartData completeData = new ForPartData();


        // Bonuses are summed before multiplying: Attack 10 with parts of 0.05 and 0.1 gives
        // 10*1.15 = 11.5, and Interval 2 with a 0.1 reduction gives 1.8.
        completeData.attack = weaponData.Attack * (1 + additionalDamage);
        completeData.interval = weaponData.Interval * (1 - reduceInterval);
        completeData.distance = weaponData.Distance * (1 + additionalDistance);
        completeData.sight = additionalSight;


        return completeData;
    }



    /// <summary>
    /// 获取武器的数据
    /// </summary>
    /// <returns></returns>
    public string GetWeaponData(string partDataStr = "")
    {
        // isCheckTime is false here, so day-only and night-only parts always count in the shown
        // values.
        ForPartData data = GetCompleteWeaponData(partDataStr, false);

        string getData = string.Empty;

        if(DRADELIX.LocalizationManager.instance.IsChinese())
        {
            // Zero values are skipped; sight shows as a percent, e.g. 0.15 as 15%, and is the last
            // line, with no newline.
            if (data.attack!= 0)
            {
                getData += "攻击力:" + data.attack + "\n";
            }

            if (data.interval != 0)
            {
                getData += "攻击间隔:" + data.interval +  "\n";
            }

            if (data.distance != 0)
            {
                getData += "攻击距离:" + data.distance + "\n";
            }

            if (data.sight != 0)
            {
                getData += "视线距离:" + data.sight*100 + "%";
            }
        }
        else
        {
            if (data.attack != 0)
            {
                getData += "Attack:" + data.attack + "\n";
            }

            if (data.interval != 0)
            {
                getData += "Interval:" + data.interval + "\n";
            }

            if (data.distance != 0)
            {
                getData += "Distance:" + data.distance + "\n";
            }

            if (data.sight != 0)
            {
                getData += "Sight:" + data.sight*100  + "%";
            }
        }

        

        return getData;

    }
}
