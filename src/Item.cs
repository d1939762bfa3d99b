/*
 * Drives one inventory slot in the UI, with the sprite, stack count, durability bar and
 * weapon-part count shown on its child widgets. Every ResetGridItem overload funnels into the
 * six-argument one, which either fills the slot or greys it out and empties it. OnDrop receives an
 * item dragged from another slot, checks the slot-type rules, and then swaps the two slots or
 * merges their stacks. GetItemFormatData and ResetGridItem(string) save and load the same
 * "ID,count,complete,parts" text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DRADELIX;
using System.Globalization;

/// <summary>
/// A slot counts as locked when both raycast targets are off, which ResetGridItem(false) also
/// produces.
/// </summary>
public class Item : MonoBehaviour, IDropHandler
{
    public Image gridImg;
    public Image showImg;
    public Text countTxt;
    public Image completeImg;
    public GameObject resourceObj;
    public Text partCountTxt;

    [Space(10)]
    public bool isEquipmentItem;
    public Equipment.Type itemEquipmentType;

    [Space(10)]
    public bool isWeaponItem;
    public Weapon.Type itemWeaponType;

    [Space(10)]
    public bool isWeaponPartItem;
    public WeaponPart.Type itemWeaponPartType;
    /// <summary>
    /// Holds '='-separated weapon-part entries; the part counter shows how many there are.
    /// </summary>
    public string partObjIDStr = string.Empty;

    [Space(10)]
    public bool isDropPutdown = true;

    private void Awake()
    {
        showImg.raycastTarget = true;
        // Starts every slot greyed out and empty until content is loaded into it.
        ResetGridItem(false);
    }

    public void ResetGridItemLock()
    {
        // Unlike ResetGridItem(false), this keeps the slot's content and only greys it and blocks
        // pointer input.
        gridImg.color = new Color(0.44f, 0.44f, 0.44f, 0.66f);
        gridImg.raycastTarget = false;
        showImg.raycastTarget = false;
    }

    public bool IsLock()
    {
        if(gridImg.raycastTarget == false && showImg.raycastTarget == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Treats the durability bar's fillAmount (0..1) as the item's condition. Example: fill 0.2
    /// reduced by 10 percent becomes 0.1, which is under 0.15 and raises the warning prompt.
    /// Reaching 0 empties the slot and recalculates the player's parameters.
    /// </summary>
    public void ReduceItemComplete(float completeReducePercent)
    {
        if(resourceObj)
        {
            // Unity clamps fillAmount to 0..1, so a large reduction stops at 0 and the check below
            // still catches it.
            completeImg.fillAmount -= completeReducePercent / 100;

            if (completeImg.fillAmount <= 0)
            {
                ResetGridItem(true);
                CareerController.Instance.people.CalculatePeopleParameters();
            }
            else if(completeImg.fillAmount < 0.15f)
            {
                if(LocalizationManager.instance.IsChinese())
                {
                    UI_GameCanvas.controller.OnOpenBrokenPrompt(resourceObj.GetComponent<BaseObject>().NameCN + "快要损坏了");
                }
                else
                {
                    UI_GameCanvas.controller.OnOpenBrokenPrompt("The " + resourceObj.GetComponent<BaseObject>().NameEN + " is going to be damaged");
                }
            }
        }
    }

    /// <summary>
    /// Loads a saved "ID,count,complete[,parts]" entry. An empty string or an ID that resolves to
    /// no resource leaves the slot unchanged, and exactly three fields means the item has no parts.
    /// </summary>
    public void ResetGridItem(string itemDataStr)
    {
        if(itemDataStr == string.Empty)
        {
            return;
        }

        string[] itemDataInfo = itemDataStr.Split(',');
        GameObject resourceObj = BaseObjectManager.Instance.GetResourceByName(itemDataInfo[0]);

        if (resourceObj != null)
        {
            if (itemDataInfo.Length == 3)
            {
                // The saved count is parsed with the invariant culture and turned back into text
                // for the six-argument overload, which parses it again.
                ResetGridItem(true, resourceObj.GetComponent<SpriteRenderer>().sprite, float.Parse(itemDataInfo[1], CultureInfo.InvariantCulture) + string.Empty, resourceObj, float.Parse(itemDataInfo[2], CultureInfo.InvariantCulture),string.Empty);
            }
            else
            {
                ResetGridItem(true, resourceObj.GetComponent<SpriteRenderer>().sprite, float.Parse(itemDataInfo[1], CultureInfo.InvariantCulture) + string.Empty, resourceObj, float.Parse(itemDataInfo[2], CultureInfo.InvariantCulture), itemDataInfo[3]);
            }
        }
    }

    public void ResetGridItem(bool isCanUse)
    {
        ResetGridItem(isCanUse, null, string.Empty, null, 1, string.Empty);
    }

    /// <summary>
    /// Copies another slot's whole visible state into this one, using its count text as it stands.
    /// </summary>
    public void ResetGridItem(Item newItem)
    {
        ResetGridItem(true, newItem.showImg.sprite, newItem.countTxt.text, newItem.resourceObj, newItem.completeImg.fillAmount,newItem.partObjIDStr);
    }

    /// <summary>
    /// Same as the copy above, but with a replacement stack count, used when a merge leaves part of
    /// a stack behind.
    /// </summary>
    public void ResetGridItem(Item newItem, float count)
    {
        ResetGridItem(true, newItem.showImg.sprite, count+string.Empty, newItem.resourceObj, newItem.completeImg.fillAmount, newItem.partObjIDStr);
    }

    /// <summary>
    /// isCanUse true fills the slot from the arguments; false greys it out and clears every field.
    /// The count text is shown only for stackable resources, the durability bar only for IsComplete
    /// resources, and a null sprite hides the image.
    /// </summary>
    public void ResetGridItem(bool isCanUse, Sprite show, string count, GameObject obj, float complete = 1, string parts = "")
    {
        if (isCanUse)
        {
            gridImg.color = Color.white;
            gridImg.raycastTarget = true;

            showImg.sprite = show;
            showImg.raycastTarget = true;

            if (show)
            {
                showImg.enabled = true;
            }
            else
            {
                showImg.enabled = false;
            }

            if (count != string.Empty)
            {
                // Normalises the count to at most three decimals, for example "2.50000" becomes
                // "2.5" and "1.23456" becomes "1.235".
                count = (float.Parse(count)).ToString("0.###");
            }

            countTxt.text = count;

            if (obj && obj.GetComponent<BaseObject>().IsStack)
            {
                countTxt.enabled = true;
            }
            else
            {
                countTxt.enabled = false;
            }

            resourceObj = obj;

            partObjIDStr = parts;

            if (partObjIDStr != string.Empty)
            {
                if (partCountTxt != null)
                {
                    // Shows the number of '='-separated entries, for example "a=b=c" gives 3.
                    partCountTxt.text = partObjIDStr.Split('=').Length + string.Empty;
                }
            }
            else
            {
                if (partCountTxt != null)
                {
                    partCountTxt.text = string.Empty;
                }
            }

            if (obj && obj.GetComponent<BaseObject>().IsComplete)
            {
                completeImg.enabled = true;
                completeImg.fillAmount = complete;
            }
            else
            {
                completeImg.enabled = false;
                // Resetting the fill to full keeps a later item from inheriting the previous
                // item's wear.
                completeImg.fillAmount = 1;
            }
        }
        else
        {
            gridImg.color = new Color(0.44f, 0.44f, 0.44f, 0.66f);
            gridImg.raycastTarget = false;

            showImg.sprite = null;
            showImg.raycastTarget = false;
            showImg.enabled = false;

            completeImg.fillAmount = 1;
            completeImg.enabled = false;

            countTxt.text = string.Empty;

            partObjIDStr = string.Empty;

            if (partCountTxt != null)
            {
                partCountTxt.text = string.Empty;
            }

            resourceObj = null;
        }
    }

    /// <summary>
    /// The dragged object comes from the pointer event; its parent Item is the source slot. Drops
    /// onto the same slot, or from a source that holds nothing, do nothing.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if(!isDropPutdown)
        {
            return;
        }

        GameObject objDrag = eventData.pointerDrag;
        
        if(objDrag.GetComponentInParent<Item>() != null && objDrag.GetComponentInParent<Item>().gameObject == gameObject)
        {
            Debug.Log("Drop Fail!");
            return;
        }

        if (objDrag.GetComponentInParent<Item>() != null && objDrag.GetComponentInParent<Item>().resourceObj)
        {
            // A typed target slot accepts only items whose component type matches its own.
            if (isEquipmentItem)
            {
                Equipment item = objDrag.GetComponentInParent<Item>().resourceObj.GetComponent<Equipment>();
                if (item && item.equipmentData.type == itemEquipmentType)
                {
                    exchangeItem(objDrag);
                    // Equipment and weapon moves change the player's stats, so parameters are
                    // recalculated; weapon-part moves skip this.
                    CareerController.Instance.people.CalculatePeopleParameters();
                }
                else
                {
                    Debug.Log("NO Equipment!");
                }
            }
            else if(isWeaponItem)
            {
                Weapon item = objDrag.GetComponentInParent<Item>().resourceObj.GetComponent<Weapon>();
                if (item && item.weaponData.type == itemWeaponType)
                {
                    exchangeItem(objDrag);
                    CareerController.Instance.people.CalculatePeopleParameters();
                }
                else
                {
                    Debug.Log("NO Weapon!");
                }
            }
            else if(isWeaponPartItem)
            {
                WeaponPart item = objDrag.GetComponentInParent<Item>().resourceObj.GetComponent<WeaponPart>();
                if (item && item.weaponPartData.type == itemWeaponPartType)
                {
                    exchangeItem(objDrag);
                }
                else
                {
                    Debug.Log("NO Weapon Part!");
                }
            }
            else if (objDrag.GetComponentInParent<Item>().isEquipmentItem)
            {
                if (resourceObj == null || (resourceObj.GetComponent<Equipment>() && resourceObj.GetComponent<Equipment>().equipmentData.type == objDrag.GetComponentInParent<Item>().resourceObj.GetComponent<Equipment>().equipmentData.type))
                {
                    exchangeItem(objDrag);
                    CareerController.Instance.people.CalculatePeopleParameters();
                }
                else
                {
                    Debug.Log("NO Equipment!");
                }
            }
            else if(objDrag.GetComponentInParent<Item>().isWeaponItem)
            {
                if (resourceObj == null || (resourceObj.GetComponent<Weapon>() && resourceObj.GetComponent<Weapon>().weaponData.type == objDrag.GetComponentInParent<Item>().resourceObj.GetComponent<Weapon>().weaponData.type))
                {
                    exchangeItem(objDrag);
                    CareerController.Instance.people.CalculatePeopleParameters();
                }
                else
                {
                    Debug.Log("NO Weapon!");
                }
            }
            else if (objDrag.GetComponentInParent<Item>().isWeaponPartItem)
            {
                if (resourceObj == null || (resourceObj.GetComponent<WeaponPart>() && resourceObj.GetComponent<WeaponPart>().weaponPartData.type == objDrag.GetComponentInParent<Item>().resourceObj.GetComponent<WeaponPart>().weaponPartData.type))
                {
                    exchangeItem(objDrag);
                }
                else
                {
                    Debug.Log("NO Weapon Part!");
                }
            }
            else if(resourceObj)
            {
                exchangeItem4Stack(objDrag);
            }
            else
            {
                exchangeItem(objDrag);
            }

            // Runs after any drop from a filled source slot, including rejected ones.
            UI_GameCanvas.controller.BackpackPanel.ResetBackpackUseData();
        }
    }

    /// <summary>
    /// This slot's values are copied first because ResetGridItem(source) overwrites them. Moving
    /// onto an empty slot leaves the source usable but empty.
    /// </summary>
    private void exchangeItem(GameObject dragObj)
    {
        Sprite tempSprite = showImg.sprite;
        string tempCountText = countTxt.text;
        float tempComplete = completeImg.fillAmount;
        GameObject tempResourceObj = resourceObj;
        string tempParts = partObjIDStr;

        ResetGridItem(dragObj.GetComponentInParent<Item>());

        dragObj.GetComponentInParent<Item>().ResetGridItem(true, tempSprite, tempCountText, tempResourceObj, tempComplete, tempParts);
    }

    private void exchangeItem4Stack(GameObject dragObj)
    {
        Sprite tempSprite = showImg.sprite;
        string tempCountText = countTxt.text;
        float tempComplete = completeImg.fillAmount;
        GameObject tempResourceObj = resourceObj;
        string tempParts = partObjIDStr;

        BaseObject dragBaseObj = dragObj.GetComponentInParent<Item>().resourceObj.GetComponent<BaseObject>();
        BaseObject thisBaseObj = resourceObj.GetComponent<BaseObject>();

        // The dragged count is read from the first Text under the dragged object.
        float objDragCount = float.Parse(dragObj.GetComponentInChildren<Text>().text);
        float objThisCount = float.Parse(tempCountText);

        // Merges only equal IDs of a stackable item when neither stack is already full; otherwise
        // the slots swap.
        if (dragBaseObj.IsStack && dragBaseObj.ID == thisBaseObj.ID && objDragCount < dragBaseObj.StackCount && objThisCount < thisBaseObj.StackCount)
        {
            // Example with StackCount 10: 3 + 4 = 7 goes here and empties the source. With 7 here
            // and 5 dragged, the sum of 12 goes to the else branch, this slot fills to 10, and 5 -
            // (10 - 7) = 2 stays in the source. An exact sum of 10 leaves 0 and empties the
            // source.
            if (objDragCount + objThisCount < thisBaseObj.StackCount)
            {
                ResetGridItem(true, tempSprite, (objDragCount + objThisCount) + string.Empty, tempResourceObj, tempComplete, tempParts);
                dragObj.GetComponentInParent<Item>().ResetGridItem(true);
            }
            else
            {
                ResetGridItem(true, tempSprite, thisBaseObj.StackCount + string.Empty, tempResourceObj, tempComplete, tempParts);
                float tempResult = objDragCount - (thisBaseObj.StackCount - objThisCount);
                if (tempResult > 0)
                {
                    dragObj.GetComponentInParent<Item>().ResetGridItem(dragObj.GetComponentInParent<Item>(), tempResult);
                }
                else
                {
                    dragObj.GetComponentInParent<Item>().ResetGridItem(true);
                }
            }
        }
        else
        {
            exchangeItem(dragObj);
        }
    }

    /// <summary>
    /// Writes the same format that ResetGridItem(string) reads.
    /// </summary>
    public string GetItemFormatData()
    {
        if (resourceObj == null)
        {
            return string.Empty;
        }

        // Always writes four fields, so reloading takes the parts branch. An empty slot saves as
        // an empty string. Numbers are written with a decimal point whatever the device's locale,
        // so a decimal comma cannot split a field.
        return resourceObj.GetComponent<BaseObject>().ID + "," + float.Parse(countTxt.text).ToString(CultureInfo.InvariantCulture) + "," + completeImg.fillAmount.ToString(CultureInfo.InvariantCulture) + "," + partObjIDStr;
    }
}
