/*
 * Runs one explorable map. Clicking it in Normal status opens the explain panel, and an explore
 * coroutine then rolls one event every half second until the map's explore time runs out, after
 * which the map cools down before it can be opened again. Each tick rolls either an enemy
 * encounter, which spawns Enemy objects under the explore panel, or a resource find, and the first
 * non-enemy tick also rolls one container. Finds accumulate in triggerFindresources, whose first
 * entries line up index by index with mapData.ResourcesToBeFounds. exploreFinish then keeps, trims
 * or clears them depending on whether the run ended normally, by fleeing or by death, and
 * StartExploreMap must run before any of these finish paths because it sets up the lists and
 * coroutine handle they use.
 */
using UnityEngine;
using System.Collections.Generic;
using DRADELIX;
using UnityEngine.UI;
using System.Collections;
using System;

public class Map : MonoBehaviour
{
    [Serializable]
    public class TriggerEventLog
    {
        public string triggerTime = string.Empty;
        public string triggerEvent = string.Empty;
    }
    /// <summary>
    /// Item requirement attached to a map, resource, container, survivor or enemy. needCount is the
    /// amount checked in the backpack by the item's ID, and isSpecialObjReduce is passed to that
    /// check and decides whether the log reports the item as consumed. A null specialObj, or one
    /// without a BaseObject, means there is no requirement.
    /// </summary>
    [Serializable]
    public class SpecialObject
    {
        public GameObject specialObj;
        public int needCount;
        public bool isSpecialObjReduce;
    }
    /// <summary>
    /// One lootable entry. probability is compared with a uniform roll between 0 and 1 using
    /// less-than, so 0 never hits and values of 1 or above almost always do; count is added to the
    /// tally on each successful roll.
    /// </summary>
    [Serializable]
    public class ResourcesToBeFound
    {
        public GameObject resourceObj;    //发现的资源
        public float count;                //资源数量
        public float probability;           //找到资源的概率
        public SpecialObject specialObject;
    }
    /// <summary>
    /// Rolled at most once per exploration; when its roll passes and any requirement is met, each
    /// entry of resourcesToBeFounds is rolled on its own through openContainerFound.
    /// </summary>
    [Serializable]
    public class ContainerBeFound
    {
        public string Name;
        public string NameCN;               //容器名
        public ResourcesToBeFound[] resourcesToBeFounds;  //容器内的物资
        public float probability;           //容器出现的概率
        public SpecialObject specialObject; //打开需要的特殊物品
    }
    /// <summary>
    /// Rolled once after an exploration completes. getGoodEvil is added to the character's
    /// good/evil value when the survivor is given the required item, and subtracted when the
    /// survivor is plundered.
    /// </summary>
    [Serializable]
    public class OtherPeopleBeFound
    {
        public string Name;
        public string NameCN;
        public string Describe;
        public string DescribeCN;
        public int getGoodEvil;
        public ResourcesToBeFound[] resourcesToBeFounds;  //随身携带的物资
        public float probability;           //出现的概率
        public SpecialObject specialObject; //获取需要的特殊物品
    }
    /// <summary>
    /// foundDistance is the base distance passed to InitEnemy, to which the larger of the
    /// character's extra sight distance and dog warning distance is added.
    /// </summary>
    [Serializable]
    public class EnemyToBeFound
    {
        public GameObject enmeyObj;       //找到的敌人
        public float probability;           //找到的概率
        public float foundDistance;         //可以找到的距离
        public SpecialObject specialObject; //遇到敌人带的特殊物品
    }
    /// <summary>
    /// Per-map settings edited in the inspector. ExploreSpentTime is scaled once by difficulty in
    /// Start and EnemyProbability is scaled on each run in IE_ExploreMap; the other values are read
    /// as they stand.
    /// </summary>
    [Serializable]
    public class Data
    {
        [Tooltip("地图名称")]
        public string Name;
        public string NameCN;
        [Tooltip("地图类型")]
        public Type type = Type.Normal;    
        [Space(10), Header("仓库")]
        [Tooltip("地图唯一标识")]
        public string MapID;
        [Space(10), Header("限制时间")]
        public int LimitStart = 0;
        public int LimitEnd = 24;
        [Space(10), Tooltip("地图说明")] public string MapExplain;
        public string MapExplainCN;
        [Space(10), Tooltip("地图需要的特殊物品")]
        public SpecialObject EspecialObject;
        [Space(15), Header("可以找到的资源")]
        public ResourcesToBeFound[] ResourcesToBeFounds;
        [Space(15), Header("可以找到的容器")]
        public ContainerBeFound[] ContainerBeFounds;
        [Space(15), Header("可以找到的幸存者")]
        public OtherPeopleBeFound[] OtherPeopleBeFounds;
        [Space(15), Header("可以遇到的敌人")]
        public EnemyToBeFound[] EnemysToBeFounds;
        [Space(15), Header("可以接取的任务")]
        public Task[] Tasks;
        [Space(10), Header("探索"), Tooltip("探索地图需要的时间")]
        public float ExploreSpentTime = 20;
        [Tooltip("地图冷却需要的时间")]
        public float CoolingTime = 30;
        [Space(10), Tooltip("敌人事件出现几率，和资源事件互斥")]
        public float EnemyProbability = 0.5f;  //找到敌人的基础概率 
        [Tooltip("危险等级")]
        public int DangerousLevel = 1;
    }
    [Space(15)]
    public Text coolingDownTimeTxt;
    [Space(15)]
    public Data mapData;
    /// <summary>
    /// Normal lets OnMapClick open the explain panel, Explore is set by StartExploreMap, and
    /// Cooling is set by IE_CoolingMap and turns back to Normal when it ends.
    /// </summary>
    public enum Status
    {
        Normal = 1,
        Explore,
        Cooling
    }
    /// <summary>
    /// Rebuilt by StartExploreMap with one zero-count entry per configured resource so exploreEvent
    /// can add to it by the same index; AddResourceToFound merges by GameObject name and appends
    /// entries that don't match.
    /// </summary>
    public List<ResourcesToBeFound> triggerFindresources;   //已经找到的资源
    /// <summary>
    /// Enemies spawned during the current run; DamageToRange hits them by distance and
    /// exploreFinish destroys and clears them.
    /// </summary>
    public List<Enemy> triggerEnemys;                     //遇到的敌人   
    /// <summary>
    /// Kept so ExploreFail and ImmediatelyStopExplore can stop the running exploration early.
    /// </summary>
    private Coroutine IEExploreMap = null;                 //探索地图的协程
    private bool isChinese = false;
    [HideInInspector]
    public Status status = Status.Normal;
    /// <summary>
    /// Set by exploreFinish: true when the run completed or the player fled, false on death.
    /// </summary>
    [HideInInspector]
    public bool exploreResult = false;
    private Button hideMapBtn;
    /// <summary>
    /// Limits the container roll to the first resource tick of each run; reset in StartExploreMap.
    /// </summary>
    private bool isFoundContainerMap = false;
    [Header("修改地图名字")]
    public Text mapNameENTxt;
    public Text mapNameCNTxt;
    public enum Type
    {
        Normal = 1,
        Hide,    //隐藏地图
        Task,
        CanUse,    //可以使用道具的地图
        Market,    
        Plant,     //种植地图
        Supply,    //提供物资地图
        CanUseMove,   //可以使用的并且能重复使用的地图
        IAP,   //付费地图
    }
    void Start()
    {
        isChinese = LocalizationManager.instance.IsChinese();
        if(SingletonMonoBehaviour<DataManager>.Instance.IsSimpleGame)
        {
            // Scales the explore time once per Start: the default 20 s becomes 16 in simple mode,
            // 24 in difficult mode and 18 otherwise.
            mapData.ExploreSpentTime *= 0.8f;
        }
        else if(SingletonMonoBehaviour<DataManager>.Instance.IsDifficultyGame)
        {
            mapData.ExploreSpentTime *= 1.2f;
        }
        else
        {
            mapData.ExploreSpentTime *= 0.9f;
        }
        // Hide maps keep polling whether the player holds the map's required item; CanUse maps
        // load a saved custom name.
        if (mapData.type == Type.Hide)
        {
            StartCoroutine(IE_hideMap());
        }
        if(mapData.type == Type.CanUse)
        {
            initMapName();
        }
    }
    /// <summary>
    /// Polls every 2 s for as long as the component runs, making the map's button interactable only
    /// while the backpack check for EspecialObject passes. EspecialObject.specialObj is read
    /// without a null check, so Hide maps need it set.
    /// </summary>
    IEnumerator IE_hideMap()
    {
        hideMapBtn = GetComponent<Button>();
        while(true)
        {
            if(UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(mapData.EspecialObject.specialObj.GetComponent<BaseObject>().ID,mapData.EspecialObject.needCount,mapData.EspecialObject.isSpecialObjReduce))
            {
                hideMapBtn.interactable = true;
            }
            else
            {
                hideMapBtn.interactable = false;
            }
            yield return new WaitForSeconds(2f);
        }
    }
    /// <summary>
    /// Clicks during an exploration do nothing, and during cooldown only a debug message is
    /// written.
    /// </summary>
    public void OnMapClick()
    {
        switch (status)
        {
            case Status.Normal:
                UI_GameCanvas.controller.MapExplainPanel.OnOpenMapExplainPanel(this);
                break;
            case Status.Explore:
                break;
            case Status.Cooling:
                Debug.Log("提示地图正在冷却中");
                break;
        }
    }
    public void StartExploreMap()
    {
        isFoundContainerMap = false;
        exploreResult = false;
        status = Status.Explore;
        triggerFindresources = new List<ResourcesToBeFound>();
        // Entry i mirrors mapData.ResourcesToBeFounds[i] with count 0; exploreEvent relies on this
        // to add finds by index, and exploreFinish later treats a zero count as not found.
        for (int i = 0; i < mapData.ResourcesToBeFounds.Length; i++)
        {
            ResourcesToBeFound resourcesToBe = new ResourcesToBeFound();
            resourcesToBe.resourceObj = mapData.ResourcesToBeFounds[i].resourceObj;
            resourcesToBe.count = 0;
            triggerFindresources.Add(resourcesToBe);
        }

        triggerEnemys = new List<Enemy>();
        // The character enters the map before the coroutine starts; exploreFinish pairs this with
        // LeaveMap.
        CareerController.Instance.people.EnterMap(this);
        IEExploreMap = StartCoroutine(IE_ExploreMap());
    }
    IEnumerator IE_ExploreMap()
    {
        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.StartEnd, "开始探索地图！", "Explore start!");
        // Enemy chance is the base times 0.8 in simple or 1.2 in difficult mode (normal mode
        // leaves it unchanged), then times 1.3 in daylight. Example: 0.5 in difficult mode by day
        // gives 0.5 × 1.2 × 1.3 = 0.78.
        float probability = mapData.EnemyProbability;
        if (SingletonMonoBehaviour<DataManager>.Instance.IsSimpleGame)
        {
            probability *= 0.8f;
            Debug.Log("Game is Simple");
        }
        else if(SingletonMonoBehaviour<DataManager>.Instance.IsDifficultyGame)
        {
            probability *= 1.2f;
            Debug.Log("Game is Difficult");
        }
        if (SingletonMonoBehaviour<TimeController>.Instance.IsDaylight())
        {
            probability *= 1.3f;
        }
        Debug.Log("敌人事件几率：" + probability);
        float time = mapData.ExploreSpentTime;
        // Each tick waits first and then rolls exactly one event, so 18 s of explore time gives 36
        // ticks.
        while(time > 0)
        {
            time -= 0.5f;
            yield return new WaitForSeconds(0.5f);
            // The roll is uniform between 0 and an upper bound that itself varies between 0.9 and
            // 1, compared with less-or-equal, so a 0.78 chance hits on roughly 78 to 87 percent of
            // ticks and a value of 1 or more hits on every tick.
            if (UnityEngine.Random.Range(0f, UnityEngine.Random.Range(0.9f, 1f)) <= probability)
            {
                // Enemy ticks add 0.05 through ResetFatigue and resource ticks add 0.02.
                CareerController.Instance.people.ResetFatigue(0.05f);
                enemyEvent();
            }
            else
            {
                CareerController.Instance.people.ResetFatigue(0.02f);
                exploreEvent();
                // Only the first resource tick of a run also rolls a container.
                if(!isFoundContainerMap)
                {
                    isFoundContainerMap = true;
                    exploreContainerEvent();
                }
            }
        }
        Debug.Log("Explore Finish!");
        // exploreFinish runs before the completion log, and the survivor roll comes last, after
        // the panel's FinishExplore has already been called, so survivor goods enter
        // triggerFindresources after that point.
        exploreFinish(true);
        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.StartEnd, "地图探索完成", "Explore finish!");
        exploreOtherPeopleEvent();
    }
    /// <summary>
    /// Death path: stops the tick coroutine and finishes with result false, which clears every
    /// find; the failure message is logged after FinishExplore has run.
    /// </summary>
    public void ExploreFail()
    {
        Debug.Log("Explore Fail!");
        StopCoroutine(IEExploreMap);
        exploreFinish(false);
        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.StartEnd, "你死了，探索失败", "You dead explore fail!");
    }
    /// <summary>
    /// Common end of every run: sets exploreResult, leaves the map, destroys spawned enemies,
    /// starts cooldown, then filters finds so that a normal finish keeps all of them, fleeing keeps
    /// a random subset and death clears them. The panel's FinishExplore is called last, after the
    /// filtering.
    /// </summary>
    void exploreFinish(bool result,bool isGetAllFoundResources = true)
    {
        exploreResult = result;
        CareerController.Instance.people.LeaveMap();
        for (int j = 0; j < triggerEnemys.Count; j++)
        {
            // Enemies already destroyed elsewhere compare equal to null through Unity's object
            // equality and are skipped.
            if (triggerEnemys[j] != null)
            {
                Destroy(triggerEnemys[j].gameObject);
            }
        }
        triggerEnemys.Clear();
        // StartCoroutine runs the coroutine up to its first yield, so status is already Cooling
        // when this call returns.
        StartCoroutine(IE_CoolingMap());
        if (exploreResult)
        {
            if (!isGetAllFoundResources)
            {
                List<ResourcesToBeFound> canGetRe = new List<ResourcesToBeFound>();
                for (int i = 0; i < triggerFindresources.Count; i++)
                {
                    // Only resources with a non-zero count are candidates to keep.
                    if (triggerFindresources[i].count != 0)
                    {
                        canGetRe.Add(triggerFindresources[i]);
                    }
                }
                // Keeps floor(found × Escape / 10) entries: with 5 found resources and Escape 3, 1
                // entry is kept.
                int getCount = Mathf.FloorToInt(canGetRe.Count * CareerController.Instance.people.peopleData.Escape / 10);
                List<ResourcesToBeFound> newGets = new List<ResourcesToBeFound>();
                for(int i = 0;i < getCount;i++)
                {
                    // Drawing and then removing from canGetRe picks without repetition, so every
                    // kept entry is distinct and keeps its full count.
                    int re = UnityEngine.Random.Range(0, canGetRe.Count);
                    newGets.Add(canGetRe[re]);
                    canGetRe.RemoveAt(re);
                }
                triggerFindresources.Clear();
                // The replacement list no longer lines up with mapData.ResourcesToBeFounds by
                // index; it is only built at the end of a run.
                triggerFindresources = newGets;
            }
        }
        else
        {
            triggerFindresources.Clear();
        }
        UI_GameCanvas.controller.ExporePanel.FinishExplore();
    }
    public void ImmediatelyStopExplore()
    {
        Debug.Log("Run Away,Explore Fail!");
        // Running away passes result true with isGetAllFoundResources false, so exploreFinish keeps
        // only part of what was found.
        StopCoroutine(IEExploreMap);
        exploreFinish(true, false);
        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.StartEnd, "你仓皇的逃跑了，遗失了部分资源！", "You went away, lost some of the resources!");
    }
    /// <summary>
    /// Walks the configured enemies in order and stops at the first whose roll passes, so earlier
    /// entries are favoured. A passing enemy whose item requirement is unmet is only logged as
    /// seen; nothing is spawned, so the "nothing found" entry is added too.
    /// </summary>
    void enemyEvent()
    {
        bool isFoundSomething = false;
        for (int j = 0; j < mapData.EnemysToBeFounds.Length; j++)
        {
            if (UnityEngine.Random.Range(0f, 1f) < mapData.EnemysToBeFounds[j].probability)
            {
                EnemyToBeFound enemyToBe = mapData.EnemysToBeFounds[j];
                // A requirement exists only when specialObj is set and carries a BaseObject;
                // otherwise the enemy spawns unconditionally in the else branch.
                if (enemyToBe.specialObject.specialObj != null && enemyToBe.specialObject.specialObj.GetComponent<BaseObject>() != null)
                {
                    string needId = enemyToBe.specialObject.specialObj.GetComponent<BaseObject>().ID;
                    string needNameEn = enemyToBe.specialObject.specialObj.GetComponent<BaseObject>().NameEN;
                    string needNameCn = enemyToBe.specialObject.specialObj.GetComponent<BaseObject>().NameCN;
                    float count = enemyToBe.specialObject.needCount;
                    bool isReduce = enemyToBe.specialObject.isSpecialObjReduce;
                    if (UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(needId, count, isReduce))
                    {
                        GameObject foundEnemy = Instantiate(enemyToBe.enmeyObj);
                        // SetParent keeps the world transform by default, so the local scale is
                        // reset to one afterwards.
                        foundEnemy.transform.SetParent(UI_GameCanvas.controller.ExporePanel.mapDistanceTF);
                        foundEnemy.transform.localScale = Vector3.one;
                        Enemy enemy = foundEnemy.GetComponent<Enemy>();
                        // Example: foundDistance 10, extra sight 2 and dog warning 5 give 10 +
                        // max(2, 5) = 15.
                        enemy.InitEnemy(enemyToBe.foundDistance + Mathf.Max(CareerController.Instance.people.additionalSightDistance,
                            CareerController.Instance.people.GetDogWarningDistance()), this, CareerController.Instance.people);
                        triggerEnemys.Add(enemy);
                        if (isReduce)
                        {
                            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindEnemy, "发现：" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.NameCN + " 并且消耗 " + needNameCn + "x" + count, "Find:" +
                            enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.Name + " and consume " + needNameEn + "x" + count);
                        }
                        else
                        {
                            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindEnemy, "发现：" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.NameCN, "Find:" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.Name);
                        }
                        isFoundSomething = true;
                    }
                    else
                    {
                        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindEnemy, "发现：" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.NameCN + " 但是需要 " + needNameCn + "x" + count, "Find:" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.Name + " but need " + needNameEn + "x" + count);
                    }
                }
                else
                {
                    GameObject foundEnemy = Instantiate(enemyToBe.enmeyObj);
                    foundEnemy.transform.SetParent(UI_GameCanvas.controller.ExporePanel.mapDistanceTF);
                    foundEnemy.transform.localScale = Vector3.one;
                    Enemy enemy = foundEnemy.GetComponent<Enemy>();
                    enemy.InitEnemy(enemyToBe.foundDistance + Mathf.Max(CareerController.Instance.people.additionalSightDistance,
                        CareerController.Instance.people.GetDogWarningDistance()), this, CareerController.Instance.people);
                    triggerEnemys.Add(enemy);
                    UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindEnemy, "发现：" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.NameCN, "Find:" + enemyToBe.enmeyObj.GetComponent<Enemy>().enemyData.Name);
                    isFoundSomething = true;
                }
                break;
            }
        }
        if (!isFoundSomething)
        {
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.NoThink, "什么也没有发现！", "Nothink find!");
        }
    }
    /// <summary>
    /// Walks the resources in order, builds each one's chance and stops at the first that passes,
    /// adding its count to the same index in triggerFindresources.
    /// </summary>
    void exploreEvent()
    {
        bool isFoundSomething = false;
        for (int i = 0; i < mapData.ResourcesToBeFounds.Length; i++)
        {
            float probability = mapData.ResourcesToBeFounds[i].probability; //寻找资源的概率
            // A melee weapon tagged Wood, Fish (Rivers map only) or MurkyWater adds 0.3 to the
            // matching resource's chance and calls ReduceItemComplete(1) and UseWeapon(1). This
            // happens before the roll, for each matching entry reached, whether or not the roll
            // then succeeds; the else-if chain allows at most one bonus per entry.
            if (UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj != null && UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj.tag == "Wood" && mapData.ResourcesToBeFounds[i].resourceObj.GetComponent<BaseObject>().ID == "Wood")
            {
                probability += 0.3f;
                UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.ReduceItemComplete(1);
                UI_GameCanvas.controller.ExporePanel.meleeWeapon.UseWeapon(1);
                Debug.Log("Add Tag Wood Probability");
            }
            else if (mapData.MapID == "Rivers" && UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj != null && UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj.tag == "Fish" && mapData.ResourcesToBeFounds[i].resourceObj.GetComponent<BaseObject>().ID == "Fish")
            {
                probability += 0.3f;
                UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.ReduceItemComplete(1);
                UI_GameCanvas.controller.ExporePanel.meleeWeapon.UseWeapon(1);
                Debug.Log("Rivers Add Fish Probability");
            }
            else if (UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj != null && UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj.tag == "MurkyWater" && mapData.ResourcesToBeFounds[i].resourceObj.GetComponent<BaseObject>().ID == "Murky Water Bottle")
            {
                probability += 0.3f;
                UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.ReduceItemComplete(1);
                UI_GameCanvas.controller.ExporePanel.meleeWeapon.UseWeapon(1);
                Debug.Log("Add Tag MurkyWater Probability");
            }
            // On the Hospital map, medicine chance is multiplied by 1 + Treatment / 10, so
            // Treatment 5 gives × 1.5.
            if(mapData.MapID == "Hospital")
            {
                if(mapData.ResourcesToBeFounds[i].resourceObj.GetComponent<Medicine>() != null)
                {
                    if (CareerController.Instance.people.peopleData.Treatment > 0)
                    {
                        probability *= 1 + (CareerController.Instance.people.peopleData.Treatment / 10f);
                        Debug.Log("Add Hospital Medicine : " + probability);
                    }
                }
            }
            // Dog and luck multipliers apply to every entry: 0.2 base plus the 0.3 weapon bonus is
            // 0.5, × 1.1 for a dog plus of 0.1 and × 1.2 for Lucky 2 gives 0.66.
            probability *= (1 + CareerController.Instance.people.GetDogExplorePlus());
            probability *= (1 + CareerController.Instance.people.peopleData.Lucky / 10f);
            if (UnityEngine.Random.Range(0f, 1f) < probability) 
            {
                ResourcesToBeFound resourceFound = mapData.ResourcesToBeFounds[i];
                if (resourceFound.specialObject.specialObj != null && resourceFound.specialObject.specialObj.GetComponent<BaseObject>() != null)
                {
                    string needId = resourceFound.specialObject.specialObj.GetComponent<BaseObject>().ID;
                    string needNameEn = resourceFound.specialObject.specialObj.GetComponent<BaseObject>().NameEN;
                    string needNameCn = resourceFound.specialObject.specialObj.GetComponent<BaseObject>().NameCN;
                    float count = resourceFound.specialObject.needCount;
                    bool isReduce = resourceFound.specialObject.isSpecialObjReduce;
                    if (UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(needId, count, isReduce))
                    {
                        // The count is added by index i, which StartExploreMap lined up with
                        // mapData.ResourcesToBeFounds.
                        triggerFindresources[i].count += resourceFound.count;
                        if (isReduce)
                        {
                            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindResource, "发现：" + resourceFound.resourceObj.GetComponent<BaseObject>().NameCN + "x" + resourceFound.count + " 并且消耗 " + needNameCn + "x" + count, "Find:" +
                            resourceFound.resourceObj.GetComponent<BaseObject>().NameEN + "x" + resourceFound.count + " and consume " + needNameEn + "x" + count);
                        }
                        else
                        {
                            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindResource, "发现：" + resourceFound.resourceObj.GetComponent<BaseObject>().NameCN + "x" + resourceFound.count, "Find:" +
                            resourceFound.resourceObj.GetComponent<BaseObject>().NameEN + "x" + resourceFound.count);
                        }
                        isFoundSomething = true;
                    }
                    else
                    {
                        // Nothing is added here and isFoundSomething stays false, so the "nothing
                        // found" entry follows.
                        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindResource, "发现：" + resourceFound.resourceObj.GetComponent<BaseObject>().NameCN + " 但是需要 " + needNameCn + "x" + count, "Find:" +
                        resourceFound.resourceObj.GetComponent<BaseObject>().NameEN + " but need " + needNameEn + "x" + count);
                    }
                }
                else
                {
                    triggerFindresources[i].count += resourceFound.count;
                    UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindResource, "发现：" + resourceFound.resourceObj.GetComponent<BaseObject>().NameCN + "x" + resourceFound.count, "Find:" +
                        resourceFound.resourceObj.GetComponent<BaseObject>().NameEN + "x" + resourceFound.count);
                    isFoundSomething = true;
                }
                break;
            }
        }
        if (!isFoundSomething)
        {
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.NoThink, "什么也没有发现！", "Nothink find!");
        }
    }
    /// <summary>
    /// Rolls the containers in order with luck and dog multipliers and opens at most the first that
    /// passes, logging nothing when none does. Example: Lucky 2 and a dog plus of 0.5 turn 0.2 into
    /// 0.2 × 1.2 × 1.5 = 0.36.
    /// </summary>
    void exploreContainerEvent()
    {
        for (int i = 0; i < mapData.ContainerBeFounds.Length; i++)
        {
            float probability = mapData.ContainerBeFounds[i].probability; //发现容器的概率
            probability *= (1 + CareerController.Instance.people.peopleData.Lucky / 10f);
            probability *= (1 + CareerController.Instance.people.GetDogExplorePlus());
            Debug.Log("Explore Container Event Dog :" + probability);
            if (UnityEngine.Random.Range(0f, 1f) < probability)
            {
                ContainerBeFound containerFound = mapData.ContainerBeFounds[i];
                if (containerFound.specialObject.specialObj != null && containerFound.specialObject.specialObj.GetComponent<BaseObject>() != null)
                {
                    string needId = containerFound.specialObject.specialObj.GetComponent<BaseObject>().ID;
                    string needNameEn = containerFound.specialObject.specialObj.GetComponent<BaseObject>().NameEN;
                    string needNameCn = containerFound.specialObject.specialObj.GetComponent<BaseObject>().NameCN;
                    float count = containerFound.specialObject.needCount;
                    bool isReduce = containerFound.specialObject.isSpecialObjReduce;
                    if (UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(needId, count, isReduce))
                    {
                        if (isReduce)
                        {
                            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "找到：" + containerFound.NameCN + " 并且消耗了 " + needNameCn + "x" + count + " 才打开", "Find:" + containerFound.Name + " and consume " + needNameEn + "x" + count + " to open");
                        }
                        else
                        {
                            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "找到：" + containerFound.NameCN + " 并且使用了 " + needNameCn + " 才打开", "Find:" + containerFound.Name + " and use " + needNameEn + " to open");
                        }
                        // Opening rolls every content entry separately, so one container can yield
                        // several items or none.
                        openContainerFound(containerFound.resourcesToBeFounds);
                    }
                    else
                    {
                        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "找到：" + containerFound.NameCN + " 但是需要 " + needNameCn + " 才能打开", "Find:" + containerFound.Name + " but need " + needNameEn + " to open");
                    }
                }
                else
                {
                    UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "找到：" + containerFound.NameCN + " 并打开", "Find:" + containerFound.Name + " and open");
                    openContainerFound(containerFound.resourcesToBeFounds);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Runs once at the end of a completed run; only luck scales the chance, and the first passing
    /// survivor is the only one met. When the survivor's requirement is flagged for consumption,
    /// the encounter goes to the give panel together with this map; otherwise the survivor's goods
    /// are rolled at once, with no backpack check.
    /// </summary>
    void exploreOtherPeopleEvent()
    {
        for (int i = 0; i < mapData.OtherPeopleBeFounds.Length; i++)
        {
            float probability = mapData.OtherPeopleBeFounds[i].probability; //遇到其他人的概率
            probability *= (1 + CareerController.Instance.people.peopleData.Lucky / 10f);
            if (UnityEngine.Random.Range(0f, 1f) < probability)
            {
                OtherPeopleBeFound otherPeopleFound = mapData.OtherPeopleBeFounds[i];
                if (otherPeopleFound.specialObject.specialObj != null && otherPeopleFound.specialObject.specialObj.GetComponent<BaseObject>() != null)
                {
                    string needId = otherPeopleFound.specialObject.specialObj.GetComponent<BaseObject>().ID;
                    string needNameEn = otherPeopleFound.specialObject.specialObj.GetComponent<BaseObject>().NameEN;
                    string needNameCn = otherPeopleFound.specialObject.specialObj.GetComponent<BaseObject>().NameCN;
                    float count = otherPeopleFound.specialObject.needCount;
                    bool isReduce = otherPeopleFound.specialObject.isSpecialObjReduce;
                    if(isReduce)
                    {
                        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "遇见：" + otherPeopleFound.NameCN + " 需要 " + needNameCn + "x" + count, "Meet:" + otherPeopleFound.Name + " and need " + needNameEn + "x" + count);
                        // GiveOtherPeople and PlunderOtherPeople are the public methods here that
                        // take such an entry.
                        UI_GameCanvas.controller.GivePanel.ShowGivePanel(otherPeopleFound, this);
                    }
                    else
                    {
                        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "遇见：" + otherPeopleFound.NameCN + " 查看 " + needNameCn, "Meet:" + otherPeopleFound.Name + " and check " + needNameEn);
                        openContainerFound(otherPeopleFound.resourcesToBeFounds);
                    }
                }
                else
                {
                    UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "遇见：" + otherPeopleFound.NameCN, "Meet:" + otherPeopleFound.Name);
                    openContainerFound(otherPeopleFound.resourcesToBeFounds);
                }
                break;
            }
        }
    }
   
    /// <summary>
    /// null stands for a refusal. For an entry, the backpack check always passes true as its third
    /// argument, and specialObj is read without a null check, so the entry must carry one, as
    /// entries sent to the give panel do. Success adds getGoodEvil and rolls the survivor's goods.
    /// </summary>
    public void GiveOtherPeople(OtherPeopleBeFound found)
    {
        if(found != null)
        {
            string needId = found.specialObject.specialObj.GetComponent<BaseObject>().ID;
            string needNameEn = found.specialObject.specialObj.GetComponent<BaseObject>().NameEN;
            string needNameCn = found.specialObject.specialObj.GetComponent<BaseObject>().NameCN;
            float count = found.specialObject.needCount;
            if (UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(needId, count, true))
            {
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "给予 " + found.NameCN + " " + needNameCn + "x" + count + " 获得善恶值" + found.getGoodEvil, "Give " + found.Name + " " + needNameEn + "x" + count + " Get good and evil " + found.getGoodEvil);
                CareerController.Instance.people.ResetGoodEvil(found.getGoodEvil);
                openContainerFound(found.resourcesToBeFounds);
            }
            else
            {
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "没有他需要的 " + needNameCn + "x" + count , "Not have he need " + needNameEn + "x" + count);
            }
        }
        else
        {
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "你拒绝了他", "You turned him down");
        }
    }

    /// <summary>
    /// Subtracts getGoodEvil whatever the outcome, then a 50 % roll decides whether the goods are
    /// rolled or the survivor escapes.
    /// </summary>
    public void PlunderOtherPeople(OtherPeopleBeFound found)
    {
        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "劫掠 " + found.NameCN + " 减少善恶值" + found.getGoodEvil, "Plunder " + found.Name + " Reduce good and evil " + found.getGoodEvil);
        CareerController.Instance.people.ResetGoodEvil(-found.getGoodEvil);
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            openContainerFound(found.resourcesToBeFounds);
        }
        else
        {
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "劫掠失败，他逃脱了", "He escaped by the failure of the looting");
        }
    }

    /// <summary>
    /// Matches by GameObject name, so an item whose object shares a name with a map resource adds
    /// to that resource's slot; otherwise a new entry is appended after the slots that line up with
    /// mapData.ResourcesToBeFounds.
    /// </summary>
    public void AddResourceToFound(GameObject addFoundObj,float addCount)
    {
        for(int i = 0;i < triggerFindresources.Count;i ++)
        {
            if(triggerFindresources[i].resourceObj.name == addFoundObj.name)
            {
                triggerFindresources[i].count += addCount;
                return;
            }
        }
        ResourcesToBeFound newTriggerFind = new ResourcesToBeFound();
        newTriggerFind.resourceObj = addFoundObj;
        newTriggerFind.count = addCount;
        triggerFindresources.Add(newTriggerFind);
    }
    /// <summary>
    /// Unlike the event rolls there is no early stop: each entry gets its own roll and every
    /// success is tallied and logged. The "nothing" message appears only when all rolls fail,
    /// including for an empty array.
    /// </summary>
    void openContainerFound(ResourcesToBeFound[] founds)
    {
        bool isFoundSomething = false;
        for (int i = 0; i < founds.Length; i++)
        {
            if (UnityEngine.Random.Range(0f, 1f) < founds[i].probability)
            {
                ResourcesToBeFound resourceFound = founds[i];
                AddResourceToFound(resourceFound.resourceObj, resourceFound.count);
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "找到：" + resourceFound.resourceObj.GetComponent<BaseObject>().NameCN + "x" + resourceFound.count, "Get:" + resourceFound.resourceObj.GetComponent<BaseObject>().NameEN + "x" + resourceFound.count);
                isFoundSomething = true;
            }
        }
        if (!isFoundSomething)
        {
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.ContainerFound, "可惜什么也没有获得！", "Unfortunately, nothing was get!");
        }
    }
    /// <summary>
    /// Counts CoolingTime down in 0.5 s steps, so 30 s takes 60 ticks; the label shows the
    /// remaining time after each wait, ending at 0, and then status returns to Normal.
    /// StartCoolingMap starts the same countdown outside an exploration.
    /// </summary>
    IEnumerator IE_CoolingMap()
    {
        status = Status.Cooling;
        float time = mapData.CoolingTime;
        while (time > 0)
        {
            time -= 0.5f;
            yield return new WaitForSeconds(0.5f);
            coolingDownTimeTxt.text = SingletonMonoBehaviour<TimeController>.Instance.ToFormatTime(time);
        }
        status = Status.Normal;
        Debug.Log("Cooling Finish");
    }

    public string GetLimitTimeFormat()
    {
        // D2 pads to two digits: LimitStart 8 and LimitEnd 20 give "08:00~20:00", and the defaults
        // give "00:00~24:00".
        return string.Format("{0:D2}:00~{1:D2}:00", mapData.LimitStart, mapData.LimitEnd);
    }

    public bool IsRightTimeEnter()
    {
        return SingletonMonoBehaviour<TimeController>.Instance.IsRightTime(this);
    }

    public void StartCoolingMap()
    {
        StartCoroutine(IE_CoolingMap());
    }
    /// <summary>
    /// Hits every spawned enemy whose distanceToPlayer is at most range, the boundary included,
    /// with the given weapon type and damage.
    /// </summary>
    public void DamageToRange(float range, float damage, Weapon.Type type)
    {
        for (int i = 0; i < triggerEnemys.Count; i++)
        {
            if (triggerEnemys[i].distanceToPlayer <= range)
            {
                triggerEnemys[i].BeAttacked(type, damage);
            }
        }
    }
    /// <summary>
    /// 初始化地图名字
    /// </summary>
    void initMapName()
    {
        // An empty result counts as no saved name and leaves the existing text; otherwise only the
        // label for the current language is overwritten.
        string name = SingletonMonoBehaviour<DataManager>.Instance.GetHouseMapName(mapData.MapID);
        if (name != string.Empty)
        {
            if (LocalizationManager.instance.IsChinese())
            {
                mapNameCNTxt.text = name;
            }
            else
            {
                mapNameENTxt.text = name;
            }
        }
    }
    /// <summary>
    /// 修改地图名字
    /// </summary>
    public void ModifyHouseName(string name)
    {
        if (LocalizationManager.instance.IsChinese())
        {
            mapNameCNTxt.text = name;
        }
        else
        {
            mapNameENTxt.text = name;
        }
        // Only the current language's label changes, and the name is saved under MapID so that
        // initMapName restores it on the next Start of a CanUse map.
        SingletonMonoBehaviour<DataManager>.Instance.SaveHouseMapName(mapData.MapID, name);
    }
}
