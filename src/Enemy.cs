/*
 * Runs one enemy encounter on the explore panel. InitEnemy stores the map and the target person,
 * resets HP from enemyData and starts IE_Move. IE_Move closes the distance while sliding the
 * RectTransform down, then hands off to IE_Attack, which strikes the person every interval while
 * HP stays above zero. Player hits arrive through BeAttacked, which subtracts damage and logs it.
 * At zero HP it calls dead, which rolls drops, unregisters the enemy from the map and task
 * controller, and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// One possible drop: the prefab, how many, and the chance from 0 to 1 that dead adds it to the
    /// map.
    /// </summary>
    [System.Serializable]
    public class DropResource
    {
        public GameObject dropObj;
        public float count;
        public float probability;
    }

    [System.Serializable]
    public class Data
    {
        [Header("Base")]
        [Tooltip("角色名称")]
        public string Name;
        public string NameCN;

        [Tooltip("被攻击人物增加附加状态的几率")]
        public float PeopleAdditionalProbability;

        [Tooltip("掉落的资源")]
        public DropResource[] DropResources;

        [Header("Parameter")]
        [Tooltip("健康值")]
        public float HP = 100;

        [Tooltip("防御")]
        public float Defense = 2;

        [Tooltip("攻击力")]
        public float Attack = 3;

        [Tooltip("移动速度")]
        public float MoveSpeed = 1.2f;

        [Tooltip("开始攻击距离")]
        public float AttackDistance = 1;

        [Tooltip("攻击间隔")]
        public float AttackInterval = 3;
       
    }

    public Enemy.Data enemyData;

    /// <summary>
    /// Live health, copied from enemyData.HP in InitEnemy so the data keeps its starting value.
    /// </summary>
    private float HP;

    private People people;

    private Map exploreMap;

    private RectTransform rectTF;

    /// <summary>
    /// Remaining distance, counted down by IE_Move until it reaches enemyData.AttackDistance.
    /// </summary>
    [HideInInspector]
    public float distanceToPlayer;

    public void InitEnemy(float distance, Map map,People p)
    {
        Debug.Log("Find Enemy "+ enemyData.NameCN + ":" + distance);

        people = p;

        HP = enemyData.HP;

        rectTF = this.transform.GetComponent<RectTransform>();
        // Starts the sprite at the top of the panel; IE_Move only moves it once the distance is 25
        // or less.
        rectTF.localPosition = new Vector2(0, 250);

        distanceToPlayer = distance;

        exploreMap = map;

        StartCoroutine(IE_Move());
      
    }


    IEnumerator IE_Move()
    {
        // Speed is read once, so a day/night change during the approach has no effect; daylight
        // makes enemies 30% faster, e.g. 1.2 becomes 1.56.
        float moveSpeed = enemyData.MoveSpeed;
        //计算昼夜影响
        if(DRADELIX.SingletonMonoBehaviour<TimeController>.Instance.IsDaylight()==true)
        {
            moveSpeed = enemyData.MoveSpeed*1.3f;
        }        

        if (distanceToPlayer <= 25)
        {
            // Maps distance 25..0 to y 250..-250, 20 units per distance step; e.g. distance 10
            // gives y -50.
            rectTF.localPosition = new Vector2(0, distanceToPlayer * 20 - 250);
        }

        while (distanceToPlayer > enemyData.AttackDistance)
        {   
            // Each 0.02 s tick removes moveSpeed*0.04, twice moveSpeed per second of scaled time;
            // at 1.2 that is 0.048 per tick.
            distanceToPlayer -= moveSpeed*0.04f;

            if (distanceToPlayer <= 25)
            {
                rectTF.localPosition = new Vector2(0, distanceToPlayer * 20 - 250);
            }

            yield return new WaitForSeconds(0.02f);
        }

         // Reached at or below AttackDistance, immediately if the enemy started that close.
         StartCoroutine(IE_Attack());
    }

    IEnumerator IE_Attack()
    {
        // Daylight shortens the interval by 20%, e.g. 3 s becomes 2.4 s; read once when attacking
        // starts.
        float attackInterval = enemyData.AttackInterval;
        //计算昼夜影响
        if (DRADELIX.SingletonMonoBehaviour<TimeController>.Instance.IsDaylight() == true)
        {
            attackInterval = enemyData.AttackInterval *0.8f;
        }

            while (HP>0)
        {
            // The first strike lands on arrival, then one per interval, until HP drops to zero or
            // Destroy stops the coroutine.
            people.BeAttacked(enemyData);
            yield return new WaitForSeconds(attackInterval);
        }
    }

    private void dead()
    {
        UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.EnemyDied, enemyData.NameCN + " 被打死了！", enemyData.Name + " is Dead!");

        Debug.Log("Kill "+enemyData.Name);
        //击杀后 掉落资源
        for (int a = 0; a < enemyData.DropResources.Length; a++)
        {
            // Each drop is rolled independently; probability 0 never drops and 0.25 drops about
            // one time in four.
            if(Random.Range(0f,1f) < enemyData.DropResources[a].probability)
            {
                exploreMap.AddResourceToFound(enemyData.DropResources[a].dropObj, enemyData.DropResources[a].count);
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.FindResource,"发现："  + enemyData.DropResources[a].dropObj.GetComponent<BaseObject>().NameCN + "x" + enemyData.DropResources[a].count,"Find:" + enemyData.DropResources[a].dropObj.GetComponent<BaseObject>().NameEN + "x" + enemyData.DropResources[a].count);
            }
        }

        // Unregistered before Destroy, which Unity carries out at the end of the frame.
        exploreMap.triggerEnemys.Remove(this);
        TaskController.Instance.OnEnemyDead(this);
        
        //销毁
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 是否可以破除防御
    /// </summary>
    /// <param name="playerAttack"></param>
    /// <returns></returns>
    public bool IsCanDamage(float playerAttack)
    {
        // Stricter than BeAttacked's own check: Defense 2 needs attack above 2.6 here, but only
        // above 2 there.
        return playerAttack > enemyData.Defense*1.3f;
    }


    private void beAttackLog(Weapon.Type weaponType,float reduceHp)
    {
        switch(weaponType)
        {
            case Weapon.Type.PrimaryWeapon:
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.Attack, "使用主武器攻击，"+enemyData.NameCN+"血量减少" + reduceHp.ToString("F2"), "Primary Weapon Attack,"+enemyData.Name+ "reduce HP " +reduceHp.ToString("F2"));
                break;

            case Weapon.Type.SecondWeapon:
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.Attack, "使用副武器攻击，"+enemyData.NameCN+"血量减少" + reduceHp.ToString("F2"), "Second Weapon Attack,"+enemyData.Name+ "reduce HP " +reduceHp.ToString("F2"));                            
                break;

            case Weapon.Type.MeleeWeapon:
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.Attack, "使用近战武器攻击，"+enemyData.NameCN+"血量减少" + reduceHp.ToString("F2"), "Mellee Weapon Attack,"+enemyData.Name+ "reduce HP " +reduceHp.ToString("F2"));
                break;

            case Weapon.Type.Hand:
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.Attack, "徒手攻击，"+enemyData.NameCN+"血量减少" + reduceHp.ToString("F2"), "Bare Hands Attack,"+enemyData.Name+ "reduce HP " +reduceHp.ToString("F2"));
                break;

            case Weapon.Type.Throw:
                UI_GameCanvas.controller.ExporePanel.AddTriggerEvent(UI_ExplorePanel.LogType.Attack, "投掷攻击，"+enemyData.NameCN+"血量减少" + reduceHp.ToString("F2"), "Throw Attack,"+enemyData.Name+ "reduce HP " +reduceHp.ToString("F2"));
                break;

        }

    }


    /// <summary>
    /// 被攻击
    /// </summary>
    public void BeAttacked(Weapon.Type weaponType,float playerAttack)
    {
        // Hits at or below Defense do nothing and log nothing; otherwise the excess is removed,
        // e.g. attack 5 against Defense 2 takes 3 HP.
        if (playerAttack > enemyData.Defense)
        {
            float reduceHp = playerAttack - enemyData.Defense;
            HP -= reduceHp;

            //生成log
            beAttackLog(weaponType,reduceHp);

            // HP can go negative; dead runs at zero or below.
            if (HP <= 0)
            {
                dead();
            }
        }
        
    }
}
