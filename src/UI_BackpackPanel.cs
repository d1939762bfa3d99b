/*
 * Backpack grid UI. Slots are filled from the save in Awake, and the number of usable slots comes
 * from people.backpackGridCount. Each slot's stack count lives in its countTxt label and is read
 * back with float.Parse wherever it is needed, so the label is the stored count. Adding tops up
 * matching stacks first and then fills empty slots, while removing scans from the last slot
 * backward. After each change, ResetBackpackUseData drops a selection whose slot has emptied,
 * refreshes the buttons and recomputes the carried weight. The selected slot drives the use,
 * split, break and refit buttons, which hand off to other panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

/// <summary>
/// 背包：格子从存档读取，前 People.backpackGridCount 个格子可用，其余锁定。
/// 选中一个格子后可以使用、拆分、分解或改装。
/// </summary>
public class UI_BackpackPanel : MonoBehaviour
{
    /// <summary>
    /// Slot order matches the save index passed to GetBackpackItemData(i).
    /// </summary>
    public Item[] items;

    [Space(10)]
    [Header("复活道具")]
    public GameObject resurrectionObj;

    [Space(10)]
    [Header("负重")]
    public Text weightTxt;
    /// <summary>
    /// Total of backpack items, equipment and vehicle weight, recomputed in ResetBackpackUseData.
    /// </summary>
    [HideInInspector]
    public float allWeight;

    [Space(10)]
    [Header("选中格子的操作")]
    public Button useBtn;
    public Button splitBtn;
    public Button breakBtn;
    public Button refitBtn;

    [Space(10)]
    [Header("Item Info Panel")]
    public GameObject itemInfoObj;
    public Text itemInfoTxt;

    [Space(10)]
    public UI_SplitPanel SplitPanel;
    public UI_BreakUpPanel BreakUpPanel;
    public UI_RemoldingWeaponsPanel RemoldingWeaponsPanel;

    /// <summary>
    /// Null when nothing is selected. It is cleared whenever the selected slot ends up empty.
    /// </summary>
    private Item selectItem;

    private void Awake()
    {
        // 格子的 Awake 先执行，再读取存档
        for (int i = 0; i < items.Length; i++)
        {
            // Each slot is first put in its unlocked empty state, and only then is the saved data
            // applied.
            items[i].ResetGridItem(true);
            items[i].ResetGridItem(DataManager.Instance.GetBackpackItemData(i));
        }
        useBtn.onClick.AddListener(OnUseClick);
        splitBtn.onClick.AddListener(OnSplitClick);
        breakBtn.onClick.AddListener(OnBreakUpClick);
        refitBtn.onClick.AddListener(OnRefitClick);
        // selectItem is still null here, so every action button starts non-interactable.
        resetSelectBtns();
    }

    #region 显隐
    /// <summary>
    /// Returns true only when isCheckOpen is set and the panel is already visible; in that case
    /// nothing is reset. With isCheckOpen false, the panel is reopened and its selection cleared
    /// even if it was already showing.
    /// </summary>
    public bool OnOpenBackpackPanel(bool isCheckOpen)
    {
        // 背包已经被其他面板打开时返回true
        if (isCheckOpen && gameObject.activeSelf)
        {
            return true;
        }
        gameObject.SetActive(true);
        selectItem = null;
        ResetBackpackUseData();
        return false;
    }

    public void OnCloseBackpackPanel(bool isSave)
    {
        HideItemInfoPanel();
        selectItem = null;
        gameObject.SetActive(false);
        if (isSave)
        {
            // The game data is written only when isSave is set.
            DataManager.Instance.SaveGameData();
        }
    }
    #endregion

    #region 放入和取出
    /// <summary>
    /// 放入背包，返回放不下的数量
    /// </summary>
    public float PutBackpackItem(Sprite sp, float count, GameObject obj, float complete = 1, string parts = "")
    {
        // obj must carry a BaseObject, which supplies the ID, stack flag and stack limit used
        // below.
        BaseObject baseObj = obj.GetComponent<BaseObject>();
        if (baseObj.IsStack)
        {
            //先补满相同物品
            for (int i = 0; i < items.Length && count > 0; i++)
            {
                if (!items[i].IsLock() && items[i].resourceObj != null && items[i].resourceObj.GetComponent<BaseObject>().ID == baseObj.ID)
                {
                    float itemCount = float.Parse(items[i].countTxt.text);
                    // add is zero or negative when a stack is already at or above the limit, and
                    // such slots are skipped.
                    float add = Mathf.Min(count, baseObj.StackCount - itemCount);
                    if (add > 0)
                    {
                        // Topped-up stacks are rewritten from their own slot with the new count,
                        // not from the sp, complete and parts arguments.
                        items[i].ResetGridItem(items[i], itemCount + add);
                        count -= add;
                    }
                }
            }
            //再放入空格子
            for (int i = 0; i < items.Length && count > 0; i++)
            {
                if (!items[i].IsLock() && items[i].resourceObj == null)
                {
                    // For example, 25 units with StackCount 10 go into three empty slots as 10, 10
                    // and 5.
                    float add = Mathf.Min(count, baseObj.StackCount);
                    items[i].ResetGridItem(true, sp, add.ToString(), obj, complete, parts);
                    count -= add;
                }
            }
        }
        else
        {
            //不可堆叠的物品每个占一格
            for (int i = 0; i < items.Length && count > 0; i++)
            {
                if (!items[i].IsLock() && items[i].resourceObj == null)
                {
                    // Each non-stackable unit takes a whole slot showing "1".
                    items[i].ResetGridItem(true, sp, "1", obj, complete, parts);
                    count -= 1;
                }
            }
        }
        ResetBackpackUseData();
        // The leftover that found no slot is returned; the caller decides what happens to it. The
        // clamp keeps the result from going below 0.
        return Mathf.Max(count, 0);
    }

    /// <summary>
    /// Only unlocked slots are counted, so items sitting in locked slots cannot be used or
    /// consumed.
    /// </summary>
    private float getResourceCount(string id)
    {
        float count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (!items[i].IsLock() && items[i].resourceObj != null && items[i].resourceObj.GetComponent<BaseObject>().ID == id)
            {
                count += float.Parse(items[i].countTxt.text);
            }
        }
        return count;
    }

    /// <summary>
    /// 可用格子中是否有足够的物品，有并且isReduce时取出
    /// </summary>
    public bool IsHaveTheResource(string id, float count, bool isReduce = true)
    {
        // The total is checked first, so a shortfall returns false without removing anything.
        if (getResourceCount(id) < count)
        {
            return false;
        }
        if (isReduce)
        {
            //从后往前取出
            for (int i = items.Length - 1; i >= 0 && count > 0; i--)
            {
                if (!items[i].IsLock() && items[i].resourceObj != null && items[i].resourceObj.GetComponent<BaseObject>().ID == id)
                {
                    float itemCount = float.Parse(items[i].countTxt.text);
                    // An exact match takes the else branch, so the slot is emptied instead of
                    // being left showing 0.
                    if (itemCount > count)
                    {
                        items[i].ResetGridItem(items[i], itemCount - count);
                        count = 0;
                    }
                    else
                    {
                        items[i].ResetGridItem(true);
                        count -= itemCount;
                    }
                }
            }
            // The selected slot may have just been emptied, so the selection is rechecked before
            // the weight is recomputed.
            CheckSelectIndexItemCount();
            ResetBackpackUseData();
        }
        return true;
    }

    public bool ConsumeResourceByName(string id, float count)
    {
        return IsHaveTheResource(id, count, true);
    }

    //使用复活道具
    public bool IsHaveResurrectionObject()
    {
        // Consumes one resurrection item. When resurrectionObj is unset, the check short-circuits
        // and nothing is looked up.
        return resurrectionObj != null && IsHaveTheResource(resurrectionObj.GetComponent<BaseObject>().ID, 1, true);
    }

    public void RemoveAllResources()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].resourceObj != null)
            {
                // Contents are cleared in every slot, but each slot keeps its current lock state.
                items[i].ResetGridItem(!items[i].IsLock());
            }
        }
        selectItem = null;
        resetSelectBtns();
        Debug.Log("Remove All Backpack Resources");
    }

    public bool IsHaveNullItem()
    {
        return getNullItem() != null;
    }

    /// <summary>
    /// Returns the first unlocked empty slot in index order, or null when there is none.
    /// </summary>
    private Item getNullItem()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (!items[i].IsLock() && items[i].resourceObj == null)
            {
                return items[i];
            }
        }
        return null;
    }

    //选中的格子保留left个，split个放到空格子
    public void SplitItemCount(float left, float split)
    {
        // Does nothing unless a filled slot is selected and a free slot exists. left and split are
        // used exactly as given.
        Item nullItem = getNullItem();
        if (selectItem == null || selectItem.resourceObj == null || nullItem == null)
        {
            return;
        }
        // The free slot is copied from the selection before the selection is overwritten with
        // left, so both slots carry the original item.
        nullItem.ResetGridItem(selectItem, split);
        selectItem.ResetGridItem(selectItem, left);
        ResetBackpackUseData();
    }
    #endregion

    #region 容量和负重
    /// <summary>
    /// 解锁前 backpackGridCount 个格子，锁定其余的；被锁定格子里的物品显示为多余物品
    /// </summary>
    public void ResetNewBackpack(bool isShowRedundant)
    {
        int gridCount = CareerController.Instance.people.backpackGridCount;
        List<Item> redundantItems = new List<Item>();
        for (int i = 0; i < items.Length; i++)
        {
            // Slots below the grid count are unlocked. Slots that were already unlocked keep their
            // contents.
            if (i < gridCount)
            {
                if (items[i].IsLock())
                {
                    items[i].ResetGridItem(true);
                }
            }
            else if (items[i].resourceObj != null)
            {
                // Filled slots beyond the limit keep their items for now and are collected as
                // surplus.
                redundantItems.Add(items[i]);
            }
            else
            {
                items[i].ResetGridItem(false);
            }
        }
        if (redundantItems.Count > 0)
        {
            // When shown, the surplus slots go to ToBeFoundPanel behind the black mask. Otherwise
            // they are reset straight to the locked empty state.
            if (isShowRedundant)
            {
                UI_GameCanvas.controller.ToBeFoundPanel.ShowRedundantResources(redundantItems);
                UI_GameCanvas.controller.OnOpenBlackPanel();
            }
            else
            {
                for (int i = 0; i < redundantItems.Count; i++)
                {
                    redundantItems[i].ResetGridItem(false);
                }
            }
        }
        ResetBackpackUseData();
    }

    public void ResetBackpackUseData()
    {
        //选中的格子被拖空或锁定时取消选中
        if (selectItem != null && selectItem.resourceObj == null)
        {
            selectItem = null;
        }
        resetSelectBtns();
        var people = CareerController.Instance.people;
        if (people == null)
        {
            // Without a person, the buttons are still refreshed but the weight is left as it was.
            return;
        }
        float weight = 0;
        for (int i = 0; i < items.Length; i++)
        {
            // Lock state is not checked here, so items in locked slots still add weight. For
            // example, a weight of 0.5 with a count of 12 adds 6.
            if (items[i].resourceObj != null)
            {
                weight += items[i].resourceObj.GetComponent<BaseObject>().Weight * float.Parse(items[i].countTxt.text);
            }
        }
        allWeight = weight + UI_GameCanvas.controller.EquipmentPanel.GetEquipmentUseWeight() + people.GetVehicleWeight();
        // Shows the total with one decimal, then a slash and people.weight.
        weightTxt.text = allWeight.ToString("F1") + "/" + people.weight;
    }
    #endregion

    #region 选中格子
    public void OnItemClick(Item item)
    {
        HideItemInfoPanel();
        // Clicking an empty slot clears the selection.
        selectItem = item.resourceObj != null ? item : null;
        resetSelectBtns();
    }

    private void resetSelectBtns()
    {
        GameObject obj = selectItem != null ? selectItem.resourceObj : null;
        // Unity components convert to bool, so each GetComponent call here acts as a presence
        // check.
        useBtn.interactable = obj != null && (obj.GetComponent<Food>() || obj.GetComponent<Medicine>() || obj.GetComponent<Equipment>() || obj.GetComponent<Weapon>());
        // A stack needs at least 2 so that both halves of a split can be non-zero.
        splitBtn.interactable = obj != null && obj.GetComponent<BaseObject>().IsStack && float.Parse(selectItem.countTxt.text) >= 2;
        breakBtn.interactable = obj != null && obj.GetComponent<BreakUp>() != null;
        // Refit needs a weapon whose weaponPartTypeUses is non-zero.
        refitBtn.interactable = obj != null && obj.GetComponent<Weapon>() != null && obj.GetComponent<Weapon>().weaponData.weaponPartTypeUses != 0;
    }

    //数量为0的格子清空
    public void CheckSelectIndexItemCount()
    {
        // A slot that is empty or shows 0 or less is reset to unlocked empty, and the selection is
        // dropped.
        if (selectItem != null && (selectItem.resourceObj == null || float.Parse(selectItem.countTxt.text) <= 0))
        {
            selectItem.ResetGridItem(true);
            selectItem = null;
        }
        resetSelectBtns();
    }

    public void OnUseClick()
    {
        // The button is only interactable with a filled selection, so this guard also keeps
        // selectItem non-null below.
        if (!useBtn.interactable)
        {
            return;
        }
        People people = CareerController.Instance.people;
        GameObject obj = selectItem.resourceObj;
        if (obj.GetComponent<Food>())
        {
            Food food = obj.GetComponent<Food>();
            // Only food that can be eaten raw is consumed here. Any other food just shows its info
            // panel.
            if (food.foodData.type == Food.Type.CanEatRaw)
            {
                reduceSelectItem();
                food.UseFood(people);
            }
            else
            {
                OnItemLongClick(selectItem);
            }
        }
        else if (obj.GetComponent<Medicine>())
        {
            reduceSelectItem();
            obj.GetComponent<Medicine>().UseMedicine(people);
        }
        else if (obj.GetComponent<Equipment>())
        {
            // Equipment and weapons receive the slot itself, and no count is taken off here.
            obj.GetComponent<Equipment>().UseEquipment(people, selectItem);
        }
        else if (obj.GetComponent<Weapon>())
        {
            obj.GetComponent<Weapon>().UseWeapon(people, selectItem);
        }
        CheckSelectIndexItemCount();
        ResetBackpackUseData();
    }

    //取出一个，用完的格子先清空，使用后产生的物品可以放进去
    private void reduceSelectItem()
    {
        // When the count reaches 0, selectItem becomes null. OnUseClick still works afterwards
        // because it holds obj in a local.
        float count = float.Parse(selectItem.countTxt.text) - 1;
        if (count > 0)
        {
            selectItem.ResetGridItem(selectItem, count);
        }
        else
        {
            selectItem.ResetGridItem(true);
            selectItem = null;
        }
    }

    public void OnSplitClick()
    {
        if (splitBtn.interactable)
        {
            // The split panel receives the current stack count as the total to divide.
            SplitPanel.OnShowSplitPanel(float.Parse(selectItem.countTxt.text));
        }
    }

    public void OnBreakUpClick()
    {
        if (breakBtn.interactable)
        {
            BreakUpPanel.OnShowBreakPanel(selectItem);
        }
    }

    public void OnRefitClick()
    {
        if (refitBtn.interactable)
        {
            // The slot is handed to the refit panel, and then the backpack selection is dropped.
            RemoldingWeaponsPanel.ShowWeaponPartPanel(selectItem);
            selectItem = null;
            ResetBackpackUseData();
        }
    }
    #endregion

    #region Item信息显示
    public void OnItemLongClick(Item item)
    {
        GameObject target = item.resourceObj;
        if (target == null)
        {
            return;
        }
        string info = string.Empty;
        BaseObject bo = target.GetComponent<BaseObject>();
        if (bo.Describe != string.Empty)
        {
            // The localized description leads the text when Describe is set.
            info += (LocalizationManager.instance.IsChinese() ? bo.DescribeCN : bo.Describe) + "\n";
        }
        // Only the first matching type is described, checked in the order Food, Medicine,
        // Equipment, Weapon, WeaponPart.
        if (target.GetComponent<Food>() != null)
        {
            info += target.GetComponent<Food>().GetFoodData();
        }
        else if (target.GetComponent<Medicine>() != null)
        {
            info += target.GetComponent<Medicine>().GetMedicineData();
        }
        else if (target.GetComponent<Equipment>() != null)
        {
            info += target.GetComponent<Equipment>().GetEquipmentData();
        }
        else if (target.GetComponent<Weapon>() != null)
        {
            // Weapon info takes the slot's partObjIDStr.
            info += target.GetComponent<Weapon>().GetWeaponData(item.partObjIDStr);
        }
        else if (target.GetComponent<WeaponPart>() != null)
        {
            info += target.GetComponent<WeaponPart>().GetWeaponPartData();
        }
        if (info != string.Empty)
        {
            // The panel appears only when there is text, placed 1.2 world units above the slot.
            itemInfoObj.transform.position = item.transform.position + new Vector3(0, 1.2f, 0);
            itemInfoTxt.text = info;
            itemInfoObj.SetActive(true);
        }
    }

    public void HideItemInfoPanel()
    {
        itemInfoObj.SetActive(false);
    }
    #endregion
}
