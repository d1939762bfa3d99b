/*
 * Shows one exploration of a Map. Opening the panel resets the name, log and buttons and copies
 * the three equipped weapon slots into weapon widgets. The countdown coroutine is started
 * separately by StartExploreDownTime and stopped by FinishExplore, which swaps the run-away button
 * for the result button. Log entries are stamped with the game clock, capped at maxLogCount, and
 * the whole text is rebuilt each time. The result button hands off to the found-resources and
 * backpack panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

/// <summary>
/// 探索面板：探索倒计时、事件日志、敌人的位置和可使用的武器。
/// </summary>
public class UI_ExplorePanel : MonoBehaviour
{
    public enum LogType
    {
        StartEnd,
        FindResource,
        FindEnemy,
        NoThink,
        ContainerFound,
        Attack,
        BeAttack,
        EnemyDied
    }

    public Text mapNameTxt;
    public Text downTimeTxt;

    [Space(10)]
    [Header("日志")]
    public Text logTxt;
    public int maxLogCount = 50;

    [Space(10)]
    [Header("敌人")]
    public RectTransform mapDistanceTF;
    public GameObject reduceHPObj;

    [Space(10)]
    [Header("武器")]
    public Toggle isPrimaryWeaponToggle;
    public Toggle isSecondWeaponToggle;
    public Toggle isMeleeWeaponToggle;
    public UI_ExploreWeapon primaryWeapon;
    public UI_ExploreWeapon secondWeapon;
    public UI_ExploreWeapon meleeWeapon;

    [Space(10)]
    [Header("Button")]
    public GameObject runAwayBtnObj;
    public GameObject resultBtnObj;

    private Map exploreMap;
    /// <summary>
    /// Kept oldest first, so trimming removes from the front.
    /// </summary>
    private List<Map.TriggerEventLog> logs = new List<Map.TriggerEventLog>();
    private Coroutine downTimeCoroutine;

    public void OnOpenExplorePanel(Map map)
    {
        exploreMap = map;
        gameObject.SetActive(true);
        UI_GameCanvas.controller.TopPanel.ResetTopColorExplore();
        mapNameTxt.text = LocalizationManager.instance.IsChinese() ? map.mapData.NameCN : map.mapData.Name;
        logs.Clear();
        logTxt.text = string.Empty;
        reduceHPObj.SetActive(false);
        runAwayBtnObj.SetActive(true);
        resultBtnObj.SetActive(false);

        UI_EquipmentPanel equipmentPanel = UI_GameCanvas.controller.EquipmentPanel;
        primaryWeapon.SetWeapon(equipmentPanel.PrimaryWeapon);
        secondWeapon.SetWeapon(equipmentPanel.SecondWeapon);
        meleeWeapon.SetWeapon(equipmentPanel.MeleeWeapon);
    }

    public void StartExploreDownTime()
    {
        // IE_downTime reads exploreMap, so OnOpenExplorePanel must run first.
        downTimeCoroutine = StartCoroutine(IE_downTime());
    }

    IEnumerator IE_downTime()
    {
        // ExploreSpentTime is counted down as real seconds but displayed as game time. With
        // 30-second hours, 60 seconds shows as "02:00".
        float time = exploreMap.mapData.ExploreSpentTime;
        downTimeTxt.text = TimeController.Instance.ToFormatTime(time);
        while (time > 0)
        {
            // Ticks every 0.5 seconds of scaled time. The last tick can go below zero, and
            // ToFormatTime prints that as 00:00.
            time -= 0.5f;
            yield return new WaitForSeconds(0.5f);
            downTimeTxt.text = TimeController.Instance.ToFormatTime(time);
        }
    }

    public void FinishExplore()
    {
        if (downTimeCoroutine != null)
        {
            StopCoroutine(downTimeCoroutine);
        }
        // Shows 00:00 even when the countdown is stopped early.
        downTimeTxt.text = TimeController.Instance.ToFormatTime(0);
        runAwayBtnObj.SetActive(false);
        resultBtnObj.SetActive(true);
    }

    public void ShowReduceHP()
    {
        reduceHPObj.SetActive(true);
        // Flashes for 0.3 seconds, and each call schedules its own hide.
        Invoke("hideReduceHP", 0.3f);
    }

    private void hideReduceHP()
    {
        reduceHPObj.SetActive(false);
    }

    public void AddTriggerEvent(LogType type, string cn, string en)
    {
        Map.TriggerEventLog log = new Map.TriggerEventLog();
        log.triggerTime = TimeController.Instance.GetTimePrint();
        log.triggerEvent = LocalizationManager.instance.IsChinese() ? cn : en;
        logs.Add(log);
        // With a cap of 50, adding the 51st entry drops the oldest one.
        if (logs.Count > maxLogCount)
        {
            logs.RemoveAt(0);
        }
        string text = string.Empty;
        for (int i = 0; i < logs.Count; i++)
        {
            text += "[" + logs[i].triggerTime + "] " + logs[i].triggerEvent + "\n";
        }
        // The trailing newline from the last entry is trimmed.
        logTxt.text = text.TrimEnd('\n');
    }

    //逃跑
    public void OnRunAwayClick()
    {
        // Only acts while the map is still in the Explore status.
        if (exploreMap != null && exploreMap.status == Map.Status.Explore)
        {
            exploreMap.ImmediatelyStopExplore();
        }
    }

    //查看探索结果（遇到的幸存者处理完之后）
    public void OnResultClick()
    {
        // Blocked while GivePanel is visible, so the survivor has to be dealt with first.
        if (UI_GameCanvas.controller.GivePanel.gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(false);
        UI_GameCanvas.controller.TopPanel.ResetTopColorInit();
        UI_GameCanvas.controller.OnOpenBlackPanel();
        UI_GameCanvas.controller.ToBeFoundPanel.ShowExploreResources(exploreMap);
        UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
    }
}
