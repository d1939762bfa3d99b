/*
 * Weapon modding dialog: it shows one part slot for each part type the weapon supports and
 * prefills the parts already fitted. On confirm, it writes the chosen parts back into the weapon
 * item and returns the weapon to the backpack. Fitted parts are stored on the Item as an
 * '='-joined string of BaseObject IDs: ShowWeaponPartPanel splits that string and looks each part
 * up, and OnRefitWeaponPartClick rebuilds it from whatever the slots hold. Slot indices are fixed
 * as 0 sight, 1 indicator, 2 ammo clip and 3 stabilizer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RemoldingWeaponsPanel : MonoBehaviour
{
    public Item remoldingWeaponItem;
    public Text weaponInfoTxt;
    public GameObject[] weaponPartItemObjs;
    public Item[] weaponPartItems;
    public AudioSource sound;

    /// <summary>
    /// Empty slots are skipped. For example, a sight "S1" and a clip "C2" give "S1=C2=", which is
    /// trimmed to "S1=C2"; with no parts the result is an empty string.
    /// </summary>
    public void OnRefitWeaponPartClick() 
    {
        string partIDStr = string.Empty;
        for (int i = 0; i < weaponPartItems.Length; i++)
        {
            if (weaponPartItems[i].resourceObj != null)
            {
                partIDStr += weaponPartItems[i].resourceObj.GetComponent<BaseObject>().ID + "=";
            }
        }
        partIDStr = partIDStr.TrimEnd('=');
        remoldingWeaponItem.partObjIDStr = partIDStr;
        getWeaponClick();
    }

    /// <summary>
    /// Puts the modded weapon into the backpack with its sprite, a count of 1, its prefab, its fill
    /// amount and its part string. A result of 0 clears the weapon and part slots, plays the sound
    /// and closes the dialog; any other result leaves everything as it is.
    /// </summary>
    void getWeaponClick() {
        float resultRate = UI_GameCanvas.controller.BackpackPanel.PutBackpackItem(remoldingWeaponItem.showImg.sprite, 1, remoldingWeaponItem.resourceObj, remoldingWeaponItem.completeImg.fillAmount,remoldingWeaponItem.partObjIDStr);
        if (resultRate == 0)
        {
            remoldingWeaponItem.ResetGridItem(false);
            for (int i = 0; i < weaponPartItems.Length; i++)
            {
                weaponPartItems[i].ResetGridItem(false);
            }
            sound.Play();
            this.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Does nothing while the dialog is already open, so opening a second weapon cannot overwrite
    /// one that is still being modded.
    /// </summary>
    public void ShowWeaponPartPanel(Item showWeapon) 
    {
        if (this.gameObject.activeSelf) 
        {
            return;
        }
        this.gameObject.SetActive(true);
        remoldingWeaponItem.ResetGridItem(showWeapon);
        Weapon weapon = showWeapon.resourceObj.GetComponent<Weapon>();

        for (int i = 0; i < weaponPartItemObjs.Length; i++)
        {
            weaponPartItemObjs[i].SetActive(false);
        }

        // weaponPartTypeUses is a set of flags, and each flag that is present shows and clears its
        // slot. For example, Sight|AmmoClip shows only slots 0 and 2.
        if ((weapon.weaponData.weaponPartTypeUses & WeaponPart.Type.Sight) == WeaponPart.Type.Sight)
        {
            weaponPartItemObjs[0].SetActive(true);
            weaponPartItems[0].ResetGridItem(true);
        }
        if ((weapon.weaponData.weaponPartTypeUses & WeaponPart.Type.Indicator) == WeaponPart.Type.Indicator)
        {
            weaponPartItemObjs[1].SetActive(true);
            weaponPartItems[1].ResetGridItem(true);
        }
        if ((weapon.weaponData.weaponPartTypeUses & WeaponPart.Type.AmmoClip) == WeaponPart.Type.AmmoClip)
        {
            weaponPartItemObjs[2].SetActive(true);
            weaponPartItems[2].ResetGridItem(true);
        }
        if ((weapon.weaponData.weaponPartTypeUses & WeaponPart.Type.Stabilizer) == WeaponPart.Type.Stabilizer)
        {
            weaponPartItemObjs[3].SetActive(true);
            weaponPartItems[3].ResetGridItem(true);
        }
        weaponInfoTxt.text = weapon.GetWeaponData(showWeapon.partObjIDStr);
        // Refills the slots from the saved part IDs, which are the same strings that
        // OnRefitWeaponPartClick writes.
        if (showWeapon.partObjIDStr != string.Empty)
        {
            string[] partIDStrs = showWeapon.partObjIDStr.Split('=');

            for (int i = 0; i < partIDStrs.Length; i++)
            {
                GameObject partObj =  BaseObjectManager.Instance.GetResourceByName(partIDStrs[i]);
                switch (partObj.GetComponent<WeaponPart>().weaponPartData.type) 
                {
                    case WeaponPart.Type.Sight:
                        weaponPartItems[0].ResetGridItem(true, partObj.GetComponent<SpriteRenderer>().sprite, "1", partObj,1,string.Empty);
                        break;
                    case WeaponPart.Type.Indicator:
                        weaponPartItems[1].ResetGridItem(true, partObj.GetComponent<SpriteRenderer>().sprite, "1", partObj, 1, string.Empty);
                        break;
                    case WeaponPart.Type.Stabilizer:
                        weaponPartItems[3].ResetGridItem(true, partObj.GetComponent<SpriteRenderer>().sprite, "1", partObj, 1, string.Empty);
                        break;
                    case WeaponPart.Type.AmmoClip:
                        weaponPartItems[2].ResetGridItem(true, partObj.GetComponent<SpriteRenderer>().sprite, "1", partObj, 1, string.Empty);
                        break;
                }
            }
        }
        // The source grid item is reset last, after its sprite, prefab and part string have been
        // read above.
        showWeapon.ResetGridItem(true);
    }

}
