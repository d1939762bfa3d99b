/*
 * Shows a grid of item slots holding what a map yields and moves items between that grid and the
 * backpack. The contents can be resources found while exploring, task, planting, supply or
 * purchase rewards, a market trade, or the stored contents of a warehouse or vehicle. Each Show
 * method except ShowRedundantResources first stores the map in exploreMap and calls
 * initFoundGridPanel, which resets the buttons and title and, for warehouse, vehicle and market
 * maps, enables or disables slots; the method then fills the items array. Stackable items are
 * split into slots of at most StackCount, and unstackable ones take one slot per unit. Closing
 * goes through closeToBeFoundPanel, which saves warehouse contents when asked and then clears
 * every slot and exploreMap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_ToBeFoundPanel : MonoBehaviour
{
    /// <summary>
    /// Title text, set per map type by setFoundName or directly by ShowRedundantResources.
    /// </summary>
    public Text foundFromNameTxt;
    public GameObject closeBtnObj;
    public GameObject putToWarhouseBtnObj;
    public GameObject extendHouseBtnObj;
    public GameObject exitVehicleBtnObj;
    public GameObject exchangeBtnObj;
    /// <summary>
    /// Shown only for CanUse and CanUseMove maps; resetFoundPanel hides it for every other panel.
    /// </summary>
    public GameObject oneKeySortingObj;

    //市场
    [Space(10)]
    [Header("市场")]
    public Text exchangeTxt;
    public Button exchangeBtn;

    //格子面板
    [Space(10)]
    [Header("格子面板")]
    public RectTransform itemsScrollPanelTF;
    public GridLayoutGroup itemGridLayout;
    public Scrollbar exploreScrollbar;
    /// <summary>
    /// Fixed slot array. Fill methods index it directly, so saved slot data and redundant item
    /// lists must not be longer than it. resetFoundPanel appends each slot's index to its name, and
    /// OnItemLongClick reads it back.
    /// </summary>
    public Item[] items;

    //Item Info Panel
    [Space(10)]
    [Header("Item Info Panel")]
    public GameObject itemInfoObj;
    public Text itemInfoTxt;
    public Text itemInfoCNTxt;

    [HideInInspector]
    public Map exploreMap;

    /// <summary>
    /// Total value of the market's offer when it opened; the grid must still be worth at least this
    /// much for an exchange to go through.
    /// </summary>
    private float initMarketValue;
    /// <summary>
    /// Read once when a market opens; the exchange-check coroutine picks its language branch from
    /// it at start.
    /// </summary>
    private bool isChinese;
    /// <summary>
    /// Handle of the running exchange check. It ends when the panel's GameObject is deactivated,
    /// since Unity stops coroutines on inactive objects.
    /// </summary>
    private Coroutine checkExchange;

    /// <summary>
    /// Picks the close behaviour from the map type: whether to save the grid, what to pass to the
    /// backpack close, and whether to block closing with the key prompt.
    /// </summary>
    public void OnCloseClick()
    {
        // No map bound: close without saving and pass true to the backpack close.
        if (exploreMap == null)
        {
            UI_GameCanvas.controller.OnCloseBlackPanel();
            UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(true);
            closeToBeFoundPanel(false);
        }
        else
        {
            switch (exploreMap.mapData.type)
            {
                // Found resources are not stored, so nothing is saved; the map's exploreResult is
                // forwarded to the backpack close instead of true.
                case Map.Type.Normal:
                case Map.Type.Hide:
                    UI_GameCanvas.controller.OnCloseBlackPanel();
                    UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(exploreMap.exploreResult);
                    closeToBeFoundPanel(false);
                    break;
                // Reward panels close without saving; anything left in the grid is cleared by
                // closeToBeFoundPanel.
                case Map.Type.Task:
                case Map.Type.Plant:
                case Map.Type.Supply:
                case Map.Type.IAP:
                    UI_GameCanvas.controller.OnCloseBlackPanel();
                    UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(true);
                    closeToBeFoundPanel(false);
                    break;
                // Warehouse: while the person is in a vehicle and IsHaveKey4Vehicle is false for
                // this map, the key prompt opens and the panel stays open. Otherwise the grid is
                // saved under the map's ID before it is cleared.
                case Map.Type.CanUse:
                    if (CareerController.Instance.people.IsInVehicle() && !CareerController.Instance.people.IsHaveKey4Vehicle(exploreMap))
                    {
                        UI_GameCanvas.controller.OnOpenPutKeyVehiclePrompt();
                    }
                    else
                    {
                        UI_GameCanvas.controller.OnCloseBlackPanel();
                        UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(true);
                        closeToBeFoundPanel(true);
                    }
                    break;
                case Map.Type.CanUseMove:
                    // Vehicle storage is saved and closed only when IsHaveKey4Vehicle holds for
                    // this map; otherwise the key prompt opens and the panel stays open.
                    if (CareerController.Instance.people.IsHaveKey4Vehicle(exploreMap))
                    {
                        UI_GameCanvas.controller.OnCloseBlackPanel();
                        UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(true);
                        closeToBeFoundPanel(true);
                    }
                    else
                    {
                        UI_GameCanvas.controller.OnOpenPutKeyVehiclePrompt();
                    }
                    break;
                // Nothing happens for a market here. initFoundGridPanel hides the close button,
                // and a market closes through OnExchangeClick.
                case Map.Type.Market:
                    break;
            }
        }
    }

    /// <summary>
    /// Fills slots from triggerFindresources in list order, skipping entries with a count of zero
    /// or less. Once every slot is used, the remaining units are not shown.
    /// </summary>
    public void ShowExploreResources(Map map)
    {
        exploreMap = map;
        initFoundGridPanel();

        int exploreGridIndex = 0;
        List<Map.ResourcesToBeFound> list = exploreMap.triggerFindresources;
        for (int l = 0; l < list.Count; l++)
        {
            if (list[l].count > 0)
            {
                Map.ResourcesToBeFound res = list[l];
                BaseObject baseObject = res.resourceObj.GetComponent<BaseObject>();
                if (baseObject.IsStack)//可堆物
                {
                    // Slots needed, rounding up. For count 25 and StackCount 10: 25 / 10 = 2, plus
                    // 1 because 25 % 10 = 5, giving 3 slots (10, 10, 5). For count 20 the
                    // remainder is 0, giving 2 slots. Fractional values are rounded up first by
                    // CeilToInt.
                    int gridItems = Mathf.CeilToInt(res.count) / Mathf.CeilToInt(baseObject.StackCount) + (Mathf.CeilToInt(res.count) % Mathf.CeilToInt(baseObject.StackCount) == 0 ? 0 : 1);
                    for (int i = 0; i < gridItems; i++)
                    {
                        if (exploreGridIndex < items.Length)
                        {
                            if (i == gridItems - 1)
                            {
                                // Only the last slot holds the remainder. A remainder of 0 means
                                // the count divides evenly, so the last slot is a full stack
                                // rather than an empty one.
                                float endCount = res.count % baseObject.StackCount;
                                if (endCount == 0)
                                {
                                    endCount = baseObject.StackCount;
                                }
                                items[exploreGridIndex].ResetGridItem(true, res.resourceObj.GetComponent<SpriteRenderer>().sprite,
                                                  endCount.ToString(), res.resourceObj, 1, string.Empty);
                            }
                            else
                            {
                                items[exploreGridIndex].ResetGridItem(true, res.resourceObj.GetComponent<SpriteRenderer>().sprite,
                                    baseObject.StackCount.ToString(), res.resourceObj, 1, string.Empty);
                            }

                            exploreGridIndex++;
                        }
                    }
                }
                else
                {
                    // Unstackable resources take one slot per unit, each with its own random value
                    // passed in the fifth argument.
                    for (int i = 0; i < res.count; i++)
                    {
                        if (exploreGridIndex < items.Length)
                        {
                            items[exploreGridIndex].ResetGridItem(true, res.resourceObj.GetComponent<SpriteRenderer>().sprite,
                                "1", res.resourceObj, Random.Range(0.4f, Random.Range(0.8f, 1)), string.Empty);
                            exploreGridIndex++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds a warehouse or vehicle grid from saved data. initFoundGridPanel enables slots up to
    /// the map's grid count first, then each saved string is loaded into the slot with the same
    /// index.
    /// </summary>
    public void ShowDepositResources(Map map)
    {
        exploreMap = map;
        initFoundGridPanel();

        UI_GameCanvas.controller.OnOpenBlackPanel();

        // One string per saved slot, keyed by the map's ID, matching what closeToBeFoundPanel
        // saves through SaveWarehouseData.
        string[] strs = DataManager.Instance.GetWarehouseItemData(exploreMap.mapData.MapID);
        for (int i = 0; i < strs.Length; i++)
        {
            items[i].ResetGridItem(strs[i]);
        }
    }

    /// <summary>
    /// Places a reward into the grid. Slots are visited in index order, so an empty slot before a
    /// matching partial stack is filled first. For stackables, with StackCount 10, a slot holding 7
    /// of the same ID, and count 15: that slot goes to 10 and count becomes 12; the next empty slot
    /// gets 10 and count becomes 2; the next empty slot gets 2 and the method returns. Whatever
    /// does not fit once the slots run out is not placed.
    /// </summary>
    private void putAwardResources(GameObject obj, float count)
    {
        if (obj.GetComponent<BaseObject>().IsStack)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // Matches only a slot of the same ID that is not yet full, so full stacks are
                // passed over.
                if (items[i].resourceObj != null && items[i].resourceObj.GetComponent<BaseObject>().ID == obj.GetComponent<BaseObject>().ID
                    && float.Parse(items[i].countTxt.text) < items[i].resourceObj.GetComponent<BaseObject>().StackCount) //找到一样的物品
                {
                    float maxCount = items[i].resourceObj.GetComponent<BaseObject>().StackCount;
                    float itemCount = float.Parse(items[i].countTxt.text);
                    if (itemCount + count <= maxCount)
                    {
                        items[i].ResetGridItem(items[i], itemCount + count);
                        return;
                    }
                    else
                    {
                        items[i].ResetGridItem(items[i], maxCount);
                        count -= (maxCount - itemCount);
                    }
                }
                else if (items[i].resourceObj == null) //没找到，把剩余物体放在空位上
                {
                    // An empty slot takes the whole rest if it fits in one stack; otherwise it
                    // takes a full stack and the loop carries the remainder on.
                    if (count <= obj.GetComponent<BaseObject>().StackCount)
                    {
                        Debug.Log(i);
                        items[i].ResetGridItem(true, obj.GetComponent<SpriteRenderer>().sprite, count.ToString(),
                        obj, 1, string.Empty);
                        Debug.Log(obj.name);
                        return;
                    }
                    else
                    {
                        items[i].ResetGridItem(true, obj.GetComponent<SpriteRenderer>().sprite,
                            obj.GetComponent<BaseObject>().StackCount.ToString(), obj, 1, string.Empty);
                        count -= obj.GetComponent<BaseObject>().StackCount;
                    }
                }
            }
        }
        else
        {
            // Unstackables: for each unit, the first empty slot gets a count of 1. A unit that
            // finds no empty slot is not placed.
            int gridCount = 0;
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < items.Length; j++)
                {
                    if (items[j].resourceObj == null)
                    {
                        items[j].ResetGridItem(true, obj.GetComponent<SpriteRenderer>().sprite, "1", obj, 1, string.Empty);
                        gridCount++;
                        break;
                    }
                }
            }

            if (gridCount == count)
            {
                return;
            }
        }
    }

    /// <summary>
    /// All rewards go into one grid in order, so two rewards with the same stackable ID merge into
    /// shared stacks.
    /// </summary>
    public void ShowTaskAwardResources(Map map, Task task)
    {
        exploreMap = map;
        initFoundGridPanel();

        for (int i = 0; i < task.taskData.Rewards.Length; i++)
        {
            putAwardResources(task.taskData.Rewards[i].RewardObj, task.taskData.Rewards[i].RewardCount);
        }
    }

    /// <summary>
    /// A plate harvest is a single object and count, placed like any other reward.
    /// </summary>
    public void ShowPlateAwardResources(Map map, PlateController.Plate plate)
    {
        exploreMap = map;
        initFoundGridPanel();

        putAwardResources(plate.Harvest.HarvestObj, plate.Harvest.HarvestCount);
    }

    /// <summary>
    /// Each supply award is placed in turn through putAwardResources.
    /// </summary>
    public void ShowSupplyAwardResources(Map map, UI_SupplyPanel.Supply supply)
    {
        exploreMap = map;
        initFoundGridPanel();

        for (int i = 0; i < supply.supplyAward.Length; i++)
        {
            putAwardResources(supply.supplyAward[i].supplyObj, supply.supplyAward[i].supplyCount);
        }
    }

    /// <summary>
    /// Each purchased product is placed in turn through putAwardResources.
    /// </summary>
    public void ShowIAPProductResources(Map map, UI_IAPPanel.ProductResource[] products)
    {
        exploreMap = map;
        initFoundGridPanel();

        for (int i = 0; i < products.Length; i++)
        {
            putAwardResources(products[i].ProductObj, products[i].ProductCount);
        }
    }

    /// <summary>
    /// Moves the given items into the slots with the same index, using resetFoundPanel rather than
    /// initFoundGridPanel, so exploreMap and slot enablement stay as they were.
    /// </summary>
    public void ShowRedundantResources(List<Item> redundantItems)
    {
        resetFoundPanel();
        if (LocalizationManager.instance.IsChinese())
        {
            foundFromNameTxt.text = "多余的物品";
        }
        else
        {
            foundFromNameTxt.text = "Superfluous items";
        }

        for (int i = 0; i < redundantItems.Count; i++)
        {
            items[i].ResetGridItem(redundantItems[i]);
            // The source slot is cleared after copying, so each item is moved rather than
            // duplicated.
            redundantItems[i].ResetGridItem(false);
        }
    }

    /// <summary>
    /// Builds a random market offer, records its total value as the exchange baseline, and starts
    /// polling whether the grid still meets it.
    /// </summary>
    public void ShowMarketResources(Map map)
    {
        exploreMap = map;
        initFoundGridPanel();

        isChinese = LocalizationManager.instance.IsChinese();

        for (int i = 0; i < map.mapData.ResourcesToBeFounds.Length; i++)
        {
            // Each entry appears independently with its own probability; for example, a
            // probability of 0.25 shows it on about a quarter of visits.
            if (UnityEngine.Random.Range(0f, 1f) <= map.mapData.ResourcesToBeFounds[i].probability)
            {
                Map.ResourcesToBeFound res = map.mapData.ResourcesToBeFounds[i];
                // An entry takes the first empty slot as a single slot holding its full count,
                // without stack splitting. If no slot is empty, the entry is skipped.
                int checkIndex = getTheNullGridItemIndex(items.Length);
                if (checkIndex != -1)
                {
                    // The market item's value passed in the fifth argument is drawn from 0.3 to 1,
                    // which scales its worth in getAllItemsValue.
                    float condition = UnityEngine.Random.Range(0.3f, 1);
                    items[checkIndex].ResetGridItem(true, res.resourceObj.GetComponent<SpriteRenderer>().sprite,
                        res.count.ToString(), res.resourceObj, condition, string.Empty);
                }
            }
        }

        // Must run after all slots are filled; the baseline is the offer's value before the player
        // changes anything.
        initMarketValue = getAllItemsValue();

        checkExchange = StartCoroutine(IE_checkExchangeResult());
    }

    /// <summary>
    /// Checks the value again instead of relying on the button state. On success the map starts
    /// cooling and the panel closes without saving.
    /// </summary>
    public void OnExchangeClick()
    {
        if (getAllItemsValue() >= initMarketValue)
        {
            exploreMap.StartCoolingMap();
            UI_GameCanvas.controller.OnCloseBlackPanel();
            UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(true);
            closeToBeFoundPanel(false);
        }
        else
        {
            Debug.Log("交易不成立");
        }
    }

    /// <summary>
    /// Sums Value × count × completeImg.fillAmount over occupied slots. For example, a Value of 10,
    /// a count of 3 and a fill of 0.5 add 15. The count is parsed from the slot's text, so that
    /// text must be numeric.
    /// </summary>
    private float getAllItemsValue()
    {
        float allValue = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].resourceObj != null)
            {
                allValue += items[i].resourceObj.GetComponent<BaseObject>().Value * float.Parse(items[i].countTxt.text) * items[i].completeImg.fillAmount;
            }
        }
        Debug.Log("Market Value:" + allValue);

        return allValue;
    }

    /// <summary>
    /// Runs every 0.3 seconds until the panel is deactivated. With a baseline of 100: 130 or more
    /// shows the generous message, 100 to 129 allows the exchange, and below 100 disables the
    /// button.
    /// </summary>
    private IEnumerator IE_checkExchangeResult()
    {
        if (isChinese)
        {
            while (true)
            {
                yield return new WaitForSeconds(0.3f);
                float allValue = getAllItemsValue();
                if (allValue >= initMarketValue * 1.3f)
                {
                    exchangeTxt.text = "你很慷慨";
                    exchangeBtn.interactable = true;
                }
                else if (allValue >= initMarketValue)
                {
                    exchangeTxt.text = "可以交换";
                    exchangeBtn.interactable = true;
                }
                else
                {
                    exchangeBtn.interactable = false;
                    exchangeTxt.text = "不可以交换";
                }
            }
        }
        else
        {
            while (true)
            {
                yield return new WaitForSeconds(0.3f);
                float allValue = getAllItemsValue();
                if (allValue >= initMarketValue * 1.3f)
                {
                    exchangeBtn.interactable = true;
                    exchangeTxt.text = "You're generous!";
                }
                else if (allValue >= initMarketValue)
                {
                    exchangeBtn.interactable = true;
                    exchangeTxt.text = "Can exchange";
                }
                else
                {
                    exchangeBtn.interactable = false;
                    exchangeTxt.text = "Can not exchange";
                }
            }
        }
    }

    /// <summary>
    /// Turns slots start to end−1 into empty usable slots, using the same ResetGridItem(true) call
    /// that initFoundGridPanel uses for slots within the grid count.
    /// </summary>
    public void ExtendGrid(int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            items[i].ResetGridItem(true);
        }
    }

    /// <summary>
    /// Moves every occupied slot into the backpack. PutBackpackItem returns the count that did not
    /// fit, which stays in the slot; a return of 0 or less empties the slot. Backpack usage is
    /// recalculated once at the end.
    /// </summary>
    public void OnCollectAll2Backpack()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].resourceObj != null)
            {
                float back = UI_GameCanvas.controller.BackpackPanel.PutBackpackItem(items[i].showImg.sprite,
                    float.Parse(items[i].countTxt.text),
                    items[i].resourceObj,
                    items[i].completeImg.fillAmount, items[i].partObjIDStr);
                if (back > 0)
                {
                    items[i].ResetGridItem(items[i], back);
                }
                else
                {
                    items[i].ResetGridItem(true);
                }
            }
        }
        UI_GameCanvas.controller.BackpackPanel.ResetBackpackUseData();
    }

    /// <summary>
    /// The reverse of OnCollectAll2Backpack: each unlocked, occupied backpack slot goes through
    /// PutWarehouseItem, and any leftover count stays in the backpack.
    /// </summary>
    public void OnPutDownAll2Warehouse()
    {
        Item[] backItems = UI_GameCanvas.controller.BackpackPanel.items;
        for (int i = 0; i < backItems.Length; i++)
        {
            if (backItems[i].resourceObj != null && !backItems[i].IsLock())
            {
                float back = PutWarehouseItem(backItems[i].showImg.sprite,
                    float.Parse(backItems[i].countTxt.text),
                    backItems[i].resourceObj,
                    backItems[i].completeImg.fillAmount, backItems[i].partObjIDStr);
                if (back > 0)
                {
                    backItems[i].ResetGridItem(backItems[i], back);
                }
                else
                {
                    backItems[i].ResetGridItem(true);
                }
            }
        }
        UI_GameCanvas.controller.BackpackPanel.ResetBackpackUseData();
    }

    /// <summary>
    /// Returns the count that could not be placed (0 when everything fit). Stackables first top up
    /// every slot with the same ID, across the whole array. The rest goes as one slot into the
    /// first empty slot within the map's capacity. For example, with StackCount 10, a slot holding
    /// 6 and count 7: that slot goes to 10 and 3 goes into an empty slot, or 3 is returned if none
    /// is free.
    /// </summary>
    public float PutWarehouseItem(Sprite sp, float count, GameObject obj, float complete, string parts)
    {
        if (obj.GetComponent<BaseObject>().IsStack)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].resourceObj && items[i].resourceObj.GetComponent<BaseObject>().ID == obj.GetComponent<BaseObject>().ID)
                {
                    float itemCount = float.Parse(items[i].countTxt.text);
                    float maxCount = items[i].resourceObj.GetComponent<BaseObject>().StackCount;
                    if (itemCount + count <= maxCount)
                    {
                        items[i].ResetGridItem(items[i], itemCount + count);
                        return 0;
                    }
                    items[i].ResetGridItem(items[i], maxCount);
                    count -= (maxCount - itemCount);
                }
            }
        }

        // Capacity comes from ExtendHouse for a warehouse or Vehicle for a vehicle. A map with
        // neither has capacity 0, so nothing is placed in empty slots and the full remainder is
        // returned.
        int gridCount = 0;
        if (exploreMap.GetComponent<ExtendHouse>() != null)
        {
            gridCount = exploreMap.GetComponent<ExtendHouse>().GetGridCount(exploreMap.mapData.MapID);
        }
        else if (exploreMap.GetComponent<Vehicle>() != null)
        {
            gridCount = exploreMap.GetComponent<Vehicle>().vehicleData.GridCount;
        }

        int checkIndex = getTheNullGridItemIndex(gridCount);
        if (checkIndex != -1)
        {
            items[checkIndex].ResetGridItem(true, sp, count.ToString(), obj, complete, parts);
            return 0;
        }
        return count;
    }

    /// <summary>
    /// First empty slot among the first checkCount slots, or -1. checkCount must not exceed
    /// items.Length.
    /// </summary>
    private int getTheNullGridItemIndex(int checkCount)
    {
        for (int i = 0; i < checkCount; i++)
        {
            if (items[i].resourceObj == null)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Resets the panel, sets the title, then configures it by map type. Types not listed keep
    /// their slots as they are, and their Show method fills them directly.
    /// </summary>
    private void initFoundGridPanel()
    {
        resetFoundPanel();
        setFoundName();

        switch (exploreMap.mapData.type)
        {
            case Map.Type.CanUse:
                extendHouseBtnObj.SetActive(true);
                putToWarhouseBtnObj.SetActive(true);
                oneKeySortingObj.SetActive(true);

                // A CanUse map must carry an ExtendHouse component. Slots below its grid count are
                // enabled, and the rest are disabled.
                int canUseGridCount = exploreMap.GetComponent<ExtendHouse>().GetGridCount(exploreMap.mapData.MapID);
                for (int i = 0; i < items.Length; i++)
                {
                    if (i < canUseGridCount)
                    {
                        items[i].ResetGridItem(true);
                    }
                    else
                    {
                        items[i].ResetGridItem(false);
                    }
                }

                break;
            case Map.Type.CanUseMove:
                putToWarhouseBtnObj.SetActive(true);
                oneKeySortingObj.SetActive(true);
                // The exit button appears only when the person's current vehicle map has the same
                // ID as the map shown.
                if (CareerController.Instance.people.GetPeopleVehicleMap() 
                    && exploreMap.mapData.MapID == CareerController.Instance.people.GetPeopleVehicleMap().mapData.MapID)
                {
                    exitVehicleBtnObj.SetActive(true);
                }

                // A CanUseMove map must carry a Vehicle component, whose GridCount limits the
                // usable slots.
                int canUseMoveGridCount = exploreMap.GetComponent<Vehicle>().vehicleData.GridCount;
                for (int i = 0; i < items.Length; i++)
                {
                    if (i < canUseMoveGridCount)
                    {
                        items[i].ResetGridItem(true);
                    }
                    else
                    {
                        items[i].ResetGridItem(false);
                    }
                }
                break;
            case Map.Type.Market:
                exchangeBtnObj.SetActive(true);
                closeBtnObj.SetActive(false);
                // A market shows three rows instead of the default four. With cellSize.y 100 and
                // spacing.y 10 that is 320 rather than 430. The close button is hidden, so the
                // exchange is the way out.
                itemsScrollPanelTF.sizeDelta = new Vector2(itemsScrollPanelTF.sizeDelta.x, itemGridLayout.cellSize.y * 3 + itemGridLayout.spacing.y * 2);

                for (int i = 0; i < items.Length; i++)
                {
                    items[i].ResetGridItem(true);
                }
                break;
        }
    }

    /// <summary>
    /// Shows the panel and restores the default layout (four visible rows, close button on, every
    /// other button off) before any type-specific setup.
    /// </summary>
    private void resetFoundPanel()
    {
        gameObject.SetActive(true);
        exploreScrollbar.value = 1;
        itemsScrollPanelTF.sizeDelta = new Vector2(itemsScrollPanelTF.sizeDelta.x, itemGridLayout.cellSize.y * 4 + itemGridLayout.spacing.y * 3);
        closeBtnObj.SetActive(true);
        exchangeBtnObj.SetActive(false);
        exitVehicleBtnObj.SetActive(false);
        extendHouseBtnObj.SetActive(false);
        putToWarhouseBtnObj.SetActive(false);
        oneKeySortingObj.SetActive(false);

        for (int i = 0; i < items.Length; i++)
        {
            // Appends the slot's index to its name; OnItemLongClick reads the second
            // underscore-separated part of the name as the slot index.
            items[i].name = items[i].name + "_" + i;
        }
    }

    /// <summary>
    /// Title per map type and language. A vehicle uses its own map name, and types not listed keep
    /// the previous text.
    /// </summary>
    private void setFoundName()
    {
        if (LocalizationManager.instance.IsChinese())
        {
            switch (exploreMap.mapData.type)
            {
                case Map.Type.Task:
                    foundFromNameTxt.text = "任务奖励";
                    break;
                case Map.Type.Plant:
                    foundFromNameTxt.text = "种植收获";
                    break;
                case Map.Type.CanUse:
                    foundFromNameTxt.text = "仓库";
                    break;
                case Map.Type.CanUseMove:
                    foundFromNameTxt.text = exploreMap.mapData.NameCN;
                    break;
                case Map.Type.Market:
                    foundFromNameTxt.text = "商人";
                    break;
                case Map.Type.Normal:
                case Map.Type.Hide:
                    foundFromNameTxt.text = "探索资源";
                    break;
                case Map.Type.Supply:
                    foundFromNameTxt.text = "广告补给";
                    break;
                case Map.Type.IAP:
                    foundFromNameTxt.text = "内购补给";
                    break;
            }
        }
        else
        {
            switch (exploreMap.mapData.type)
            {
                case Map.Type.Task:
                    foundFromNameTxt.text = "Task Award";
                    break;
                case Map.Type.Plant:
                    foundFromNameTxt.text = "Planting Harvest";
                    break;
                case Map.Type.CanUse:
                    foundFromNameTxt.text = "Warehouse";
                    break;
                case Map.Type.CanUseMove:
                    foundFromNameTxt.text = exploreMap.mapData.Name;
                    break;
                case Map.Type.Market:
                    foundFromNameTxt.text = "Businessman";
                    break;
                case Map.Type.Normal:
                case Map.Type.Hide:
                    foundFromNameTxt.text = "Exploring Resources";
                    break;
                case Map.Type.Supply:
                    foundFromNameTxt.text = "Ads Supply";
                    break;
                case Map.Type.IAP:
                    foundFromNameTxt.text = "Purchase Supply";
                    break;
            }
        }
    }

    /// <summary>
    /// Deactivating stops the exchange coroutine. Saving must happen before the slots are cleared,
    /// or empty slots would be stored. exploreMap is nulled last because the save needs its ID.
    /// </summary>
    private void closeToBeFoundPanel(bool isSave)
    {
        gameObject.SetActive(false);

        if (isSave)
        {
            DataManager.Instance.SaveWarehouseData(exploreMap.mapData.MapID, items);
        }

        for (int i = 0; i < items.Length; i++)
        {
            items[i].ResetGridItem(false);
        }

        exploreMap = null;
    }

    /// <summary>
    /// Exits the vehicle only when both key and operation checks pass; OnCloseClick then runs with
    /// exploreMap still set to the vehicle map.
    /// </summary>
    public void OnExitVehicleClick()
    {
        if (CareerController.Instance.people.IsHaveKey4Vehicle(null))
        {
            if (CareerController.Instance.people.IsCanOperation())
            {
                CareerController.Instance.people.ExitVehicle();
                OnCloseClick();
                UI_GameCanvas.controller.ResetVehicleState(false);
            }
        }
        else
        {
            UI_GameCanvas.controller.OnOpenPutKeyVehiclePrompt();
        }
    }

    /// <summary>
    /// Snapshot of one slot's contents, so the slot can be emptied before its item is placed again
    /// during sorting.
    /// </summary>
    public class TempItemData
    {
        public GameObject resourceObj;
        public Sprite showSprite;
        public string count;
        public float complete;
        public string parts;
    }

    /// <summary>
    /// Carried weight of the vehicle grid. It returns -1 unless a CanUseMove map is bound and has
    /// the same ID as the person's current vehicle map.
    /// </summary>
    public float GetAllItemsUseWeight()
    {
        if (exploreMap == null)
        {
            return -1;
        }

        if (exploreMap != null)
        {
            if (exploreMap.mapData.type != Map.Type.CanUseMove)
            {
                return -1;
            }
        }

        if (exploreMap != null)
        {
            if (exploreMap.mapData.MapID != CareerController.Instance.people.GetPeopleVehicleMap().mapData.MapID)
            {
                return -1;
            }
        }

        float useWeight = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].resourceObj)
            {
                // Weight × count per slot; for example, 3 units of weight 2 add 6.
                useWeight += items[i].resourceObj.GetComponent<BaseObject>().Weight * float.Parse(items[i].countTxt.text);
            }
        }
        return useWeight;
    }

    /// <summary>
    /// Builds the info text for the pressed slot: the description, then data from the first of
    /// Food, Medicine, Equipment or Weapon found on the object. Nothing is shown if the text stays
    /// empty.
    /// </summary>
    public void OnItemLongClick(GameObject obj)
    {
        GameObject target = obj.GetComponent<Item>().resourceObj;
        if (target != null)
        {
            string info = string.Empty;
            BaseObject bo = target.GetComponent<BaseObject>();
            // Checks the English description for emptiness but writes the Chinese one when the
            // language is Chinese.
            if (bo.Describe != string.Empty)
            {
                if (LocalizationManager.instance.IsChinese())
                {
                    info += bo.DescribeCN + "\n";
                }
                else
                {
                    info += bo.Describe + "\n";
                }
            }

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
                // Weapon data also depends on the slot's part ID string, so two copies of one
                // weapon can show different details.
                info += target.GetComponent<Weapon>().GetWeaponData(obj.GetComponent<Item>().partObjIDStr);
            }

            if (info != string.Empty)
            {
                // The slot index comes from the suffix that resetFoundPanel appended to the slot's
                // name.
                itemInfoObj.transform.position = getShowInfoPanelPosition(int.Parse(obj.name.Split('_')[1]));
                if (LocalizationManager.instance.IsChinese())
                {
                    itemInfoCNTxt.text = info;
                }
                else
                {
                    itemInfoTxt.text = info;
                }
                itemInfoObj.SetActive(true);
            }
        }
    }

    public void HideItemInfoPanel()
    {
        itemInfoObj.SetActive(false);
    }

    /// <summary>
    /// Places the info panel 1.2 world units above the slot.
    /// </summary>
    private Vector3 getShowInfoPanelPosition(int index)
    {
        return items[index].transform.position + new Vector3(0, 1.2f, 0);
    }

    /// <summary>
    /// Sorts the grid. The first pass copies each unlocked, occupied slot into a list per Sort.Type
    /// and empties the slot. The second pass puts the items back through PutWarehouseItem, so items
    /// of one type sit together and partial stacks of one ID merge.
    /// </summary>
    public void OnOneKeySortingClick()
    {
        Dictionary<Sort.Type, List<TempItemData>> sortList = new Dictionary<Sort.Type, List<TempItemData>>();

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].resourceObj != null && !items[i].IsLock())
            {
                TempItemData temp = new TempItemData();
                temp.resourceObj = items[i].resourceObj;
                temp.showSprite = items[i].showImg.sprite;
                temp.count = items[i].countTxt.text;
                temp.complete = items[i].completeImg.fillAmount;
                temp.parts = items[i].partObjIDStr;

                // Every item sorted here must carry a Sort component.
                Sort.Type type = items[i].resourceObj.GetComponent<Sort>().type;

                if (sortList.ContainsKey(type))
                {
                    sortList[type].Add(temp);
                }
                else
                {
                    List<TempItemData> key = new List<TempItemData>();
                    sortList.Add(type, key);
                    key.Add(temp);
                }
                // Emptied in the first pass so that PutWarehouseItem finds these slots free when
                // re-placing.
                items[i].ResetGridItem(true);
            }
        }

        int putCount = 0;
        foreach (List<TempItemData> item in sortList.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                PutWarehouseItem(item[i].showSprite, float.Parse(item[i].count), item[i].resourceObj, item[i].complete, item[i].parts);
                putCount++;
            }
        }
    }
}
