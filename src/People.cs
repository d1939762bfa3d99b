/*
 * Runs the player character: it loads saved stats, drives timed coroutines for hunger, thirst,
 * fatigue, warmth and status effects, and handles death or resurrection, auto-combat during
 * exploration, timed walking or vehicle travel on the map, and a pet dog. The public stat fields
 * are shared state that the coroutines write and the equipment, backpack and explore panels read
 * through UI_GameCanvas.controller. InitPeople must run first, since it starts the hunger, warmth
 * and status loops. EnterMap starts the attack loop, and LeaveMap ends it by clearing exploreMap.
 * Derived stats such as defense, attack, move speed and carry weight are rebuilt from peopleData
 * base values scaled by a percentage, plus equipment bonuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRADELIX;

// 角色（玩家）
public class People : MonoBehaviour
{
    /// <summary>
    /// These four constants use the bit values 16, 32, 64 and 128 and are combined into
    /// additionalStatus with | and tested with &amp;. For inflammation, weakness, dizziness and
    /// heatstroke the code uses these constants, not the enum members of the same names.
    /// </summary>
    private const AdditionalStatus InflammationFlag = (AdditionalStatus)16; //发炎
    private const AdditionalStatus WeakFlag = (AdditionalStatus)32; //虚弱
    private const AdditionalStatus DizzyFlag = (AdditionalStatus)64; //晕眩
    private const AdditionalStatus HeatstrokeFlag = (AdditionalStatus)128; //中暑

    /// <summary>
    /// Base and maximum values: current meters are clamped to [0, max] and ratios are taken against
    /// them, e.g. satiety / peopleData.Satiety.
    /// </summary>
    public Data peopleData;
    [Header("People Current Parameter")]
    public float HP;         // 血量
    public float satiety;      // 饱腹值
    public float thirsty;     // 口渴值
    public float fatigue;        // 疲劳值
    /// <summary>
    /// The dog's food level, clamped to 0..100 and drained every 0.2 s while a dog is owned.
    /// </summary>
    public float dogBow;
    /// <summary>
    /// Equipment defense plus base defense times a percentage: 1.0 normally, 0.8 when dizzy, 0.7
    /// when weak.
    /// </summary>
    public float defense;     // 防御值
    public float attack;      // 攻击力
    /// <summary>
    /// Base attack times the same percentage, with no equipment added; used for bare-hand hits and
    /// added to melee weapon damage.
    /// </summary>
    public float bareHandsAttack; //赤手攻击
    /// <summary>
    /// The vehicle's speed while in a vehicle; otherwise equipment speed plus base speed times the
    /// percentage.
    /// </summary>
    public float moveSpeed;    // 移动速度
    public float additionalSightDistance; // 额外视线
    public float warm; //保暖
    /// <summary>
    /// Carry limit compared with the backpack's allWeight; while in a vehicle it is replaced by the
    /// vehicle's weight.
    /// </summary>
    public float weight;  //背包重量
    public int backpackGridCount; //背包容量
    /// <summary>
    /// A bitwise combination of status values; 0 means no status at all, which health regeneration
    /// requires.
    /// </summary>
    public AdditionalStatus additionalStatus; //状态
    public int goodEvilVaule; //善恶值

    private Map exploreMap;  //当前探索的地图
    /// <summary>
    /// Set true by the move coroutines and false when they finish or StopMoveToMap runs;
    /// IsCanOperation refuses actions while it is true.
    /// </summary>
    public bool isMoveProgress; //是否正在移动
    private Weapon primaryWeapon; //主武器
    private Weapon secondWeapon; //副武器
    private Weapon meleeWeapon; //近战武器
    private string primaryWeaponBulletID; //主武器子弹ID
    private string secondWeaponBulletID; //副武器子弹ID
    /// <summary>
    /// Weapon stats with attached parts included, built in resetWeapon; IE_toAttack reads distance,
    /// interval and attack from them.
    /// </summary>
    public Weapon.ForPartData primaryWeaponForPartData;
    public Weapon.ForPartData secondWeaponForPartData;
    /// <summary>
    /// Time.time stamps of the last attack per slot, compared by isAttackProgress to enforce each
    /// cooldown.
    /// </summary>
    private float lastHandsAttackTime; //上一次攻击时间（徒手）
    private float lastPrimaryWeaponAttackTime; //上一次攻击时间（主武器）
    private float lastSecondWeaponAttackTime; //上一次攻击时间（副武器）
    private float lastMeleeWeaponAttackTime; //上一次攻击时间（近战武器）
    private AudioSource soundAudio; //声音源（探索用）
    private bool isChinese; //是否中文
    private Vehicle currentVehicle; //当前车辆
    /// <summary>
    /// Null when the vehicle has no fuel object; IE_moveVehicle then never stops for lack of gas.
    /// </summary>
    private BaseObject useVehicleGas; //车辆使用的油
    /// <summary>
    /// Kept so StopMoveToMap can stop whichever move coroutine is running.
    /// </summary>
    private Coroutine moveCoroutine;
    private Dog currentDog; //当前的狗

    /// <summary>
    /// The language is cached once here for BeAttacked's log text, while
    /// ToFormatAdditionalStatusName asks LocalizationManager again on each call.
    /// </summary>
    void Start()
    {
        soundAudio = GetComponent<AudioSource>();
        isChinese = LocalizationManager.instance.IsChinese();
    }

    /// <summary>
    /// checkDead runs each frame as well as at the end of every hunger tick; its OverPanel check
    /// keeps game over from running twice.
    /// </summary>
    void Update()
    {
        checkDead();
    }

    //读取玩家数据
    public void InitPeople()
    {
        // The map view and player position are restored before stats are loaded.
        UI_GameCanvas.controller.SetMapMove(DataManager.Instance.GetMapPosition());
        transform.localPosition = DataManager.Instance.GetPlayerPosition();
        UI_GameCanvas.controller.OnLocationClick();

        //状态初始化
        HP = DataManager.Instance.GetHP();
        satiety = DataManager.Instance.GetSatiety();
        thirsty = DataManager.Instance.GetThirsty();
        fatigue = DataManager.Instance.GetFatigue();
        additionalStatus = DataManager.Instance.GetAdditionalStatus();
        dogBow = DataManager.Instance.GetDogBow();
        goodEvilVaule = DataManager.Instance.GetGoodEvil();
        // A saved vehicle is restored together with its fuel object, so vehicle travel knows what
        // to consume.
        currentVehicle = DataManager.Instance.GetUseVehicle();
        if (currentVehicle != null)
        {
            UI_GameCanvas.controller.ResetVehicleState(true);
            if (currentVehicle.vehicleData.GasObj != null)
            {
                useVehicleGas = currentVehicle.vehicleData.GasObj.GetComponent<BaseObject>();
                Debug.Log("Use Gas:" + useVehicleGas.NameCN);
            }
            else
            {
                useVehicleGas = null;
            }
        }
        else
        {
            UI_GameCanvas.controller.ResetVehicleState(false);
        }
        // The dog house UI is enabled only when a saved dog exists.
        currentDog = DataManager.Instance.GetSaveDog();
        UI_GameCanvas.controller.ResetDogHouseState(currentDog == null ? false : true);

        //数值重新计算
        CalculatePeopleParameters();

        //每帧计算的的状态
        StartCoroutine(IE_updateByTime());
        // The three status loops start here; the attack loop is started only by EnterMap.
        StartCoroutine(IE_checkWarmByTime());
        StartCoroutine(IE_checkAdditionalsResult());
    }
    //设置默认背包物品
    public void SetPeopleInitResources()
    {
        // Each configured entry adds its prefab's sprite, count and prefab to the backpack. The
        // game is saved once after the loop, and nothing is saved when the array is null.
        var initResource = GetComponent<InitResource>();
        if (initResource.dataInitResources != null)
        {
            for (int i = 0; i < initResource.dataInitResources.Length; ++i)
            {
                UI_GameCanvas.controller.BackpackPanel.PutBackpackItem(initResource.dataInitResources[i].resourceObj.GetComponent<SpriteRenderer>().sprite,
                    initResource.dataInitResources[i].count, initResource.dataInitResources[i].resourceObj, 1.0f, string.Empty);
            }
            DataManager.Instance.SaveGameData();
        }
    }
    //检查保暖时长
    IEnumerator IE_checkWarmByTime()
    {
        // Every 2 s while HP > 0, the branches are checked in order and at most one acts.
        // Temperature plus warmth below 18 (e.g. 10 + 5 = 15) gives a 0.8% chance of Cold.
        // Otherwise heat above 30, warmth above 40 and thirst under 30% of max give a 10% chance
        // of heatstroke. Heatstroke is removed only when neither of those holds and thirst is
        // above 80%.
        while (HP > 0)
        {
            var temperature = WeatherController.Instance.timeTemperature;
            if (temperature + warm < 18)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.008f)  //添加感冒
                {
                    additionalStatus |= AdditionalStatus.Cold;
                }
            }
            else if (WeatherController.Instance.timeTemperature > 30 && warm > 40 && thirsty < peopleData.Thirsty * 0.3f)  //添加中暑
            {
                Debug.Log("检查中暑");
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.1f)
                {
                    additionalStatus |= HeatstrokeFlag;
                }
            }
            else if ((additionalStatus & HeatstrokeFlag) == HeatstrokeFlag && thirsty > peopleData.Thirsty * 0.8f)  //移除中暑
            {
                Debug.Log("移除中暑");
                additionalStatus &= ~HeatstrokeFlag;
            }
            yield return new WaitForSeconds(2.0f);
        }
    }
    //更新人物信息，每0.2秒减少一次
    IEnumerator IE_updateByTime()
    {
        // Each 0.2 s of game time, satiety drops 0.024 (0.12/s), thirst drops 0.018 (0.09/s) and
        // fatigue rises 0.009. With a maximum of 100, a full satiety meter empties in about 833 s.
        // Because the waits use scaled time, these run 15 times faster in real time during map
        // moves.
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            satiety -= 0.024f;
            thirsty -= 0.018000001f;
            fatigue += 0.009000001f;
            satiety = Mathf.Clamp(satiety, 0, peopleData.Satiety);
            thirsty = Mathf.Clamp(thirsty, 0, peopleData.Thirsty);
            fatigue = Mathf.Clamp(fatigue, 0, peopleData.Fatigue);
            if (currentDog != null) //狗的数值
            {
                // Food drops by 0.02 × appetite × 0.01 per tick; with appetite 50 that is 0.01 per
                // tick.
                dogBow -= 0.02f * currentDog.appetite * 0.01f;
                dogBow = Mathf.Clamp(dogBow, 0, 100);
                if (dogBow <= 0)
                {
                    // A hungry dog loses 0.002 loyalty per tick. A fed dog gains 0.001, and its
                    // appetite, explore and warning grow slowly while they are below their
                    // maximums.
                    currentDog.state = Dog.State.Hunger;
                    currentDog.loyal -= 0.002f;  //饥饿后忠诚度下降
                }
                else
                {
                    currentDog.state = Dog.State.Normal;
                    currentDog.loyal += 0.001f; //喂食后忠诚度随时间上升
                    if (currentDog.appetite < currentDog.maxAppetite)
                    {
                        currentDog.appetite += 0.0005f;
                    }
                    if (currentDog.explore < currentDog.maxExplore)
                    {
                        currentDog.explore += 0.0002f;
                    }
                    if (currentDog.warning < currentDog.maxWarning)
                    {
                        currentDog.warning += 0.0002f;
                    }
                }
                currentDog.loyal = Mathf.Clamp(currentDog.loyal, 0, currentDog.maxLoyal);
            }
            //饥饿和口渴到一定程度，扣除血量
            if (satiety <= 0f)
            {
                // Each empty meter costs 1 HP per tick, so with both empty the player loses 10 HP
                // per second of game time.
                HP -= 1f;
            }
            if (thirsty <= 0f)
            {
                HP -= 1f;
            }
            // Heals 0.4 per tick only with no status bits set, satiety and thirst at 60% or more,
            // and fatigue under 60%. For example, with maximums of 100, satiety 70, thirst 65 and
            // fatigue 50 qualify.
            if (additionalStatus == 0 && ((satiety / peopleData.Satiety >= 0.6f && thirsty / peopleData.Thirsty >= 0.6f) && (fatigue / peopleData.Fatigue < 0.6f)))
            {
                HP += 0.4f;
            }
            // At 80%/80% and fatigue under 40%, Weak and Dizzy are cleared and stats return to
            // full. This works even when other status bits are set.
            if ((satiety / peopleData.Satiety >= 0.8f && thirsty / peopleData.Thirsty >= 0.8f) && (fatigue / peopleData.Fatigue < 0.4f))
            {
                additionalStatus &= ~WeakFlag;
                additionalStatus &= ~DizzyFlag;

                RecoveryPeople();
            }
            // Dizzy is added below 40 HP and Weak below 20. These checks come before the clamp, so
            // a negative HP still triggers both before it is set to 0.
            if (HP < 40f)
            {
                additionalStatus |= DizzyFlag;
            }
            if (HP < 20f)
            {
                additionalStatus |= WeakFlag;
            }

            HP = Mathf.Clamp(HP, 0, peopleData.HP);
            //状态提示
            if (HP < 20 || satiety < 20 || thirsty < 20)
            {
                UI_GameCanvas.controller.OnShowPlayerStatePrompt();
            }
            else
            {
                UI_GameCanvas.controller.OnClosePlayerStatePrompt();
            }
            checkDead();
        }
    }

    //是否死掉了
    private void checkDead()
    {
        // Runs only once HP reaches 0 and while the game-over panel is hidden. With a resurrection
        // item in the backpack, the meters become 80/60/60/20% of their maximums (80, 60, 60, 20
        // with the defaults), statuses are cleared, stats are recalculated and the game is saved.
        if (HP <= 0 && !UI_GameCanvas.controller.OverPanel.gameObject.activeSelf)
        {
            Debug.Log("People is dead!");
            //检查是否拥有复活道具
            if (UI_GameCanvas.controller.BackpackPanel.IsHaveResurrectionObject())
            {
                if (exploreMap != null)  //重置探索地图状态
                {
                    exploreMap.ExploreFail();
                }
                HP = peopleData.HP * 0.8f;
                satiety = peopleData.Satiety * 0.6f;
                thirsty = peopleData.Thirsty * 0.6f;
                fatigue = peopleData.Fatigue * 0.2f;
                additionalStatus = 0;
                //重新计算角色的状态
                CalculatePeopleParameters();
                UI_GameCanvas.controller.OnOpenUseResurrectionPrompt();
                DataManager.Instance.SaveGameData();
            }
            else
            {
                // A running map or vehicle move is stopped first, so time scale, sound and the move
                // flag are reset. All coroutines then stop, so the hunger, warmth and attack loops
                // don't go on changing state while the game-over data is saved and deleted.
                if (isMoveProgress)
                {
                    StopMoveToMap();
                }
                StopAllCoroutines();
                if (exploreMap != null)  //重置探索地图状态
                {
                    exploreMap.ExploreFail();
                }
                // The panel is opened before anything is cleared, so later checkDead calls see it
                // active and return at once.
                UI_GameCanvas.controller.OverPanel.OnOpenOverPanel();
                additionalStatus = 0;
                UI_GameCanvas.controller.BackpackPanel.RemoveAllResources();
                UI_GameCanvas.controller.EquipmentPanel.RemoveAllResources();
                // The emptied inventory is saved before DeleteAllData runs.
                DataManager.Instance.SaveGameData();
                DataManager.Instance.DeleteAllData();
            }
        }
    }
    //检查状态影响
    IEnumerator IE_checkAdditionalsResult()
    {
        // Once per second, each set status rolls its chance. The Poisoning member drains 0.1 HP
        // per pass and can add inflammation, inflammation can add HighFever, and HighFever can add
        // Weak and Dizzy. The Heatstroke member, which BeAttacked sets with its poisoned text,
        // drains 0.02 HP per pass and can add Weak and Dizzy.
        while (true)
        {
            //感冒
            if ((additionalStatus & AdditionalStatus.Cold) == AdditionalStatus.Cold)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.001f)
                {
                    additionalStatus |= DizzyFlag;
                }
            }
            //中暑
            if ((additionalStatus & HeatstrokeFlag) == HeatstrokeFlag)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.002f)
                {
                    additionalStatus |= DizzyFlag;
                }
            }
            //高烧
            if ((additionalStatus & AdditionalStatus.HighFever) == AdditionalStatus.HighFever)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.001f)
                {
                    additionalStatus |= WeakFlag;
                    additionalStatus |= DizzyFlag;
                }
            }
            //发炎
            if ((additionalStatus & InflammationFlag) == InflammationFlag)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.001f)
                {
                    additionalStatus |= AdditionalStatus.HighFever;
                }
            }

            //中毒
            if ((additionalStatus & AdditionalStatus.Heatstroke) == AdditionalStatus.Heatstroke)
            {
                HP -= 0.02f;
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.002f)
                {
                    additionalStatus |= WeakFlag;
                    additionalStatus |= DizzyFlag;
                }
            }
            //流血
            if ((additionalStatus & AdditionalStatus.Poisoning) == AdditionalStatus.Poisoning)
            {
                HP -= 0.1f;
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.001f)
                {
                    additionalStatus |= InflammationFlag;
                }
            }
            //晕眩
            if ((additionalStatus & DizzyFlag) == DizzyFlag)
            {
                // Dizzy recalculates attack and defense at 80% each second. When Weak is also set,
                // its block runs afterwards, so 70% wins.
                resetDefense(0.8f);
                resetAttack(0.8f);
                UI_GameCanvas.controller.EquipmentPanel.ResetPeopleDataInEquipment(this);
            }
            //虚弱
            if ((additionalStatus & WeakFlag) == WeakFlag)
            {
                resetDefense(0.7f);
                resetAttack(0.7f);
                // Weakness also lowers the on-foot carry limit to 80%; in a vehicle the vehicle's
                // weight is used instead.
                resetMoveSpeed(0.7f);
                resetWeight(0.8f);
                UI_GameCanvas.controller.EquipmentPanel.ResetPeopleDataInEquipment(this);
            }
            yield return new WaitForSeconds(1f);
        }
    }
    //人物数值恢复
    public void RecoveryPeople()
    {
        // Rebuilds the four scaled stats at 100%. Status penalties come back only on the next
        // status-loop pass, at most a second later.
        resetDefense(1.0f);
        resetAttack(1.0f);
        resetMoveSpeed(1.0f);
        resetWeight(1.0f);
    }
    //重新计算角色的状态
    public void CalculatePeopleParameters()
    {
        // RecoveryPeople runs first, then warmth, backpack size, sight and weapons; the equipment
        // panel is refreshed last with the new values.
        RecoveryPeople();
        resetWarm();
        resetBackpackGridCount();
        resetAdditionalSightDistance();
        resetWeapon();
        UI_GameCanvas.controller.EquipmentPanel.ResetPeopleDataInEquipment(this);
    }
    //重置武器
    private void resetWeapon()
    {
        // Each gun slot also takes its bullet ID from the weapon's Bullet prefab and builds
        // part-adjusted stats from the slot's part IDs. An empty slot nulls only the weapon;
        // IE_toAttack tests the weapon first, so the older bullet and part data are not reached.
        if (UI_GameCanvas.controller.EquipmentPanel.PrimaryWeapon.resourceObj != null)
        {
            primaryWeapon = UI_GameCanvas.controller.EquipmentPanel.PrimaryWeapon.resourceObj.GetComponent<Weapon>();
            primaryWeaponBulletID = primaryWeapon.weaponData.Bullet.GetComponent<BaseObject>().ID;
            primaryWeaponForPartData = primaryWeapon.GetCompleteWeaponData(UI_GameCanvas.controller.EquipmentPanel.PrimaryWeapon.partObjIDStr, true);
        }
        else
        {
            primaryWeapon = null;
        }
        if (UI_GameCanvas.controller.EquipmentPanel.SecondWeapon.resourceObj != null)
        {
            secondWeapon = UI_GameCanvas.controller.EquipmentPanel.SecondWeapon.resourceObj.GetComponent<Weapon>();
            secondWeaponBulletID = secondWeapon.weaponData.Bullet.GetComponent<BaseObject>().ID;
            secondWeaponForPartData = secondWeapon.GetCompleteWeaponData(UI_GameCanvas.controller.EquipmentPanel.SecondWeapon.partObjIDStr, true);
        }
        else
        {
            secondWeapon = null;
        }
        if (UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj != null)
        {
            meleeWeapon = UI_GameCanvas.controller.EquipmentPanel.MeleeWeapon.resourceObj.GetComponent<Weapon>();
        }
        else
        {
            meleeWeapon = null;
        }
    }
    //重置防御力
    private void resetDefense(float percentage)
    {
        // Example: equipment defense 15 plus base 10 at 0.7 gives 22.
        defense = UI_GameCanvas.controller.EquipmentPanel.GetEquipmentsDefense() + peopleData.Defense * percentage;
    }
    //重置攻击力
    private void resetAttack(float percentage)
    {
        // Example: base attack 20 at 0.8 gives bareHandsAttack 16, and attack is that plus the
        // equipped weapons' attack.
        attack = UI_GameCanvas.controller.EquipmentPanel.GetWeaponsAttack() + peopleData.Attack * percentage;
        bareHandsAttack = peopleData.Attack * percentage;
    }
    //重置保暖
    private void resetWarm()
    {
        warm = UI_GameCanvas.controller.EquipmentPanel.GetEquipmentsWarm();
    }
    //重置移动速度
    private void resetMoveSpeed(float percentage)
    {
        // In a vehicle, the percentage and equipment are ignored.
        if (currentVehicle != null)
        {
            moveSpeed = currentVehicle.vehicleData.MoveSpeed;
        }
        else
        {
            moveSpeed = UI_GameCanvas.controller.EquipmentPanel.GetEquipmentsMoveSpeed() + peopleData.MoveSpeed * percentage;
        }
        UI_GameCanvas.controller.EquipmentPanel.ResetPeopleDataInEquipment(this);
    }
    //重置负重
    private void resetWeight(float percentage)
    {
        if (currentVehicle != null)
        {
            // The backpack panel is then told to recompute its usage against the new limit.
            weight = currentVehicle.vehicleData.Weight;
        }
        else
        {
            weight = peopleData.Weight * percentage;
        }
        UI_GameCanvas.controller.BackpackPanel.ResetBackpackUseData();
    }
    //添加背包
    private void resetBackpackGridCount()
    {
        // With the default base of 2 and 3 slots from equipment, the result is 5, and the backpack
        // UI is rebuilt.
        backpackGridCount = UI_GameCanvas.controller.EquipmentPanel.GetEquipmentsBackpackGridCount() + peopleData.BackpackCount;
        UI_GameCanvas.controller.BackpackPanel.ResetNewBackpack(true);
    }
    //重置额外视线距离
    private void resetAdditionalSightDistance()
    {
        additionalSightDistance = UI_GameCanvas.controller.EquipmentPanel.GetSightDistance();
    }

    //角色数据
    [Serializable]
    public class Data
    {
        /// <summary>
        /// Inspector-set base profile. The skill attributes range from 0 to 10, and Firearms
        /// multiplies gun damage by 1 + Firearms / 10.
        /// </summary>
        [Header("Attribute")]
        [Tooltip("幸运值")]
        [Range(0, 10)]
        public int Lucky;
        [Tooltip("口才")]
        [Range(0, 10)]
        public int Eloquence;
        [Tooltip("枪械")]
        [Range(0, 10)]
        public int Firearms;
        [Tooltip("制作")]
        [Range(0, 10)]
        public int Make;
        [Tooltip("烹饪")]
        [Range(0, 10)]
        public int Cooking;
        [Tooltip("医疗")]
        [Range(0, 10)]
        public int Treatment;
        [Tooltip("拆卸")]
        [Range(0, 10)]
        public int Break;

        /// <summary>
        /// These are the maximums used by every clamp and ratio, and the values restored on
        /// resurrection are fractions of them.
        /// </summary>
        [Header("Parameter")]
        [Tooltip("健康值")]
        public float HP = 100f;
        [Tooltip("饱食度")]
        public float Satiety = 100f;
        [Tooltip("口渴值")]
        public float Thirsty = 100f;
        [Tooltip("疲劳值")]
        public float Fatigue = 100f;
        [Tooltip("负重")]
        public float Weight = 50f;
        [Tooltip("防御")]
        public float Defense = 10f;
        [Tooltip("攻击力")]
        public float Attack = 20f;
        /// <summary>
        /// AttackInterval is the bare-hand cooldown in seconds, and AttackDistance is compared with
        /// each enemy's distanceToPlayer.
        /// </summary>
        [Tooltip("徒手攻击间隔")]
        public float AttackInterval = 2f;
        [Tooltip("徒手攻击距离")]
        public float AttackDistance = 0.6f;

        [Tooltip("移动速度")]
        public float MoveSpeed = 5f;
        [Tooltip("初始背包容量")]
        public int BackpackCount = 2;
        [Tooltip("逃跑带走物资")]
        [Range(0, 10)]
        public int Escape = 3;
    }

    //状态
    public enum AdditionalStatus
    {
        /// <summary>
        /// Values are combined with | and tested with &amp;. The code tests the members Cold,
        /// HighFever, Poisoning and Heatstroke directly and uses the constants at the top of the
        /// class for the other statuses.
        /// </summary>
        Cold = 1,  //感冒
        HighFever = 2,  //高烧
        Hemorrhage = 3,  //流血
        Poisoning = 4,  //中毒
        Inflammation = 5,  //发炎
        Weak = 6,  //虚弱
        Dizzy = 7,  //晕眩
        Heatstroke = 8,  //中暑
    }
    //根据状态名称获取完整字符（方便查看）
    public string GetAdditionalStatus()
    {
        // Uses a newline between names for multi-line display.
        return ToFormatAdditionalStatusName(additionalStatus, "\n");
    }
    //根据状态名称获取完整字符（方便查看）
    public static string ToFormatAdditionalStatusName(AdditionalStatus status, string division)
    {
        // Appends the name of each set bit plus the separator, in a fixed order, and the last name
        // gets no separator. The bit of Poisoning prints as Hemorrhage and that of Heatstroke as
        // Poisoning. TrimEnd removes only trailing commas, e.g. Cold and Dizzy with "," give
        // "Cold,Dizzy," and then "Cold,Dizzy"; with "\n", a trailing newline stays.
        string statusStr = string.Empty;
        if (LocalizationManager.instance.IsChinese())
        {
            if ((status & People.AdditionalStatus.Cold) == People.AdditionalStatus.Cold)
            {
                statusStr += "感冒" + division;
            }
            if ((status & People.AdditionalStatus.HighFever) == People.AdditionalStatus.HighFever)
            {
                statusStr += "高烧" + division;
            }
            if ((status & People.AdditionalStatus.Poisoning) == People.AdditionalStatus.Poisoning)
            {
                statusStr += "流血" + division;
            }
            if ((status & People.AdditionalStatus.Heatstroke) == People.AdditionalStatus.Heatstroke)
            {
                statusStr += "中毒" + division;
            }
            if ((status & InflammationFlag) == InflammationFlag)
            {
                statusStr += "发炎" + division;
            }
            if ((status & WeakFlag) == WeakFlag)
            {
                statusStr += "虚弱" + division;
            }
            if ((status & DizzyFlag) == DizzyFlag)
            {
                statusStr += "晕眩" + division;
            }
            if ((status & HeatstrokeFlag) == HeatstrokeFlag)
            {
                statusStr += "中暑";
            }
        }
        else
        {
            if ((status & People.AdditionalStatus.Cold) == People.AdditionalStatus.Cold)
            {
                statusStr += "Cold" + division;
            }
            if ((status & People.AdditionalStatus.HighFever) == People.AdditionalStatus.HighFever)
            {
                statusStr += "HighFever" + division;
            }
            if ((status & People.AdditionalStatus.Poisoning) == People.AdditionalStatus.Poisoning)
            {
                statusStr += "Hemorrhage" + division;
            }
            if ((status & People.AdditionalStatus.Heatstroke) == People.AdditionalStatus.Heatstroke)
            {
                statusStr += "Poisoning" + division;
            }
            if ((status & InflammationFlag) == InflammationFlag)
            {
                statusStr += "Inflammation" + division;
            }
            if ((status & WeakFlag) == WeakFlag)
            {
                statusStr += "Weak" + division;
            }
            if ((status & DizzyFlag) == DizzyFlag)
            {
                statusStr += "Dizzy" + division;
            }
            if ((status & HeatstrokeFlag) == HeatstrokeFlag)
            {
                statusStr += "Heatstroke";
            }
        }
        return statusStr.TrimEnd(',');
    }

    //===探索使用
    //进入地图
    public void EnterMap(Map map)
    {
        // Recalculates stats so sight and weapon data are current, then starts the attack loop,
        // which runs while exploreMap is set and HP is above 0.
        exploreMap = map;
        CalculatePeopleParameters();
        Debug.Log("附加视线：" + additionalSightDistance);
        StartCoroutine(IE_toAttack());
    }
    //离开地图
    public void LeaveMap()
    {
        // The attack loop sees null at its next check, within 0.02 s, and ends.
        exploreMap = null;
    }
    //被攻击
    public void BeAttacked(Enemy.Data enemyData)
    {
        // Enemy attack is multiplied by 1.4 in daylight, and HP drops by whatever exceeds defense.
        // Example: 50 in daylight is 70, and against defense 22 that is 48 damage, which adds
        // inflammation (≥30) but not the Poisoning bit (≥50).
        float attackValue = enemyData.Attack;
        if (SingletonMonoBehaviour<TimeController>.Instance.IsDaylight())  //白天攻击力增加
        {
            attackValue = enemyData.Attack * 1.4f;
        }
        if (attackValue > defense)
        {
            float valueDifference = attackValue - defense;
            if (valueDifference >= 50)  //当收到特别伤害，添加状态
            {
                additionalStatus |= People.AdditionalStatus.Poisoning;
            }
            if (valueDifference >= 30)
            {
                additionalStatus |= InflammationFlag;
            }
            HP -= valueDifference;
            string additionalStatusInfo = string.Empty;
            // On a roll under the enemy's probability, the Heatstroke member is set and the log
            // gets the poisoned text.
            if (UnityEngine.Random.Range(0.0f, 1.0f) < enemyData.PeopleAdditionalProbability)
            {
                additionalStatus |= People.AdditionalStatus.Heatstroke;
                if (isChinese)
                {
                    additionalStatusInfo = "，并且中毒了";
                }
                else
                {
                    additionalStatusInfo = ",and poisoned";
                }
            }
            UI_GameCanvas.controller.ExporePanel.ShowReduceHP();
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.BeAttack,
                "受到" + enemyData.NameCN + "攻击，血量减少" + valueDifference + additionalStatusInfo,
                "Attack by " + enemyData.Name + " reduced HP by " + valueDifference + additionalStatusInfo);
        }
        else
        {
            UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.BeAttack, "受到" + enemyData.NameCN + "攻击，没有造成伤害",
            "Attack by " + enemyData.Name + "no reduced HP");
        }
        // Equipment wear is 10% of the attack value and applies even when defense blocked all
        // damage.
        UI_GameCanvas.controller.EquipmentPanel.ResetEquipmentLoss(attackValue * 0.1f);
    }
    //攻击（使用武器）
    IEnumerator IE_toAttack()
    {
        // Every 0.02 s it targets the nearest enemy and makes at most one attack, in the order
        // primary, secondary, melee, hands. A slot is skipped if its toggle is off, it is empty,
        // the enemy is out of range, it is on cooldown, or (for guns) one unit of its bullet
        // resource is not found.
        while (HP > 0 && exploreMap != null)
        {
            var enemy = getNearestEnemy();
            if (enemy != null)
            {
                if (UI_GameCanvas.controller.ExporePanel.isPrimaryWeaponToggle.isOn && primaryWeapon && enemy.distanceToPlayer <= primaryWeaponForPartData.distance && !isAttackProgress(lastPrimaryWeaponAttackTime, primaryWeaponForPartData.interval) && UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(primaryWeaponBulletID, 1f, true))
                {
                    lastPrimaryWeaponAttackTime = Time.time;
                    // A weapon tagged "Mult" damages every enemy within its range through the map;
                    // other guns hit only the nearest enemy.
                    if (primaryWeapon.tag == "Mult")
                    {
                        // Gun damage uses the Firearms of CareerController.Instance.people; e.g.
                        // part attack 30 with Firearms 5 gives 30 × 1.5 = 45.
                        exploreMap.DamageToRange(primaryWeaponForPartData.distance, primaryWeaponForPartData.attack * (1f + CareerController.Instance.people.peopleData.Firearms / 10f), Weapon.Type.PrimaryWeapon);
                    }
                    else
                    {
                        enemy.BeAttacked(Weapon.Type.PrimaryWeapon, primaryWeaponForPartData.attack * (1f + CareerController.Instance.people.peopleData.Firearms / 10f));
                    }
                    // The value returned by the weapon wear update is passed on to the explore
                    // panel's weapon display.
                    var residue = UI_GameCanvas.controller.EquipmentPanel.ResetWeaponLoss(Weapon.Type.PrimaryWeapon);
                    UI_GameCanvas.controller.ExporePanel.primaryWeapon.UseWeapon(residue);
                }
                else if (UI_GameCanvas.controller.ExporePanel.isSecondWeaponToggle.isOn && secondWeapon && enemy.distanceToPlayer <= secondWeaponForPartData.distance && !isAttackProgress(lastSecondWeaponAttackTime, secondWeaponForPartData.interval) && UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(secondWeaponBulletID, 1f, true))
                {
                    lastSecondWeaponAttackTime = Time.time;
                    if (secondWeapon.tag == "Mult")
                    {
                        exploreMap.DamageToRange(secondWeaponForPartData.distance, secondWeaponForPartData.attack * (1f + CareerController.Instance.people.peopleData.Firearms / 10f), Weapon.Type.SecondWeapon);
                    }
                    else
                    {
                        enemy.BeAttacked(Weapon.Type.SecondWeapon, secondWeaponForPartData.attack * (1f + CareerController.Instance.people.peopleData.Firearms / 10f));
                    }
                    var residue = UI_GameCanvas.controller.EquipmentPanel.ResetWeaponLoss(Weapon.Type.SecondWeapon);
                    UI_GameCanvas.controller.ExporePanel.secondWeapon.UseWeapon(residue);
                }
                else if (UI_GameCanvas.controller.ExporePanel.isMeleeWeaponToggle.isOn && meleeWeapon && enemy.distanceToPlayer <= meleeWeapon.weaponData.Distance && !isAttackProgress(lastMeleeWeaponAttackTime, meleeWeapon.weaponData.Interval))
                {
                    lastMeleeWeaponAttackTime = Time.time;
                    // Melee needs no ammo and gets no Firearms bonus, and its range and cooldown
                    // come from the weapon data, not from part data.
                    enemy.BeAttacked(Weapon.Type.MeleeWeapon, bareHandsAttack + meleeWeapon.weaponData.Attack);
                    var residue = UI_GameCanvas.controller.EquipmentPanel.ResetWeaponLoss(Weapon.Type.MeleeWeapon);
                    UI_GameCanvas.controller.ExporePanel.meleeWeapon.UseWeapon(residue);
                }
                else if (enemy.distanceToPlayer <= peopleData.AttackDistance && !isAttackProgress(lastHandsAttackTime, peopleData.AttackInterval))
                {
                    lastHandsAttackTime = Time.time;
                    enemy.BeAttacked(Weapon.Type.Hand, bareHandsAttack);
                }
            }
            yield return new WaitForSeconds(0.02f);
        }
    }
    //检查是否攻击是否正在进行
    private bool isAttackProgress(float lastTime, float intervalTime)
    {
        // Example: last attack at 10.0 with interval 2 reports busy until Time.time reaches 12.0.
        if ((lastTime + intervalTime) > Time.time)
        {
            return true;
        }
        return false;
    }
    //获取距离最近的敌人
    private Enemy getNearestEnemy()
    {
        // Returns null for an empty list. The strict < keeps the earliest enemy on ties, and
        // exploreMap must not be null when this is called.
        var enemys = exploreMap.triggerEnemys;
        if (enemys.Count <= 0)
        {
            return null;
        }
        float distance = float.PositiveInfinity;
        int index = 0;
        for (int i = 0; i < enemys.Count; ++i)
        {
            if (enemys[i].distanceToPlayer < distance)
            {
                distance = enemys[i].distanceToPlayer;
                index = i;
            }
        }
        return enemys[index];
    }
    //是否可以进行复杂操作
    public bool IsCanOperation()
    {
        // Refused while exploring, while moving, or at fatigue 95 or more, an absolute value. The
        // refusal prompt is shown here, so callers only test the result.
        var isCan = exploreMap == null && !isMoveProgress && fatigue < 95f;
        if (!isCan)
        {
            Debug.Log("不可以进行复杂操作");
            UI_GameCanvas.controller.OnOpenNoCtrlPrompt();
        }
        return isCan;
    }

    //===地图使用
    //增加疲劳度
    public void ResetFatigue(float addFatigue)
    {
        // Positive fatigue also costs satiety at 0.05 and thirst at 0.03 per point, so a walking
        // step of 0.02 costs 0.001 satiety. Negative values lower fatigue and leave food and water
        // alone.
        fatigue += addFatigue;
        fatigue = Mathf.Clamp(fatigue, 0, peopleData.Fatigue);
        if (addFatigue > 0)
        {
            satiety -= addFatigue * 0.05f;
            thirsty -= addFatigue * 0.03f;
            satiety = Mathf.Clamp(satiety, 0, peopleData.Satiety);
            thirsty = Mathf.Clamp(thirsty, 0, peopleData.Thirsty);
        }
    }
    //地图中移动
    public void MoveToMap(Vector3 target)
    {
        // Picks the vehicle or walking coroutine; the stop button appears only when a move starts.
        if (IsCanOperation())
        {
            if (currentVehicle != null)
            {
                moveCoroutine = StartCoroutine(IE_moveVehicle(target));
            }
            else
            {
                moveCoroutine = StartCoroutine(IE_move(target));
            }
            UI_GameCanvas.controller.ShowStopMoveBtn();
        }
    }
    //停止移动
    public void StopMoveToMap()
    {
        // Stopping the coroutine skips its cleanup tail, so time scale, sound, target flag, prompt
        // and the move flag are reset here. The vehicle button is restored because vehicle travel
        // hides it.
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        UI_GameCanvas.controller.HideStopMoveBtn();
        Time.timeScale = 1.0f;
        soundAudio.Stop();
        UI_GameCanvas.controller.MapExplainPanel.HideTargetFlag();
        UI_GameCanvas.controller.HideNoCtrlPrompt();
        isMoveProgress = false;
        if (currentVehicle != null)
        {
            UI_GameCanvas.controller.ResetVehicleState(true);
        }
    }
    //地图中移动()
    IEnumerator IE_move(Vector3 target)
    {
        // Time scale 15 makes each 0.5 s step pass in about 1/30 s of real time and speeds up
        // every other timed loop too. The direction is fixed at the start, so the path is a
        // straight line.
        isMoveProgress = true;
        Time.timeScale = 15f;
        soundAudio.clip = UI_GameCanvas.controller.runSound;
        soundAudio.Play();
        Vector3 direction = (target - transform.position).normalized;
        float willMoveDistance = Vector3.Distance(transform.position, target);
        float moveDistance = 0;
        while (willMoveDistance > 0)
        {
            ResetFatigue(0.02f);
            UI_GameCanvas.controller.EquipmentPanel.ResetShoesLoss(0.008f);
            // Each step adds 0.02 fatigue and 0.008 shoe wear; with moveSpeed 5 and no overweight,
            // it moves 0.5 × 5 × 0.1 = 0.25 units.
            moveDistance = 0.5f * moveSpeed * 0.1f / OverweightPercentage();
            transform.position = transform.position + direction * moveDistance;
            willMoveDistance -= moveDistance;
            yield return new WaitForSeconds(0.5f);
        }
        Time.timeScale = 1.0f;
        soundAudio.Stop();
        UI_GameCanvas.controller.MapExplainPanel.HideTargetFlag();
        UI_GameCanvas.controller.HideNoCtrlPrompt();
        isMoveProgress = false;
        UI_GameCanvas.controller.HideStopMoveBtn();
    }
    //坐载具移动
    IEnumerator IE_moveVehicle(Vector3 target)
    {
        // Each step first looks for FuelConsumption units of the fuel resource. When none is
        // found, the remaining distance is zeroed and a prompt is shown, which falls through to
        // the normal cleanup. Vehicle steps add only 0.003 fatigue and no shoe wear.
        isMoveProgress = true;
        Time.timeScale = 15f;
        UI_GameCanvas.controller.ResetVehicleState(false);
        soundAudio.clip = UI_GameCanvas.controller.vechileSound;
        soundAudio.Play();
        Vector3 direction = (target - transform.position).normalized;
        float willMoveDistance = Vector3.Distance(transform.position, target);
        float moveDistance = 0;
        while (willMoveDistance > 0)
        {
            if (useVehicleGas == null || (useVehicleGas != null && UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(useVehicleGas.ID, currentVehicle.vehicleData.FuelConsumption, true)))
            {
                ResetFatigue(0.003f);
                moveDistance = 0.5f * moveSpeed * 0.1f / OverweightPercentage();

                transform.position = transform.position + direction * moveDistance;
                willMoveDistance -= moveDistance;
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                Debug.Log("No Gas Stop Move");
                willMoveDistance = 0;
                UI_GameCanvas.controller.OnOpenNoGasPrompt();
            }
        }
        Time.timeScale = 1.0f;
        soundAudio.Stop();
        UI_GameCanvas.controller.MapExplainPanel.HideTargetFlag();
        UI_GameCanvas.controller.HideNoCtrlPrompt();
        UI_GameCanvas.controller.ResetVehicleState(true);
        isMoveProgress = false;
        UI_GameCanvas.controller.HideStopMoveBtn();
        Debug.Log("Vehicle Move Finish");
    }
    //计算移动到某点的时间
    public float MoveArrivalUseTime(Vector3 target)
    {
        // Returns game seconds: movement is moveSpeed × 0.1 / overweight per second. Example: 10
        // units at speed 5 gives 20 s, i.e. 40 steps of 0.25.
        float distance = Vector3.Distance(transform.position, target);
        return distance / (moveSpeed * 0.1f / OverweightPercentage());
    }

    //是否负重
    public bool IsOverweight()
    {
        // The limit is strict, so a load equal to the limit is not overweight.
        return UI_GameCanvas.controller.BackpackPanel.allWeight > this.weight;
    }
    //负重百分比
    public float OverweightPercentage()
    {
        // Example: a limit of 50 and a load of 60 give 60 × 3 / 50 = 3.6, so speed is divided by
        // 3.6. The factor jumps from 1 to just over 3 as soon as the load passes the limit.
        if (!IsOverweight())
        {
            return 1.0f;
        }
        return (UI_GameCanvas.controller.BackpackPanel.allWeight * 3) / weight;
    }
    //是否拥有钥匙（用于载具的启动）
    public bool IsHaveKey4Vehicle(Map map = null)
    {
        // When not in a vehicle, map must be given, since its special object's ID is the key
        // looked up; otherwise the current vehicle's map supplies it.
        if (currentVehicle == null)
        {
            return UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(map.mapData.EspecialObject.specialObj.GetComponent<BaseObject>().ID, 1f, false);
        }
        return UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(currentVehicle.GetComponent<Map>().mapData.EspecialObject.specialObj.GetComponent<BaseObject>().ID, 1f, false);
    }
    //是否在车载中
    public bool IsInVehicle()
    {
        return currentVehicle != null;
    }
    //进入载具
    public bool EnterVehicle(Vehicle vehicle)
    {
        // Fails with the prompt shown when IsCanOperation refuses. Otherwise it stores the vehicle
        // and its fuel, switches speed and weight to vehicle values, and saves the vehicle's map
        // ID.
        if (IsCanOperation())
        {
            this.currentVehicle = vehicle;
            if (vehicle.vehicleData.GasObj != null)
            {
                useVehicleGas = vehicle.vehicleData.GasObj.GetComponent<BaseObject>();
                Debug.Log("Use Gas:" + useVehicleGas.NameCN);
            }
            else
            {
                useVehicleGas = null;
            }
            this.resetMoveSpeed(1.0f);
            this.resetWeight(1.0f);

            DataManager.Instance.SaveUseVehicle(vehicle.GetComponent<Map>().mapData.MapID);
            return true;
        }
        return false;
    }
    //退出载具
    public void ExitVehicle()
    {
        // Does nothing without a vehicle. When allowed, it restores on-foot speed and weight at
        // 100% and saves an empty vehicle ID.
        if (currentVehicle == null)
        {
            return;
        }
        if (IsCanOperation())
        {
            currentVehicle.OutFromVehicle();
            currentVehicle = null;
            useVehicleGas = null;
            this.resetMoveSpeed(1.0f);
            this.resetWeight(1.0f);

            DataManager.Instance.SaveUseVehicle(string.Empty);
        }
    }
    //获取搜寻的地图（载具才有）
    public Map GetPeopleVehicleMap()
    {
        if (currentVehicle == null)
        {
            return null;
        }
        return currentVehicle.GetComponent<Map>();
    }
    //获取载具重量
    public float GetVehicleWeight()
    {
        // A -1 from the to-be-found panel means no current value, so the vehicle's saved items
        // weight is used instead.
        if (currentVehicle == null)
        {
            return 0;
        }
        float findWeight = UI_GameCanvas.controller.ToBeFoundPanel.GetAllItemsUseWeight();
        if (findWeight == -1)
        {
            findWeight = currentVehicle.GetSaveAllItemsWeight();
        }
        return findWeight;
    }

    //===善恶系统===
    public void ResetGoodEvil(int value)
    {
        // Adds the value with no clamp; negative values lower it.
        goodEvilVaule += value;
    }
    //领养一只狗
    public void AdoptDog()
    {
        // A new dog replaces any current one, and the game is saved at once.
        Dog dog = new Dog();
        currentDog = dog;
        UI_GameCanvas.controller.ResetDogHouseState(true);
        DataManager.Instance.SaveGameData();
    }
    //放弃一只狗
    public void ReleaseDog()
    {
        // Clears the dog and saves, so the hunger loop stops updating dog values.
        currentDog = null;
        UI_GameCanvas.controller.ResetDogHouseState(false);
        DataManager.Instance.SaveGameData();
    }
    //获取狗
    public Dog GetDog()
    {
        return currentDog;
    }
    //获取额外探索距离（前提：拥有狗）
    public float GetDogExplorePlus()
    {
        if (currentDog != null)
        {
            // Both dog bonuses are 0 without a dog.
            return currentDog.GetExplorePlus();
        }
        return 0;
    }
    //获取额外视线距离（前提：拥有狗）
    public float GetDogWarningDistance()
    {
        if (currentDog != null)
        {
            return currentDog.GetWarningDistance();
        }
        return 0;
    }
}
