/*
 * Holds a weapon part's fractional bonuses to damage, range, fire interval and sight, which
 * Weapon.GetCompleteWeaponData reads. Each getter returns its bonus unchanged unless isCheckTime
 * is true and the part's tag rules it out at the current time of day; in that case it returns 0.
 * The describe methods format the raw bonuses as percentages in Chinese or English.
 */
using UnityEngine;

public class WeaponPart : MonoBehaviour
{
    /// <summary>
    /// Values are distinct powers of two, not sequential: Stabilizer is 8 and AmmoClip is 4.
    /// </summary>
    public enum Type
    {
        Sight = 1, //瞄准具
        Indicator = 2,//指示器
        Stabilizer = 8,//稳定器
        AmmoClip = 4,//弹夹
    }

    /// <summary>
    /// Bonuses are fractions capped in the Inspector: up to 0.1 (10%) for damage, distance and
    /// interval, and up to 0.2 for sight.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public Type type = Type.Sight;

        [Range(0, 0.1f)]
        public float AdditionalDamage;

        [Range(0, 0.1f)]
        public float AdditionalDistance;

        [Range(0, 0.1f)]
        public float ReduceInterval;

        [Range(0, 0.2f)]
        public float AdditionalSightDistance;  //视野额外距离
    }

    public WeaponPart.Data weaponPartData;

    public float GetAdditionalSight(bool isCheckTime)
    {
        // Without the time check the bonus always applies; with it, isPartCanUseByTime picks
        // between the full value and 0. The other three getters follow the same rule.
        if (isCheckTime == false)
        {
            return weaponPartData.AdditionalSightDistance;
        }
        else
        {
            if(isPartCanUseByTime()==true )
            {
                return weaponPartData.AdditionalSightDistance;
            }
            else
            {
                return 0;
            }
        }
    }

    public float GetAdditionalDistance(bool isCheckTime)
    {
        if (isCheckTime == false)
        {
            return weaponPartData.AdditionalDistance;
        }
        else
        {
            if (isPartCanUseByTime()==true )
            {
                return weaponPartData.AdditionalDistance;
            }
            else
            {
                return 0;
            }
        }
    }

    public float GetAdditionalDamage(bool isCheckTime)
    {
        if (isCheckTime == false)
        {
            return weaponPartData.AdditionalDamage;
        }
        else
        {
            if (isPartCanUseByTime()==true)
            {
                return weaponPartData.AdditionalDamage;
            }
            else
            {
                return 0;
            }
        }
    }

    public float GetReduceInterval(bool isCheckTime)
    {
        if (isCheckTime == false)
        {
            return weaponPartData.ReduceInterval;
        }
        else
        {
            if (isPartCanUseByTime()==true )
            {
                return weaponPartData.ReduceInterval;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Untagged parts always work. A "Night" part works at night and a "Day" part in daylight.
    /// </summary>
    private bool isPartCanUseByTime()
    {
        // Only the exact tags Night and Day limit a part by time; any other tag counts as
        // untagged.
        if (this.gameObject.tag == "Night"|| this.gameObject.tag == "Day")
        {
            // Daylight comes from the TimeController singleton; e.g. a Night part in daylight gets
            // false, so its getters return 0.
            if ((DRADELIX.SingletonMonoBehaviour<TimeController>.Instance.IsDaylight() == true && this.gameObject.tag == "Day") || DRADELIX.SingletonMonoBehaviour<TimeController>.Instance.IsDaylight() == false && this.gameObject.tag == "Night")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 获取武器配件信息
    /// </summary>
    /// <returns></returns>
    public string GetWeaponPartData()
    {
        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            return getWeaponPartDataCN();
        }
        else
        {
            return getWeaponPartDataEN();
        }
    }


    private string getWeaponPartDataEN()
    {
        // One line per nonzero bonus, scaled to a percent: AdditionalDamage 0.05 shows as
        // Attack:5%. Interval carries a minus sign because it is subtracted, and the distance line
        // has no trailing newline.
        string data = string.Empty;

        if (weaponPartData.AdditionalDamage != 0)
        {
            data += "Attack:" + weaponPartData.AdditionalDamage*100 + "%\n";
        }

        if (weaponPartData.ReduceInterval != 0)
        {
            data += "Interval:-" + weaponPartData.ReduceInterval*100 + "%\n";
        }

        if(weaponPartData.AdditionalSightDistance!=0)
        {
            data += "Sight:" + weaponPartData.AdditionalSightDistance*100+"%\n";
        }

        if (weaponPartData.AdditionalDistance != 0)
        {
            data += "Distance:" + weaponPartData.AdditionalDistance *100+ "%";
        }

        return data;
    }

    private string getWeaponPartDataCN()
    {
        // Chinese labels in the same order and format as the English text.
        string data = string.Empty;

        if (weaponPartData.AdditionalDamage != 0)
        {
            data += "攻击力:" + weaponPartData.AdditionalDamage * 100 + "%\n";
        }

        if (weaponPartData.ReduceInterval != 0)
        {
            data += "攻击间隔:-" + weaponPartData.ReduceInterval * 100 + "%\n";
        }

        if (weaponPartData.AdditionalSightDistance != 0)
        {
            data += "视线距离:" + weaponPartData.AdditionalSightDistance * 100 + "%\n";
        }

        if (weaponPartData.AdditionalDistance != 0)
        {
            data += "攻击距离:" + weaponPartData.AdditionalDistance * 100 + "%";
        }

        return data;
    }
}
