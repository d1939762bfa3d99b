/*
 * Applies an edible item's effects to a person and describes them in Chinese or English. UseFood
 * adds each stat to the person, merges status flags and puts any by-product in the backpack, but
 * only for food that can be eaten raw. The describe methods likewise list stats only for that type
 * and return a fixed cook-first message otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class Food : MonoBehaviour
{
    /// <summary>
    /// Only CanEatRaw has effects in UseFood; NoCanEatRaw items change nothing there.
    /// </summary>
    public enum Type
    {
        CanEatRaw = 1,
        NoCanEatRaw = 2,
    }


    /// <summary>
    /// Amounts added to the person on use; negative values lower the stat, and zero fields are left
    /// out of the description.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        [Tooltip("食物名称")]
        public string Name;

        [Header("Main Parameter")]
        [Tooltip("健康值")]
        public float HP;

        [Tooltip("饱食度")]
        public float Satiety;

        [Tooltip("口渴值")]
        public float Thirsty;

        [Tooltip("疲劳值")]
        public float Fatigue;

        [Tooltip("狗粮")]
        public float DogBow;

        /// <summary>
        /// The status flags are OR-ed into the person's status, so food can add statuses but never
        /// clear them.
        /// </summary>
        [Header("Other")]
        [Tooltip("附加状态")]
        public People.AdditionalStatus additionalStatus;

        /// <summary>
        /// Optional by-product put into the backpack, a count of one, after eating.
        /// </summary>
        [Tooltip("使用后产生的物品")]
        public GameObject ProduceObject;

        [Header("Base")]
        [Tooltip("食物类型")]
        public Type type = Type.CanEatRaw;
    }

    public Food.Data foodData;

     

    /// <summary>
    /// 使用食物
    /// </summary>
    /// <param name="people"></param>
    public void UseFood(People people)
    {
        Debug.Log("Use Food:" + foodData.Name);

        if (foodData.type == Type.CanEatRaw)
        {
            //增加数值
            people.HP += foodData.HP;

            people.satiety += foodData.Satiety;
            people.thirsty += foodData.Thirsty;
            people.fatigue += foodData.Fatigue;
            // Bitwise OR keeps every status the person already had.
            people.additionalStatus = people.additionalStatus | foodData.additionalStatus; 
            people.dogBow += foodData.DogBow;

            // Without a by-product nothing goes to the backpack.
            if (foodData.ProduceObject)
            {
                // The prefab's SpriteRenderer sprite becomes the icon, so the prefab needs that
                // component.
                UI_GameCanvas.controller.BackpackPanel.PutBackpackItem(foodData.ProduceObject.GetComponent<SpriteRenderer>().sprite, 1, foodData.ProduceObject,1, string.Empty);
            }
        }

    }

    public string GetFoodData()
    {
        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            return getFoodDataCN();
        }
        else
        {
            return getFoodDataEN();
        }
    }

    /// <summary>
    /// 获取食物数据
    /// </summary>
    /// <returns></returns>
    private string getFoodDataEN()
    {
        // Food that is not CanEatRaw gets the fixed message instead of stats.
        if (foodData.type == Type.CanEatRaw)
        {
            string data = string.Empty;

            if (foodData.HP != 0)
            {
                data += "HP:" + foodData.HP + "\n";
            }

            if (foodData.Satiety != 0)
            {
                data += "Satiety:" + foodData.Satiety + "\n";
            }

            if (foodData.Thirsty != 0)
            {
                data += "Thirsty:" + foodData.Thirsty + "\n";
            }

            if (foodData.Fatigue != 0)
            {
                data += "Fatigue:" + foodData.Fatigue + "\n";
            }

            if (foodData.DogBow != 0)
            {
                data += "DogFood:" + foodData.DogBow + "\n";
            }

            // Status names are joined with commas and appended last, with no trailing newline,
            // only when the result is non-empty.
            string additionalStatus = People.ToFormatAdditionalStatusName(foodData.additionalStatus,",");
            if(additionalStatus!=string.Empty)
            { 
                data = data + "Additional:" +  additionalStatus;
            }



            return data;
        }
        else
        {
            return "Need to be cooked and then eaten";
        }
    }


    private string getFoodDataCN()
    {
        if (foodData.type == Type.CanEatRaw)
        {
            // Same layout as the English text, with Chinese labels.
            string data = string.Empty;

            if (foodData.HP != 0)
            {
                data += "HP:" + foodData.HP + "\n";
            }

            if (foodData.Satiety != 0)
            {
                data += "饱食:" + foodData.Satiety + "\n";
            }

            if (foodData.Thirsty != 0)
            {
                data += "水分:" + foodData.Thirsty + "\n";
            }

            if (foodData.Fatigue != 0)
            {
                data += "疲劳:" + foodData.Fatigue + "\n";
            }

            if (foodData.DogBow != 0)
            {
                data += "狗粮:" + foodData.DogBow + "\n";
            }


            string additionalStatus = People.ToFormatAdditionalStatusName(foodData.additionalStatus,",");
            if (additionalStatus != string.Empty)
            {
                data = data + "增加状态:" + additionalStatus;
            }
            return data;
        }
        else
        {
            return "需要烹饪后再食用";
        }
    }
}
