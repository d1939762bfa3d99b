/*
 * Holds the serialized definition of one task: its kind, bilingual name and description, and a
 * good-evil value.
 */
using UnityEngine;

public class Task : MonoBehaviour
{
    public enum Type
    {
        Collect,
        Kill,
        /// <summary>
        /// Targets and Rewards each pair a prefab with an amount.
        /// </summary>
        Dog,
        GoodEvilVaule
    }

    [System.Serializable]
    public class TaskTarget
    {
        public GameObject TargetObj;
        public float TargetCount;
    }

    [System.Serializable]
    public class TaskReward
    {
        public GameObject RewardObj;
        public float RewardCount;
    }

    [System.Serializable]
    public class Data
    {
        public string TaskID;
        public Type type;

        [Space(10)]
        public string Name;
        public string NameCN;
        [Space(10)]
        public string Describe;
        public string DescribeCN;
        public int GoodEvilValue;

        [Space(10)]
        [Header("任务目标")]
        public TaskTarget[] Targets;

        [Space(10)]
        [Header("任务奖励")]
        public TaskReward[] Rewards;

        /// <summary>
        /// Separate from GoodEvilValue above; it is listed beside the rewards.
        /// </summary>
        public int AwardGoodEvilVaule;
    }

    public Data taskData;
}
