/*
 * Keeps accepted tasks in tasksDictionary, keyed by map ID and task ID. Start rebuilds the
 * dictionary from the saved keys. ReceiveTask adds a task and zeroes a PlayerPrefs kill counter
 * for each target of a kill task, and OnEnemyDead increments the matching counters.
 * IsCanFinishTask compares counters or backpack items against each target count, and SubmitTask
 * removes the task and hands out its reward by type. Every add or remove saves the key list
 * through DataManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 已接受的任务，以"地图ID-任务ID"为键保存；击杀任务记录接受之后击杀的敌人数量。
/// </summary>
public class TaskController : MonoBehaviour
{
    public static TaskController Instance;

    [Header("有任务的地图")]
    public Map[] taskMaps;

    public Dictionary<string, Task> tasksDictionary = new Dictionary<string, Task>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        //读取已接受的任务
        string[] keys = DataManager.Instance.GetReceiveTaskIDs();
        // A saved key that matches no task in taskMaps is dropped. Each key is compared with every
        // task of every map.
        for (int i = 0; i < keys.Length; i++)
        {
            for (int m = 0; m < taskMaps.Length; m++)
            {
                for (int t = 0; t < taskMaps[m].mapData.Tasks.Length; t++)
                {
                    if (getTaskKey(taskMaps[m], taskMaps[m].mapData.Tasks[t]) == keys[i])
                    {
                        tasksDictionary[keys[i]] = taskMaps[m].mapData.Tasks[t];
                    }
                }
            }
        }
    }

    private string getTaskKey(Map map, Task task)
    {
        // For example, map "M1" and task "T2" give the key "M1-T2".
        return map.mapData.MapID + "-" + task.taskData.TaskID;
    }

    private string getKillKey(string taskKey, Task.TaskTarget target)
    {
        // The counter is named after the target's enemy name, for example
        // "KEY_TASK_KILL_M1-T2_Wolf". Two targets naming the same enemy therefore share one
        // counter.
        return "KEY_TASK_KILL_" + taskKey + "_" + target.TargetObj.GetComponent<Enemy>().enemyData.Name;
    }

    public void ReceiveTask(Map map, Task task)
    {
        string key = getTaskKey(map, task);
        tasksDictionary[key] = task;
        if (task.taskData.type == Task.Type.Kill)
        {
            for (int i = 0; i < task.taskData.Targets.Length; i++)
            {
                // Receiving a kill task again resets its counters to 0.
                PlayerPrefs.SetInt(getKillKey(key, task.taskData.Targets[i]), 0);
            }
        }
        DataManager.Instance.SaveReceiveTaskIDs();
    }

    public bool CheckTaskReceive(Map map, Task task)
    {
        return tasksDictionary.ContainsKey(getTaskKey(map, task));
    }

    public bool IsCanFinishTask(Map map, Task task)
    {
        string key = getTaskKey(map, task);
        Task.TaskTarget[] targets = task.taskData.Targets;
        // A task with no targets can always be finished.
        for (int i = 0; i < targets.Length; i++)
        {
            if (task.taskData.type == Task.Type.Kill)
            {
                // With a TargetCount of 5 and a counter of 3, the task is not finished yet.
                if (PlayerPrefs.GetInt(getKillKey(key, targets[i]), 0) < targets[i].TargetCount)
                {
                    return false;
                }
            }
            else if (!UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(targets[i].TargetObj.GetComponent<BaseObject>().ID, targets[i].TargetCount, false))
            {
                return false;
            }
        }
        return true;
    }

    public void SubmitTask(Map map, Task task)
    {
        // Only a task that has been received and can be finished is submitted; otherwise nothing
        // changes.
        if (!CheckTaskReceive(map, task) || !IsCanFinishTask(map, task))
        {
            return;
        }
        Task.TaskTarget[] targets = task.taskData.Targets;
        // Only non-kill tasks pass true on their targets, the spending form of the call; kill
        // tasks take no items.
        if (task.taskData.type != Task.Type.Kill)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(targets[i].TargetObj.GetComponent<BaseObject>().ID, targets[i].TargetCount, true);
            }
        }
        // The task is removed before its reward is given, and its kill counters stay in
        // PlayerPrefs.
        GiveUpTask(getTaskKey(map, task));

        switch (task.taskData.type)
        {
            // Collect and Kill tasks share the award panel flow. A type not listed here gets no
            // reward beyond removal.
            case Task.Type.Collect:
            case Task.Type.Kill:
                UI_GameCanvas.controller.ToBeFoundPanel.ShowTaskAwardResources(map, task);
                UI_GameCanvas.controller.OnOpenBlackPanel();
                UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
                break;
            case Task.Type.Dog:
                CareerController.Instance.people.AdoptDog();
                break;
            case Task.Type.GoodEvilVaule:
                CareerController.Instance.people.ResetGoodEvil(task.taskData.AwardGoodEvilVaule);
                DataManager.Instance.SaveGameData();
                break;
        }
    }

    public void GiveUpTask(string key)
    {
        // Removing a missing key leaves the dictionary unchanged, but the key list is still saved.
        tasksDictionary.Remove(key);
        DataManager.Instance.SaveReceiveTaskIDs();
    }

    //敌人被打死时记录击杀任务的数量
    public void OnEnemyDead(Enemy enemy)
    {
        foreach (var pair in tasksDictionary)
        {
            // Every accepted kill task that names this enemy counts the kill. Counters keep rising
            // past TargetCount.
            if (pair.Value.taskData.type != Task.Type.Kill)
            {
                continue;
            }
            for (int i = 0; i < pair.Value.taskData.Targets.Length; i++)
            {
                if (pair.Value.taskData.Targets[i].TargetObj.GetComponent<Enemy>().enemyData.Name == enemy.enemyData.Name)
                {
                    string killKey = getKillKey(pair.Key, pair.Value.taskData.Targets[i]);
                    PlayerPrefs.SetInt(killKey, PlayerPrefs.GetInt(killKey, 0) + 1);
                }
            }
        }
    }
}
