/*
 * Inspector data for dismantling an item: which prefabs it yields and how many of each, the
 * minimum item count needed, and the time it takes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreakUp : MonoBehaviour
{
    [System.Serializable]
    public class Data
    {

        [Tooltip("分解后产生的物品")]
        public GameObject ProduceObject;

        [Tooltip("产生的个数")]
        public int Count;
    }

    public BreakUp.Data[] breakUpData;

    [Space(10)]
    [Tooltip("进行分解需要最低多少个")]
    public float limetBreakCount = 1;
    [Space(10)]
    [Tooltip("分解所需时间")]
    public float breakUseTime = 10;
   

}
