/*
 * Renders one task row in one of two modes, chosen by whether a map is passed. With a map, it
 * shows receive or submit buttons based on TaskController state. Without one, it is an entry in
 * the received-task list and shows only a give-up button. Both modes build localized target and
 * reward strings from the task data, using Enemy names for kill targets and BaseObject names
 * otherwise. Button listeners are rebuilt on each refresh so each button calls back with this
 * row's task.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TaskItem : MonoBehaviour {
    public Text taskNameTxt;
    public Text taskDescribeTxt;
    public Text taskTargetTxt;
    public Text taskAwardTxt;
    public GameObject receiveTaskBtnObj;
    public GameObject submitTaskBtnObj;
    public GameObject giveUpTaskBtnObj;
    public Text taskSubmitTxt;

    public GameObject targetObjEN;
    public GameObject targetObjCN; 

    /// <summary>
    /// Set only in map mode. The receive and submit handlers pass it to TaskController.
    /// </summary>
    private Map exploreMap;
    private Task currentTask;

    public void SetTaskItem4ReceiveTaskList(string key,Task task) {
        // The GameObject name becomes the dictionary key. OnGiveUpTaskClick passes it to
        // GiveUpTask, and the award suffix checks below read it.
        name = key;
        SetTaskItem(null, task);

    }

    public void SetTaskItem(Map map, Task task) {
        currentTask = task;
        if (map != null) {
            exploreMap = map;
            resetTakeBts(map, task);
            giveUpTaskBtnObj.SetActive(false);
        }
        else {
            receiveTaskBtnObj.SetActive(false);
            submitTaskBtnObj.SetActive(false);
            giveUpTaskBtnObj.SetActive(true);
            // Clearing first keeps exactly one give-up handler even if this row is set up more
            // than once.
            giveUpTaskBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            giveUpTaskBtnObj.GetComponent<Button>().onClick.AddListener(()=> 
                {
                    OnGiveUpTaskClick(task);
                }
            );
        }

        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            targetObjEN.SetActive(false);
            targetObjCN.SetActive(true);
        }
        else
        {
            targetObjEN.SetActive(true);
            targetObjCN.SetActive(false);
        }

        string str2;
        int j;
        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            taskNameTxt.text = task.taskData.NameCN;
            taskDescribeTxt.text = task.taskData.DescribeCN;

            str2 = string.Empty;
            // Collect, Dog and GoodEvilVaule targets take their names from BaseObject, while Kill
            // targets use the Enemy component's data. A type not listed leaves the target text
            // empty.
            switch (task.taskData.type) {
                case Task.Type.Collect:
                case Task.Type.Dog:
                case Task.Type.GoodEvilVaule: {
                    for (j = 0; j < task.taskData.Targets.Length; j++) {
                        str2 += task.taskData.Targets[j].TargetObj.GetComponent<BaseObject>().NameCN + "x" + task.taskData.Targets[j].TargetCount + ",";
                    }
                }
                break;
                case Task.Type.Kill: {
                    for (int i = 0; i < task.taskData.Targets.Length; i++) {
                        str2 += task.taskData.Targets[i].TargetObj.GetComponent<Enemy>().enemyData.NameCN + "x" + task.taskData.Targets[i].TargetCount + ",";
                    }
                }
                break;
            }

            // The required value is appended after the trailing comma, so the trim below cannot
            // remove that comma. Example: one target A x2 with required value 5 gives
            // "Ax2,(善恶值5)".
            if (task.taskData.GoodEvilValue > 0) {
                str2 += "(善恶值" + task.taskData.GoodEvilValue + ")";
            }

            taskTargetTxt.text = str2.TrimEnd(',');

            str2 = string.Empty;
            // Dog and GoodEvilVaule tasks show a fixed reward instead of reading Rewards.
            switch (task.taskData.type) {
                case Task.Type.Dog: {
                    str2 += "狗x1";
                }
                break;
                case Task.Type.GoodEvilVaule: {
                    str2 += "善恶值+" + task.taskData.AwardGoodEvilVaule;
                }
                break;
                case Task.Type.Collect:
                case Task.Type.Kill: {
                    for (j = 0; j < task.taskData.Rewards.Length; j++) {
                        str2 += task.taskData.Rewards[j].RewardObj.GetComponent<BaseObject>().NameCN + "x" + task.taskData.Rewards[j].RewardCount + ",";
                    }
                }
                break;
            }

            // UnitedArmyOutpostB12 is tested before UnitedArmy because the longer name contains
            // the shorter one. In the other order, outpost rows would get the UnitedArmy suffix.
            // Only the first match is appended.
            if (name.Contains("UnitedArmyOutpostB12")) {
                str2 += "(联合军前哨站B12)";
            }
            else if (name.Contains("UnitedArmy")) {
                str2 += "(联合军军营)";
            }
            else if (name.Contains("United Army Material Station")) {
                str2 += "(联合军物资站)";
            }
            else if (name.Contains("Laboratory")) {
                str2 += "(实验室)";
            }
            taskAwardTxt.text = str2.TrimEnd(',');

        }
        else {
            // This branch mirrors the Chinese one field for field, using the English names and
            // labels. A change to one branch needs the same change in the other.
            taskNameTxt.text = task.taskData.Name;
            taskDescribeTxt.text = task.taskData.Describe;

            str2 = string.Empty;
            switch (task.taskData.type) {
                case Task.Type.Collect:
                case Task.Type.Dog:
                case Task.Type.GoodEvilVaule: {
                    for (j = 0; j < task.taskData.Targets.Length; j++) {
                        str2 += task.taskData.Targets[j].TargetObj.GetComponent<BaseObject>().NameEN + "x" + task.taskData.Targets[j].TargetCount + ",";
                    }
                }
                break;
                case Task.Type.Kill: {
                    for (int i = 0; i < task.taskData.Targets.Length; i++) {
                        str2 += task.taskData.Targets[i].TargetObj.GetComponent<Enemy>().enemyData.Name + "x" + task.taskData.Targets[i].TargetCount + ",";
                    }
                }
                break;
            }

            if (task.taskData.GoodEvilValue > 0) {
                str2 += "(GoodAndEvil " + task.taskData.GoodEvilValue + ")";
            }

            taskTargetTxt.text = str2.TrimEnd(',');

            str2 = string.Empty;
            switch (task.taskData.type) {
                case Task.Type.Dog: {
                    str2 += "A Dog";
                }
                break;
                case Task.Type.GoodEvilVaule: {
                    str2 += "GoodAndEvil + " + task.taskData.AwardGoodEvilVaule;
                }
                break;
                case Task.Type.Collect:
                case Task.Type.Kill: {
                    for (j = 0; j < task.taskData.Rewards.Length; j++) {
                        str2 += task.taskData.Rewards[j].RewardObj.GetComponent<BaseObject>().NameEN + "x" + task.taskData.Rewards[j].RewardCount + ",";
                    }
                }
                break;
            }

            if (name.Contains("UnitedArmyOutpostB12")) {
                str2 += "(United Army Outpost B12)";
            }
            else if (name.Contains("UnitedArmy")) {
                str2 += "(United Army)";
            }
            else if (name.Contains("United Army Material Station")) {
                str2 += "(United Army Material Station)";
            }
            else if (name.Contains("Laboratory")) {
                str2 += "(Laboratory)";
            }

            taskAwardTxt.text = str2.TrimEnd(',');

        }

        
    }

    public void OnGiveUpTaskClick(Task task) {
        Debug.Log("放弃：" + task.taskData.NameCN);
        // name holds the key only for rows built by SetTaskItem4ReceiveTaskList, which are also
        // the only rows that show this button.
        TaskController.Instance.GiveUpTask(name);
        
        // The row stays in the list; only its button is hidden.
        giveUpTaskBtnObj.SetActive(false);
    }

    public void OnReceiveTaskClick(Task task) {
        Debug.Log("领取：" + task.taskData.NameCN);
        TaskController.Instance.ReceiveTask(exploreMap, task);
        // Refreshes the row so it can switch from receive to submit.
        resetTakeBts(exploreMap, task);
    }

    public void OnSubmitTaskClick(Task task) {
        Debug.Log("提交：" + task.taskData.NameCN);
        TaskController.Instance.SubmitTask(exploreMap, task);
        // After TaskController handles the submit, every row on the panel is refreshed, not just
        // this one.
        UI_GameCanvas.controller.TaskPanel.ResetAllTaskState();

        Debug.Log("Submit Task Success!");
    }

    public void RestTaskBtn() {
        resetTakeBts(exploreMap, currentTask);
    }


    /// <summary>
    /// If the task was received, the submit button shows and is enabled only when IsCanFinishTask
    /// passes. Otherwise the receive button shows, enabled when the player's goodEvilVaule is at
    /// least the task's GoodEvilValue. A Dog task stays locked while the player already has a dog.
    /// Example: required 10 with player value 8 locks receive.
    /// </summary>
    private void resetTakeBts(Map map, Task task) {
        if (TaskController.Instance.CheckTaskReceive(map, task))// 任务已领取
        {
            receiveTaskBtnObj.SetActive(false);
            submitTaskBtnObj.SetActive(true);
            if (TaskController.Instance.IsCanFinishTask(map, task))// 是否可完成任务
            {
                submitTaskBtnObj.GetComponent<Button>().interactable = true;
                // The listener is replaced only when the task can be finished. When it cannot, the
                // submit button is just made non-interactable.
                submitTaskBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
                submitTaskBtnObj.GetComponent<Button>().onClick.AddListener(() => { OnSubmitTaskClick(task);
                    Debug.Log("任务已领取，已完成"); });
                   
            }
            else {
                submitTaskBtnObj.GetComponent<Button>().interactable = false;
                Debug.Log("任务已领取，未完成");
            }
        }
        else {
            submitTaskBtnObj.SetActive(false);
            receiveTaskBtnObj.SetActive(true);
            receiveTaskBtnObj.GetComponent<Button>().onClick.RemoveAllListeners();
            receiveTaskBtnObj.GetComponent<Button>().onClick.AddListener(() => { OnReceiveTaskClick(task); });
            Debug.Log("未领取任务");
            if (task.taskData.GoodEvilValue <= CareerController.Instance.people.goodEvilVaule) {
                receiveTaskBtnObj.GetComponent<Button>().interactable = true;
                if (task.taskData.type == Task.Type.Dog && CareerController.Instance.people.GetDog() != null) {
                    receiveTaskBtnObj.GetComponent<Button>().interactable = false;
                }
                else {
                    receiveTaskBtnObj.GetComponent<Button>().interactable = true;
                }
            }
            else {
                receiveTaskBtnObj.GetComponent<Button>().interactable = false;
            }
        }
    }
}
