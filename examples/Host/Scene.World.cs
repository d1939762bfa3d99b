// The scene's World: the map the player walks on, with the characters and one map of each type.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public partial class Scene
    {
        /// <summary>
        /// A default-valued SpecialObject, used wherever a map, resource or enemy gets no Need.
        /// </summary>
        private static Map.SpecialObject None() { return new Map.SpecialObject(); }

        /// <summary>
        /// The Car and Cave each need one key with reduce false. The Stranger needs one Can with
        /// reduce true.
        /// </summary>
        private Map.SpecialObject Need(string id, int count, bool reduce)
        {
            return new Map.SpecialObject { specialObj = P(id), needCount = count, isSpecialObjReduce = reduce };
        }

        /// <summary>
        /// Every resource built here gets an empty SpecialObject from None.
        /// </summary>
        private Map.ResourcesToBeFound Res(string id, float count, float probability)
        {
            return new Map.ResourcesToBeFound { resourceObj = P(id), count = count, probability = probability, specialObject = None() };
        }

        /// <summary>
        /// Adds an Image and a Button so that the OnClick at the end finds one. The data starts
        /// with empty arrays rather than null, ExploreSpentTime 0 and CoolingTime 30, so set only
        /// has to replace what a map uses. The explain text joins the name with the enum's text,
        /// for example "Forest: Normal".
        /// </summary>
        private Map MapObj(GameObject world, string id, string name, string nameCN, Map.Type type, float x, float y, Action<Map.Data> set = null)
        {
            var go = Child(world, id);
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            go.transform.localPosition = new Vector3(x, y, 0);
            var map = go.AddComponent<Map>();
            map.mapData = new Map.Data
            {
                Name = name, NameCN = nameCN, type = type, MapID = id, MapExplain = name + ": " + type, MapExplainCN = nameCN + "：" + type,
                EspecialObject = None(), ResourcesToBeFounds = new Map.ResourcesToBeFound[0], ContainerBeFounds = new Map.ContainerBeFound[0],
                OtherPeopleBeFounds = new Map.OtherPeopleBeFound[0], EnemysToBeFounds = new Map.EnemyToBeFound[0], Tasks = new Task[0],
                ExploreSpentTime = 0, CoolingTime = 30,
            };
            // set runs before Fill and before the labels are made, so Fill sees the finished data.
            if (set != null) set(map.mapData);
            map.mapNameENTxt = Label(go, "mapNameENTxt", name);
            map.mapNameCNTxt = Label(go, "mapNameCNTxt", nameCN);
            // Exactly one name label is enabled: the CN label on a Chinese system, the EN label
            // otherwise.
            map.mapNameCNTxt.enabled = L("cn", "en") == "cn";
            map.mapNameENTxt.enabled = !map.mapNameCNTxt.enabled;
            Fill(map);
            OnClick(go, map.OnMapClick);
            return map;
        }

        /// <summary>
        /// Each task object is a child named Task plus its id, placed under the given parent. The
        /// award defaults to 0, and only T4 passes a value, 5, along with a GoodEvil of 2.
        /// </summary>
        private Task TaskObj(GameObject parent, string id, string name, string nameCN, Task.Type type, int goodEvil, (string id, float count)[] targets, (string id, float count)[] rewards, int award = 0)
        {
            var task = Child(parent, "Task" + id).AddComponent<Task>();
            task.taskData = new Task.Data
            {
                TaskID = id, type = type, Name = name, NameCN = nameCN, Describe = name, DescribeCN = nameCN, GoodEvilValue = goodEvil, AwardGoodEvilVaule = award,
                Targets = Array.ConvertAll(targets, t => new Task.TaskTarget { TargetObj = P(t.id), TargetCount = t.count }),
                Rewards = Array.ConvertAll(rewards, r => new Task.TaskReward { RewardObj = P(r.id), RewardCount = r.count }),
            };
            return task;
        }

        /// <summary>
        /// Characters start inactive. Each resource tuple becomes one InitResource entry, and the
        /// AudioSource added here is collected in BuildWorld.
        /// </summary>
        private GameObject Character(GameObject world, string name, People.Data data, params (string id, float count)[] resources)
        {
            var go = Child(world, name, false);
            go.AddComponent<People>().peopleData = data;
            go.AddComponent<InitResource>().dataInitResources = Array.ConvertAll(resources, r => new InitResource.Data { resourceObj = P(r.id), count = r.count });
            go.AddComponent<AudioSource>();
            return go;
        }

        /// <summary>
        /// Needs canvas, career, audio, vehicles, tasks and platform from the two earlier Build
        /// steps.
        /// </summary>
        private void BuildWorld()
        {
            var world = Child(null, "World");
            canvas.mapMoveTF = world.transform;

            var chef = Character(world, "Chef", new People.Data { Cooking = 1, Lucky = 2 }, ("Can", 3), ("Water", 2));
            var worker = Character(world, "Worker", new People.Data { Make = 3, Break = 1, Escape = 5, BackpackCount = 6 }, ("Wood", 5), ("Iron", 4), ("Water", 1));
            career.characterObjs = new[] { chef, worker };
            // Puts the chef and worker sources ahead of the three from BuildCanvas, giving five
            // sources.
            audio.soundAudios = new[] { chef.GetComponent<AudioSource>(), worker.GetComponent<AudioSource>() }.Concat(audio.soundAudios).ToArray();

            var home = MapObj(world, "Home", "Home", "家", Map.Type.CanUse, 1.5f, 1f);
            var extend = home.gameObject.AddComponent<ExtendHouse>();
            // Grid count starts at 6 and each level adds 4, so it goes 6 to 10 after 4 Wood, then
            // to 14 after 4 Iron.
            extend.baseGridCount = 6;
            extend.extendLevels = new[]
            {
                new ExtendHouse.ExtendLevel { CostObj = P("Wood"), CostCount = 4, AddGridCount = 4 },
                new ExtendHouse.ExtendLevel { CostObj = P("Iron"), CostCount = 4, AddGridCount = 4 },
            };

            // Needs one CarKey, which is not used up.
            var car = MapObj(world, "Car", "Pickup", "皮卡", Map.Type.CanUseMove, 1.2f, 0.3f, d => d.EspecialObject = Need("CarKey", 1, false));
            car.gameObject.AddComponent<Vehicle>().vehicleData = new Vehicle.Data { Weight = 200, GridCount = 8, MoveSpeed = 20, FuelConsumption = 0.5f, GasObj = P("Gas") };
            vehicles.vehicleMaps = new[] { car };

            MapObj(world, "Forest", "Forest", "森林", Map.Type.Normal, 4f, 1f, d =>
            {
                d.ResourcesToBeFounds = new[] { Res("Wood", 2, 0.6f), Res("RawMeat", 1, 0.4f) };
                d.ContainerBeFounds = new[] { new Map.ContainerBeFound { Name = "Crate", NameCN = "木箱", probability = 1, specialObject = None(), resourcesToBeFounds = new[] { Res("Water", 2, 1) } } };
                d.OtherPeopleBeFounds = new[] { new Map.OtherPeopleBeFound { Name = "Stranger", NameCN = "陌生人", Describe = "A hungry survivor", DescribeCN = "一个饥饿的幸存者",
                    getGoodEvil = 2, probability = 1, specialObject = Need("Can", 1, true), resourcesToBeFounds = new[] { Res("Bandage", 1, 1) } } };
                d.EnemysToBeFounds = new[] { new Map.EnemyToBeFound { enmeyObj = P("Zombie"), probability = 1, foundDistance = 4, specialObject = None() } };
                d.EnemyProbability = 0.2f;
                d.ExploreSpentTime = 10;
                d.DangerousLevel = 2;
            });
            MapObj(world, "Cave", "Cave", "山洞", Map.Type.Hide, 1f, 4f, d =>
            {
                d.EspecialObject = Need("CaveKey", 1, false);
                d.EnemysToBeFounds = new[] { new Map.EnemyToBeFound { enmeyObj = P("Bandit"), probability = 1, foundDistance = 3, specialObject = None() } };
                // Unlike the Forest's 0.2, an enemy chance of 1.
                d.EnemyProbability = 1;
                d.ExploreSpentTime = 10;
                d.DangerousLevel = 3;
            });
            MapObj(world, "Market", "Market", "市场", Map.Type.Market, -2f, 1f, d =>
                d.ResourcesToBeFounds = new[] { Res("Steak", 2, 1), Res("Bandage", 1, 1) });
            // The tasks are set after MapObj returns because TaskObj needs camp.gameObject as
            // their parent.
            var camp = MapObj(world, "Camp", "Camp", "营地", Map.Type.Task, -2f, -2f);
            camp.mapData.Tasks = new[]
            {
                TaskObj(camp.gameObject, "T1", "Firewood", "柴火", Task.Type.Collect, 0, new[] { ("Wood", 3f) }, new[] { ("Bandage", 2f) }),
                TaskObj(camp.gameObject, "T2", "Hunt", "狩猎", Task.Type.Kill, 0, new[] { ("Zombie", 1f) }, new[] { ("RifleAmmo", 10f) }),
                TaskObj(camp.gameObject, "T3", "Stray Dog", "流浪狗", Task.Type.Dog, 0, new[] { ("Can", 1f) }, new (string, float)[0]),
                TaskObj(camp.gameObject, "T4", "Charity", "施舍", Task.Type.GoodEvilVaule, 2, new[] { ("Water", 1f) }, new (string, float)[0], 5),
            };
            tasks.taskMaps = new[] { camp };
            MapObj(world, "Farm", "Farm", "农场", Map.Type.Plant, 2f, -2f);
            MapObj(world, "SupplyPoint", "Supply Point", "补给点", Map.Type.Supply, 5f, -1f);
            // the purchase place on the map: OutputPlatform turns its button off on TapTap
            platform.IAPBtn = MapObj(world, "Shop", "Shop", "商店", Map.Type.IAP, -1f, 3f).GetComponent<Button>();
        }
    }
}
