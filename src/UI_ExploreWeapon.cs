/*
 * Mirrors an equipment slot on the explore screen. SetWeapon copies the sprite, the durability
 * fill and the localized name from the Item. UseWeapon lowers the fill locally and re-syncs from
 * the slot once the slot holds no resourceObj.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

/// <summary>
/// 探索面板上的武器：显示装备的武器和它的耐久。
/// </summary>
public class UI_ExploreWeapon : MonoBehaviour
{
    public Image weaponImg;
    public Image completeImg;
    public Text weaponNameTxt;

    private Item weaponItem;

    public void SetWeapon(Item weaponItem)
    {
        this.weaponItem = weaponItem;
        weaponImg.sprite = weaponItem.showImg.sprite;
        weaponImg.enabled = weaponItem.resourceObj != null;
        // An empty slot shows a fill of 0.
        completeImg.fillAmount = weaponItem.resourceObj == null ? 0 : weaponItem.completeImg.fillAmount;
        if (weaponItem.resourceObj == null)
        {
            weaponNameTxt.text = string.Empty;
        }
        else
        {
            BaseObject baseObj = weaponItem.resourceObj.GetComponent<BaseObject>();
            weaponNameTxt.text = LocalizationManager.instance.IsChinese() ? baseObj.NameCN : baseObj.NameEN;
        }
    }

    //减少耐久（百分比）；武器坏了就显示空的格子
    public void UseWeapon(float completeReducePercent)
    {
        // The percentage is converted to a fill fraction: 5 lowers the fill by 0.05.
        // Image.fillAmount stays within 0..1.
        completeImg.fillAmount -= completeReducePercent / 100;
        if (weaponItem.resourceObj == null)
        {
            // Once the slot is empty, re-syncing hides the icon and clears the name.
            SetWeapon(weaponItem);
        }
    }
}
