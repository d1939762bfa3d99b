using UnityEngine;

/// <summary>
/// Item category; the values are fixed because they are stored as numbers in serialized assets.
/// </summary>
public class Sort : MonoBehaviour
{
    public enum Type
    {
        Others = 0,              //  其他(默认)

        BodyArmors = 1,
        Clothes = 2,
        Eyes =3,
        Hats = 4,
        Knapsacks = 5,
        Trousers =6,
        Shose = 7,              //  鞋(装备)

        Medicines = 8,           //  药品(使用)
        Foods = 9,              //  食品(使用)
        Drink = 10,                //  饮品(使用)

        Tools = 11,              //  工具

        Materials = 12,          //  材料

        Vehicle = 13,            //  载具

         Bullets = 14,            //  子弹
        
         Assault = 15,            //  枪械 突击步枪
         Melee = 16,              //  枪械 近战
         Pistol =17,              //  枪械 手枪
         Sniper = 18,             //  枪械 狙击枪
         Throw= 19,               //  枪械 投掷
         Key= 20,                 //  枪械 钥匙
         Plates= 21,              //  枪械 板
         Arrow= 22,               //  枪械 箭
         MachineGun= 23,          //  枪械 机枪
         WeaponPart= 24,           //  枪械 配件

         Machine=25,              //  机械

         /// <summary>
         /// MultGun is appended at 26 instead of next to the other gun types, so existing numbers
         /// stay the same.
         /// </summary>
         MultGun =26              //  枪械 多管武器
    }

    public Sort.Type type;
}
