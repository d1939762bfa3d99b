/*
 * Holds references to the panels and exposes itself through the static controller, which other
 * scripts use to reach them. It also toggles three overlay masks, shows timed prompts, and handles
 * the world map stop, vehicle, dog house and centering controls. Timed prompts share one object
 * and a counter: each show schedules a hide 2 seconds later, and the object hides only when the
 * counter returns to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

/// <summary>
/// 游戏画布：保存各个面板，管理遮罩、提示、移动停止按钮和世界地图的位置。
/// </summary>
public class UI_GameCanvas : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null if read before that.
    /// </summary>
    public static UI_GameCanvas controller;

    [Header("Panel")]
    public UI_SupplyPanel SupplyPanel;
    public UI_ExplorePanel ExporePanel;
    public UI_EquipmentPanel EquipmentPanel;
    public UI_BackpackPanel BackpackPanel;
    public UI_MapExplainPanel MapExplainPanel;
    public UI_OverPanel OverPanel;
    public UI_ToBeFoundPanel ToBeFoundPanel;
    public UI_TeachingPanel TeachingPanel;
    public UI_TopPanel TopPanel;
    public UI_ClickContinue ClickPanel;
    public UI_TaskPanel TaskPanel;
    public UI_PlatePanel PlatePanel;
    public UI_IAPPanel IAPPanel;
    public UI_GivePanel GivePanel;
    public UI_SettingPanel SettingPanel;
    public UI_DogPanel DogPanel;

    [Space(10)]
    [Header("Sound")]
    public AudioClip runSound;
    public AudioClip vechileSound;

    [Space(10)]
    [Header("Black Panel")]
    public GameObject blackPanel;
    public GameObject blackCtrlPanel;
    public GameObject blackGameCtrlPanel;

    [Space(10)]
    [Header("Prompt")]
    public GameObject promptObj;
    public Text promptTxt;
    public GameObject playerStatePromptObj;
    public Text playerStatePromptTxt;

    [Space(10)]
    [Header("World Map")]
    public Transform mapMoveTF;
    public Button stopMoveBtn;
    public GameObject vehicleStateObj;
    public Button dogHouseBtn;

    void Awake()
    {
        controller = this;
        // The lambdas look up people at click time, not at Awake.
        stopMoveBtn.onClick.AddListener(() => { CareerController.Instance.people.StopMoveToMap(); });
        dogHouseBtn.onClick.AddListener(() => { DogPanel.OnDogHouseClick(); });
        vehicleStateObj.GetComponent<Button>().onClick.AddListener(OnVehicleStateClick);
    }

    void Start()
    {
        //读取屏幕亮度
        SettingPanel.ResetGameColor();
    }

    #region 遮罩
    public void OnOpenBlackPanel()
    {
        blackPanel.SetActive(true);
    }

    public void OnCloseBlackPanel()
    {
        blackPanel.SetActive(false);
    }

    public void OnOpenBlackCtrlPanel()
    {
        blackCtrlPanel.SetActive(true);
    }

    public void OnCloseBlackCtrlPanel()
    {
        blackCtrlPanel.SetActive(false);
    }

    public void OnOpenBlackGameCtrlPanel()
    {
        blackGameCtrlPanel.SetActive(true);
    }

    public void OnCloseBlackGameCtrlPanel()
    {
        blackGameCtrlPanel.SetActive(false);
    }
    #endregion

    #region 提示
    private int promptShowCount;
    /// <summary>
    /// Updated only by showPrompt, and checked by hidePromptKind.
    /// </summary>
    private string promptKind; //当前显示的提示种类

    //显示提示，2秒后隐藏
    private void showPrompt(string kind, string cn, string en)
    {
        promptTxt.text = LocalizationManager.instance.IsChinese() ? cn : en;
        promptKind = kind;
        promptObj.SetActive(true);
        // For example, showing A at 0 s and B at 1 s makes the count 2. The hide at 2 s brings it
        // to 1 and B stays; the hide at 3 s brings it to 0 and the prompt hides, so B gets its
        // full 2 seconds.
        promptShowCount++;
        Invoke("hidePrompt", 2f);
    }

    private void hidePrompt()
    {
        // 只有最后一次显示的提示会被隐藏
        promptShowCount--;
        // The count is clamped so it never stays below zero.
        if (promptShowCount <= 0)
        {
            promptShowCount = 0;
            promptObj.SetActive(false);
        }
    }

    //只隐藏这一种提示，其他提示（如没油）继续显示
    private void hidePromptKind(string kind)
    {
        // Hides only if the latest prompt is of this kind. The counter and pending Invoke calls
        // are left as they are.
        if (promptKind == kind)
        {
            promptObj.SetActive(false);
        }
    }

    public void OnOpenBrokenPrompt(string text)
    {
        // The same text is used for both languages.
        showPrompt("Broken", text, text);
    }

    public void HideBrokenPrompt()
    {
        hidePromptKind("Broken");
    }

    public void OnShowPlayerStatePrompt()
    {
        // A separate object with no timer; it stays up until OnClosePlayerStatePrompt.
        playerStatePromptObj.SetActive(true);
        playerStatePromptTxt.text = LocalizationManager.instance.IsChinese() ? "身体状况很差，注意补充食物和水" : "You are in bad shape, eat and drink";
    }

    public void OnClosePlayerStatePrompt()
    {
        playerStatePromptObj.SetActive(false);
    }

    public void OnOpenUseResurrectionPrompt()
    {
        showPrompt("Resurrection", "使用了复活道具，你活了下来", "A resurrection item was used, you survived");
    }

    public void OnOpenNoCtrlPrompt()
    {
        showPrompt("NoCtrl", "现在不能进行这个操作", "You can not do that now");
    }

    public void HideNoCtrlPrompt()
    {
        hidePromptKind("NoCtrl");
    }

    public void OnOpenNoGasPrompt()
    {
        showPrompt("NoGas", "没有油了，车停了下来", "Out of gas, the vehicle stopped");
    }

    public void OnOpenFailIAPPrompt()
    {
        showPrompt("FailIAP", "购买失败", "Purchase failed");
    }

    public void OnOpenNoAdsPrompt()
    {
        showPrompt("NoAds", "暂时没有广告", "No ads for now");
    }

    public void OnOpenPutKeyVehiclePrompt()
    {
        showPrompt("PutKey", "请把车钥匙放回背包", "Put the vehicle key in the backpack");
    }
    #endregion

    #region 世界地图
    public void ShowStopMoveBtn()
    {
        stopMoveBtn.gameObject.SetActive(true);
    }

    public void HideStopMoveBtn()
    {
        stopMoveBtn.gameObject.SetActive(false);
    }

    public void ResetVehicleState(bool isShow)
    {
        vehicleStateObj.SetActive(isShow);
    }

    //驾驶中点击载具状态，打开正在驾驶的载具的储物箱
    public void OnVehicleStateClick()
    {
        Map vehicleMap = CareerController.Instance.people.GetPeopleVehicleMap();
        // Needs a vehicle being driven and a person able to act.
        if (vehicleMap == null || !CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        ToBeFoundPanel.ShowDepositResources(vehicleMap);
        // false means the backpack always reopens with its selection reset.
        BackpackPanel.OnOpenBackpackPanel(false);
    }

    public void ResetDogHouseState(bool isShow)
    {
        dogHouseBtn.gameObject.SetActive(isShow);
    }

    public Vector3 GetMapMove()
    {
        return mapMoveTF.localPosition;
    }

    public void SetMapMove(Vector3 position)
    {
        mapMoveTF.localPosition = position;
    }

    //地图以玩家为中心
    public void OnLocationClick()
    {
        // The offset is the negated player position: a player at (200, -50) gives (-200, 50).
        mapMoveTF.localPosition = -CareerController.Instance.people.transform.localPosition;
    }
    #endregion
}
