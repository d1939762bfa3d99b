/*
 * Drives a crafting panel made of category tabs, item buttons per category, a resource summary, a
 * batch count and a timed make action that fills a result slot. Start tags each item button with
 * its index and sets its icon from ProductionManual. OnMakeTypeClick sets manualIndex and
 * OnItemClick sets selectIndex; together with makeCount these feed getManual, whose skill-adjusted
 * recipe is used by getManualPrint, makeManual and the count limits. getManualPrint also decides
 * whether makeBtn is enabled. OnMakeClick runs IE_make, which raises Time.timeScale while it
 * counts down, then consumes materials and fills makeItemResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_WorkPanel : MonoBehaviour
{
    public Text needResourcesTxt;
    public Text makeUseTimeTxt;
    public GameObject noCloseResultPrompt;

    /// <summary>
    /// Index of the chosen recipe within the current category, read back from the clicked button's
    /// name suffix.
    /// </summary>
    int selectIndex;
    /// <summary>
    /// Category index as switched on in getManual: 0 food, 1 equipment, 2 weapons, 3 medicine, 4
    /// naturals, 5 tools. It also indexes makeTypePanels, makeUseTimes and makeSounds.
    /// </summary>
    int manualIndex;

    public Button makeBtn;

    [Space(10)]
    public Item makeItemResult;

    [Space(10)]
    public GameObject makeStateObj;
    public Image makeDownTimeImg;

    [Space(10)]
    public GameObject[] makeTypePanels;

    public Scrollbar makeScrollbar;

    [Space(10)]
    public float[] makeUseTimes;

    [Space(10)]
    public GameObject[] makeFoodItems;

    [Space(10)]
    public GameObject[] makeEquipmentItems;

    [Space(10)]
    public GameObject[] makeWeaponItems;

    [Space(10)]
    public GameObject[] makeMedicineItems;

    [Space(10)]
    public GameObject[] makeNaturalsItems;

    [Space(10)]
    public GameObject[] makeToolItems;

    [Space(10)]
    public InputField makeCountIF;
    public GameObject makeCountPromptObj;
    public Button reduceCountBtn;
    public Button addCountBtn;

    [Space(10)]
    public GameObject itemInfoObj;
    public Text itemInfoCNTxt;
    public Text itemInfoTxt;

    [Space(10)]
    [Header("Sound")]
    public AudioSource soundAudio;
    /// <summary>
    /// Indexed by manualIndex, so it needs one clip per category.
    /// </summary>
    public AudioClip[] makeSounds;

    /// <summary>
    /// Read once in Start. getManualPrint uses this cached value, while OnItemLongClick asks
    /// LocalizationManager each time.
    /// </summary>
    bool isChinese;

    /// <summary>
    /// Number of batches; each batch multiplies the needed resources, the produce count and the
    /// time. OnChangeCount keeps it between 1 and getMakeAddCount.
    /// </summary>
    int makeCount = 1;

    /// <summary>
    /// Kept so that OnStopMakeClick can stop the running make.
    /// </summary>
    Coroutine makeCoroutine;

    void Start()
    {
        isChinese = LocalizationManager.instance.IsChinese();

        makeItemResult.ResetGridItem(true);

        // Each item button array must be at least as long as its manual array. OnItemClick and
        // OnItemLongClick split on the "_i" suffix, so base names must contain no other
        // underscore.
        for (int i = 0; i < SingletonMonoBehaviour<ProductionManual>.Instance.manualFoods.Length; i++)
        {
            makeFoodItems[i].name += "_" + i;
            // GetComponentsInChildren lists the button's own Image first when it has one, so [1]
            // is the next Image in hierarchy order.
            makeFoodItems[i].GetComponentsInChildren<Image>()[1].sprite = SingletonMonoBehaviour<ProductionManual>.Instance.manualFoods[i].ProduceObject.GetComponent<SpriteRenderer>().sprite;
        }
        for (int i = 0; i < SingletonMonoBehaviour<ProductionManual>.Instance.manualEquipments.Length; i++)
        {
            makeEquipmentItems[i].name += "_" + i;
            makeEquipmentItems[i].GetComponentsInChildren<Image>()[1].sprite = SingletonMonoBehaviour<ProductionManual>.Instance.manualEquipments[i].ProduceObject.GetComponent<SpriteRenderer>().sprite;
        }
        for (int i = 0; i < SingletonMonoBehaviour<ProductionManual>.Instance.manualWeapons.Length; i++)
        {
            makeWeaponItems[i].name += "_" + i;
            makeWeaponItems[i].GetComponentsInChildren<Image>()[1].sprite = SingletonMonoBehaviour<ProductionManual>.Instance.manualWeapons[i].ProduceObject.GetComponent<SpriteRenderer>().sprite;
        }
        for (int i = 0; i < SingletonMonoBehaviour<ProductionManual>.Instance.manualMedicines.Length; i++)
        {
            makeMedicineItems[i].name += "_" + i;
            makeMedicineItems[i].GetComponentsInChildren<Image>()[1].sprite = SingletonMonoBehaviour<ProductionManual>.Instance.manualMedicines[i].ProduceObject.GetComponent<SpriteRenderer>().sprite;
        }
        for (int i = 0; i < SingletonMonoBehaviour<ProductionManual>.Instance.manualNaturals.Length; i++)
        {
            makeNaturalsItems[i].name += "_" + i;
            makeNaturalsItems[i].GetComponentsInChildren<Image>()[1].sprite = SingletonMonoBehaviour<ProductionManual>.Instance.manualNaturals[i].ProduceObject.GetComponent<SpriteRenderer>().sprite;
        }
        for (int i = 0; i < SingletonMonoBehaviour<ProductionManual>.Instance.manualTools.Length; i++)
        {
            makeToolItems[i].name += "_" + i;
            makeToolItems[i].GetComponentsInChildren<Image>()[1].sprite = SingletonMonoBehaviour<ProductionManual>.Instance.manualTools[i].ProduceObject.GetComponent<SpriteRenderer>().sprite;
        }
    }

    #region 显隐UI

    /// <summary>
    /// Opening clears the selection display and disables the make controls until an item is
    /// clicked.
    /// </summary>
    public void OnOpenWorkPanel()
    {
        gameObject.SetActive(true);
        UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
        restShow();
    }

    private void restShow()
    {
        needResourcesTxt.text = string.Empty;
        makeUseTimeTxt.text = string.Empty;

        makeCount = 1;
        makeCountIF.text = makeCount.ToString();
        makeScrollbar.value = 1;
        // makeBtn stays disabled until getManualPrint runs for a chosen item.
        makeBtn.interactable = false;
        reduceCountBtn.interactable = false;
        addCountBtn.interactable = false;
        makeCountIF.interactable = false;
        makeCountPromptObj.SetActive(false);
    }

    public void OnCloseWorkPanel()
    {
        if (makeItemResult.resourceObj == null)
        {
            gameObject.SetActive(false);
            UI_GameCanvas.controller.OnCloseBlackPanel();
            UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(true);
        }
        else
        {
            noCloseResultPrompt.SetActive(true);
            // Invoke finds the method by its string name, so renaming hideResultPrompt breaks this
            // call; the 1.5 s delay is counted in scaled time.
            Invoke("hideResultPrompt", 1.5f);
        }
    }

    private void hideResultPrompt()
    {
        noCloseResultPrompt.SetActive(false);
    }

    /// <summary>
    /// restShow clears the previous recipe text and count. An index outside makeTypePanels hides
    /// every panel and leaves manualIndex as it was.
    /// </summary>
    public void OnMakeTypeClick(int index)
    {
        restShow();
        for (int i = 0; i < makeTypePanels.Length; i++)
        {
            if (index == i)
            {
                makeTypePanels[i].SetActive(true);
                manualIndex = i;
            }
            else
                makeTypePanels[i].SetActive(false);
        }
    }

    #endregion

    #region 制作按钮


    /// <summary>
    /// Selecting an item resets makeCount to 1, so the minus button starts disabled; the plus
    /// button and the count field are enabled only for stackable products. The time text formats
    /// makeUseTimes[manualIndex] * makeCount game seconds.
    /// </summary>
    public void OnItemClick(GameObject obj)
    {
        //name_{0}是索引
        selectIndex = int.Parse(obj.name.Split('_')[1]);
        makeCount = 1;
        makeCountIF.text = makeCount.ToString();
        reduceCountBtn.interactable = false;
        //是否为可堆叠物品
        bool ic = isItemCanStack(manualIndex, selectIndex);
        addCountBtn.interactable = ic;
        makeCountIF.interactable = ic;
        makeCountPromptObj.SetActive(ic);

        needResourcesTxt.text = getManualPrint(getManual(manualIndex, selectIndex));
        makeUseTimeTxt.text = SingletonMonoBehaviour<TimeController>.Instance.ToFormatTime(makeUseTimes[manualIndex] * makeCount);
    }

    /// <summary>
    /// 获取制造物品说明
    /// </summary>
    /// <param name="mIndex"></param>
    /// <param name="sIndex"></param>
    private ProductionManual.Manual getManual(int mIndex, int sIndex)
    {
        // Food and medicine scale their output by a skill, while equipment, weapons and tools
        // scale their cost down. Naturals come back unchanged, and any other index gives null.
        switch (mIndex)
        {
            case 0:
                var food = SingletonMonoBehaviour<ProductionManual>.Instance.GetNewManual(SingletonMonoBehaviour<ProductionManual>.Instance.manualFoods[sIndex]);
                // Example: ProduceCount 2 with Cooking 1 gives 4 per batch. The change is made on
                // the object from GetNewManual, not on manualFoods.
                food.ProduceCount = food.ProduceCount * (1 + CareerController.Instance.people.peopleData.Cooking);
                return food;
            case 1:
                var equ = SingletonMonoBehaviour<ProductionManual>.Instance.GetNewManual(SingletonMonoBehaviour<ProductionManual>.Instance.manualEquipments[sIndex]);
                for (int i = 0; i < equ.NeedResources.Length; i++)
                {
                    // Each cost shrinks by a tenth per Make point, is rounded, and is clamped
                    // between 1 and the original count: NeedCount 10 with Make 3 becomes 7, and
                    // Make 10 or more still leaves 1.
                    equ.NeedResources[i].NeedCount = Mathf.Clamp(
                        Mathf.RoundToInt(equ.NeedResources[i].NeedCount * (1 - CareerController.Instance.people.peopleData.Make / 10f))
                        , 1, equ.NeedResources[i].NeedCount);
                }
                return equ;
            case 2:
                var wea = SingletonMonoBehaviour<ProductionManual>.Instance.GetNewManual(SingletonMonoBehaviour<ProductionManual>.Instance.manualWeapons[sIndex]);
                for (int i = 0; i < wea.NeedResources.Length; i++)
                {
                    wea.NeedResources[i].NeedCount = Mathf.Clamp(
                        Mathf.RoundToInt(wea.NeedResources[i].NeedCount * (1 - CareerController.Instance.people.peopleData.Make / 10f))
                        , 1, wea.NeedResources[i].NeedCount);
                }
                return wea;
            case 3:
                var med = SingletonMonoBehaviour<ProductionManual>.Instance.GetNewManual(SingletonMonoBehaviour<ProductionManual>.Instance.manualMedicines[sIndex]);
                // Treatment plays the part that Cooking plays for food: ProduceCount 1 with
                // Treatment 2 yields 3.
                med.ProduceCount = med.ProduceCount * (1 + CareerController.Instance.people.peopleData.Treatment);
                return med;
            case 4:
                // Returned straight from the array without GetNewManual, so no skill changes
                // apply.
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualNaturals[sIndex];
            case 5:
                var too = SingletonMonoBehaviour<ProductionManual>.Instance.GetNewManual(SingletonMonoBehaviour<ProductionManual>.Instance.manualTools[sIndex]);
                for (int i = 0; i < too.NeedResources.Length; i++)
                {
                    too.NeedResources[i].NeedCount = Mathf.Clamp(
                        Mathf.RoundToInt(too.NeedResources[i].NeedCount * (1 - CareerController.Instance.people.peopleData.Make / 10f))
                        , 1, too.NeedResources[i].NeedCount);
                }
                return too;
           

        }

        return null;
    }

    /// <summary>
    /// 制作
    /// </summary>
    public void OnMakeClick()
    {

        // Making starts only if the people object allows an operation; makeBtn's state is not
        // checked again here.
        if (!CareerController.Instance.people.IsCanOperation())
            return;

        Debug.Log("Make " + selectIndex);
        makeCoroutine = StartCoroutine(IE_make());
    }

    /// <summary>
    /// 制作操作
    /// </summary>
    System.Collections.IEnumerator IE_make()
    {
        makeStateObj.SetActive(true);
        soundAudio.clip = makeSounds[manualIndex];
        soundAudio.Play();

        // Game speed rises with the batch count: 1 batch runs at 10x, 5 at 50x, and 10 or more are
        // capped at 100x.
        Time.timeScale = Mathf.Clamp(10 * makeCount, 10, 100);

        float downTime = makeUseTimes[manualIndex] * makeCount;
        Debug.Log("Make use time:" + downTime);

        // WaitForSeconds uses scaled time, so each 0.5 s step takes 0.5 / timeScale real seconds.
        // Example: 30 s per batch and 2 batches give downTime 60, which is 120 steps at 20x, about
        // 3 real seconds, with the fill going from 59.5/60 down to 0.
        while (downTime > 0)
        {
            downTime -= 0.5f;
            makeDownTimeImg.fillAmount = downTime / (makeUseTimes[manualIndex] * makeCount);
            yield return new WaitForSeconds(0.5f);
        }

        // Normal speed comes back before the results are applied. The fatigue call then gets one
        // tenth of the total game time, e.g. 6 for 60 seconds.
        Time.timeScale = 1;
        makeStateObj.SetActive(false);
        soundAudio.Stop();

        //消耗悲惨值
        CareerController.Instance.people.ResetFatigue(makeUseTimes[manualIndex] * makeCount * 0.1f);

        // getManual is called again so that the current skill values set the amounts. The refresh
        // that follows checks the backpack and the result slot again to set makeBtn.
        makeManual(getManual(manualIndex, selectIndex));

        needResourcesTxt.text = getManualPrint(getManual(manualIndex, selectIndex));
    }

    /// <summary>
    /// 停止制作
    /// </summary>
    public void OnStopMakeClick()
    {
        // Stopping before the countdown ends consumes nothing, because IE_make takes materials
        // only after its loop.
        StopCoroutine(makeCoroutine);
        Time.timeScale = 1;
        soundAudio.Stop();
        makeStateObj.SetActive(false);
    }

    /// <summary>
    /// 将制作结果放入结果槽
    /// </summary>
    private void makeManual(ProductionManual.Manual manual)
    {
        //消耗背包中的消耗品
        //先消耗特殊物，再消耗普通制造物并生成制造物品
        if (manual.UseSpecialObject != null)
        {
            UI_GameCanvas.controller.BackpackPanel.ConsumeResourceByName(manual.UseSpecialObject.GetComponent<BaseObject>().ID, manual.SpecialConsume * makeCount);
        }


        //消耗基本制造物
        foreach (var item in manual.NeedResources)
        {
            // The return value is ignored, since getManualPrint already disables makeBtn when any
            // amount is short. This call leaves out the false argument that is passed there.
            UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(item.NeedObjs.GetComponent<BaseObject>().ID, item.NeedCount * makeCount);

            //判断消耗的物品是不是食物 如果是 会有特殊制造物
            Food informedFood = item.NeedObjs.GetComponent<Food>();

            // A food used as a material puts its ProduceObject into the backpack, makeCount of
            // them, however many of that food the recipe needed.
            if (informedFood != null && null != informedFood.foodData.ProduceObject)
            {
                UI_GameCanvas.controller.BackpackPanel.PutBackpackItem(
                   informedFood.foodData.ProduceObject.GetComponent<SpriteRenderer>().sprite,
                   makeCount,
                   informedFood.foodData.ProduceObject);
            }



        }

        //生成制造物品
        makeItemResult.ResetGridItem(
            true,
            manual.ProduceObject.GetComponent<SpriteRenderer>().sprite,
            (manual.ProduceCount * makeCount).ToString(),
            manual.ProduceObject);
    }

    /// <summary>
    /// 获取信息
    /// </summary>
    /// <returns></returns>
    private string getManualPrint(ProductionManual.Manual manual)
    {
        string text = string.Empty;

        if (isChinese)
            text = "需要：";
        else
            text = "Need: ";

        // makeBtn starts enabled and is turned off by any short resource or an occupied result
        // slot, so this text builder also decides whether making is allowed.
        makeBtn.interactable = true;
        //先对特殊物做判断
        if (manual.UseSpecialObject != null)
        {
            if (UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(manual.UseSpecialObject.GetComponent<BaseObject>().ID, manual.SpecialConsume * makeCount, false))
            {
                if (isChinese)
                    text += manual.UseSpecialObject.GetComponent<BaseObject>().NameCN + ",";
                else
                    text += manual.UseSpecialObject.GetComponent<BaseObject>().NameEN + ",";
            }
            else
            {
                // Missing items are drawn in the highlight colour through rich text.
                if (isChinese)
                    text += "<color=#E8C85C>" + manual.UseSpecialObject.GetComponent<BaseObject>().NameCN + "</color>,";
                else
                    text += "<color=#E8C85C>" + manual.UseSpecialObject.GetComponent<BaseObject>().NameEN + "</color>,";
                makeBtn.interactable = false;
            }
        }

        //在对普通的制造物进行判断
        foreach (var item in manual.NeedResources)
        {
            BaseObject itemBO = item.NeedObjs.GetComponent<BaseObject>();
            if (UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(itemBO.ID, item.NeedCount * makeCount, false))
            {
                if (isChinese)
                    text += itemBO.NameCN + "x" + item.NeedCount * makeCount + ",";
                else
                    text += itemBO.NameEN + " x " + item.NeedCount * makeCount + ",";
            }
            else
            {
                if (isChinese)
                    text += "<color=#E8C85C>" + itemBO.NameCN + "x" + item.NeedCount * makeCount + "</color>,";
                else
                    text += "<color=#E8C85C>" + itemBO.NameEN + " x " + item.NeedCount * makeCount + "</color>,";
                makeBtn.interactable = false;
            }
        }

        // Removes the comma left after the last entry. Example English result: "Need: Wood x
        // 4,Stone x 2" followed by "\nProduce:Axe x 1".
        text = text.TrimEnd(',');

        if (isChinese)
            text += "\n制作：";
        else
            text += "\nProduce:";

        if (isChinese)
            text += manual.ProduceObject.GetComponent<BaseObject>().NameCN + "x" + manual.ProduceCount * makeCount;
        else
            text += manual.ProduceObject.GetComponent<BaseObject>().NameEN + " x " + manual.ProduceCount * makeCount;

        //站在制作位置 结果槽里有制作产物时 不能制作 要拿走
        if (makeItemResult.resourceObj != null)
            makeBtn.interactable = false;

        return text;
    }

    #endregion

    #region Item信息显示

    /// <summary>
    /// A long press selects the item too and refreshes needResourcesTxt and makeBtn, but keeps the
    /// current makeCount. The info panel appears only when the description or the component data
    /// yields some text.
    /// </summary>
    public void OnItemLongClick(GameObject obj)
    {
        selectIndex = int.Parse(obj.name.Split('_')[1]);

        var mm = getManual(manualIndex, selectIndex);
        needResourcesTxt.text = getManualPrint(mm);

        GameObject produceObject = mm.ProduceObject;


        if (produceObject != null)
        {
            string informationText = string.Empty;
            BaseObject PO = produceObject.GetComponent<BaseObject>();
            // The English Describe field decides whether any description is shown, even when
            // DescribeCN is the one displayed.
            if (PO.Describe != string.Empty)
            {
                if (LocalizationManager.instance.IsChinese())
                    informationText += PO.DescribeCN + "\n";
                else
                    informationText += PO.Describe + "\n";
            }

            // Only the first matching component among Food, Medicine, Equipment and Weapon adds
            // its data.
            if (produceObject.GetComponent<Food>() != null)
            {
                informationText += produceObject.GetComponent<Food>().GetFoodData();
            }
            else if (produceObject.GetComponent<Medicine>() != null)
            {
                informationText += produceObject.GetComponent<Medicine>().GetMedicineData();
            }
            else if (produceObject.GetComponent<Equipment>() != null)
            {
                informationText += produceObject.GetComponent<Equipment>().GetEquipmentData();
            }
            else if (produceObject.GetComponent<Weapon>() != null)
            {
                informationText += produceObject.GetComponent<Weapon>().GetWeaponData();
            }

            if (informationText != string.Empty)
            {
                itemInfoObj.SetActive(true);
                itemInfoObj.transform.position = getShowInfoPanelPosition(obj, selectIndex);

                // Only the text for the current language is set; the other field keeps what it
                // had.
                if (LocalizationManager.instance.IsChinese())
                    itemInfoCNTxt.text = informationText;
                else
                    itemInfoTxt.text = informationText;
            }
        }
    }

    /// <summary>
    /// 隐藏信息面板
    /// </summary>
    public void HideItemInfoPanel()
    {
        itemInfoObj.SetActive(false);
    }

    private Vector3 getShowInfoPanelPosition(GameObject obj, int index)
    {
        // Treats the list as rows of six: indexes 0, 6 and 12 move the panel 0.5 to the right, 5,
        // 11 and 17 move it 0.5 to the left, and every panel sits 1.2 units above its button.
        Vector3 addV = obj.transform.position + new Vector3(0, 1.2f, 0);
        if (index % 6 == 0)
            addV += new Vector3(0.5f, 0, 0);
        if (index % 6 == 5)
            addV += new Vector3(-0.5f, 0, 0);

        return addV;
    }

    #endregion

    #region 改变制造次数

    /// <summary>
    /// A change of 0 only clamps the count again, as OnChangeCountTxt uses it; the text, the time
    /// and the button states then follow the new count.
    /// </summary>
    public void OnChangeCount(int change)
    {
        makeCount += change;
        // The upper bound is the stack limit divided by output per batch, skills included:
        // StackCount 20 and ProduceCount 4 allow 5 batches.
        makeCount = Mathf.Clamp(makeCount, 1, getMakeAddCount(manualIndex, selectIndex));

        makeCountIF.text = makeCount.ToString();

        needResourcesTxt.text = getManualPrint(getManual(manualIndex, selectIndex));
        makeUseTimeTxt.text = SingletonMonoBehaviour<TimeController>.Instance.ToFormatTime(makeUseTimes[manualIndex] * makeCount);

        // At 1 only plus may be active, at the maximum only minus, and in between both, with plus
        // still limited to stackable products.
        if (makeCount == 1)
        {
            reduceCountBtn.interactable = false;
            addCountBtn.interactable = isItemCanStack(manualIndex, selectIndex);
        }
        else if (makeCount == getMakeAddCount(manualIndex, selectIndex))
        {
            reduceCountBtn.interactable = true;
            addCountBtn.interactable = false;
        }
        else
        {
            reduceCountBtn.interactable = true;
            addCountBtn.interactable = isItemCanStack(manualIndex, selectIndex);
        }
    }

    /// <summary>
    /// Reads IsStack from the unadjusted array entry for the same category and index that getManual
    /// uses.
    /// </summary>
    bool isItemCanStack(int mIndex, int sIndex)
    {
        switch (mIndex)
        {
            case 0:
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualFoods[sIndex].ProduceObject.GetComponent<BaseObject>().IsStack;
            case 1:
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualEquipments[sIndex].ProduceObject.GetComponent<BaseObject>().IsStack;
            case 2:
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualWeapons[sIndex].ProduceObject.GetComponent<BaseObject>().IsStack;
            case 3:
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualMedicines[sIndex].ProduceObject.GetComponent<BaseObject>().IsStack;
            case 4:
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualNaturals[sIndex].ProduceObject.GetComponent<BaseObject>().IsStack;
            case 5:
                return SingletonMonoBehaviour<ProductionManual>.Instance.manualTools[sIndex].ProduceObject.GetComponent<BaseObject>().IsStack;

        }

        return false;
    }

    /// <summary>
    /// 获得 最多可制作多少个
    /// </summary>
    int getMakeAddCount(int mIndex, int sIndex)
    {
        switch (mIndex)
        {
            case 0:
                // Food and medicine divide by the skill-boosted ProduceCount, the other categories
                // by the raw one. Example: StackCount 20, ProduceCount 2 and Cooking 1 give 20 / 4
                // = 5 batches.
                return Mathf.FloorToInt(SingletonMonoBehaviour<ProductionManual>.Instance.manualFoods[sIndex].ProduceObject.GetComponent<BaseObject>().StackCount
                    / getManual(mIndex, sIndex).ProduceCount);
            case 1:
                return Mathf.FloorToInt(SingletonMonoBehaviour<ProductionManual>.Instance.manualEquipments[sIndex].ProduceObject.GetComponent<BaseObject>().StackCount
                   / SingletonMonoBehaviour<ProductionManual>.Instance.manualEquipments[sIndex].ProduceCount);
            case 2:
                return Mathf.FloorToInt(SingletonMonoBehaviour<ProductionManual>.Instance.manualWeapons[sIndex].ProduceObject.GetComponent<BaseObject>().StackCount
                    / SingletonMonoBehaviour<ProductionManual>.Instance.manualWeapons[sIndex].ProduceCount);
            case 3:
                return Mathf.FloorToInt(SingletonMonoBehaviour<ProductionManual>.Instance.manualMedicines[sIndex].ProduceObject.GetComponent<BaseObject>().StackCount
                    / getManual(mIndex, sIndex).ProduceCount);
            case 4:
                return Mathf.FloorToInt(SingletonMonoBehaviour<ProductionManual>.Instance.manualNaturals[sIndex].ProduceObject.GetComponent<BaseObject>().StackCount
                    / SingletonMonoBehaviour<ProductionManual>.Instance.manualNaturals[sIndex].ProduceCount);
            case 5:
                return Mathf.FloorToInt(SingletonMonoBehaviour<ProductionManual>.Instance.manualTools[sIndex].ProduceObject.GetComponent<BaseObject>().StackCount
                    / SingletonMonoBehaviour<ProductionManual>.Instance.manualTools[sIndex].ProduceCount);
        }

        return 0;
    }

    public void OnChangeCountTxt()
    {
        // Text that cannot be parsed leaves makeCount at 0, which OnChangeCount(0) clamps back to
        // 1; a value above the limit is cut to it, so 50 becomes 5 when the limit is 5.
        int.TryParse(makeCountIF.text, out makeCount);
        OnChangeCount(0);
    }

    #endregion
}
