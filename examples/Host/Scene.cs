// The minimal scene, built in code as Unity would load it from the scene file: controllers, the
// item prefabs, the Canvas with its panels and the World map. Art is a blank Sprite.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public partial class Scene
    {
        /// <summary>
        /// One blank Sprite shared by the SpriteRenderer of every item prefab.
        /// </summary>
        private static readonly Sprite Blank = new Sprite();
        /// <summary>
        /// Keyed by id. A second registration with the same id replaces the first.
        /// </summary>
        private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// The constructor only builds the prefabs, and Build has to be called separately for the
        /// rest of the scene.
        /// </summary>
        public Scene()
        {
            BuildPrefabs();
        }

        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException for an id that is not registered, so
        /// every P call needs its prefab made first.
        /// </summary>
        public GameObject P(string id) { return prefabs[id]; }

        #region helpers
        /// <summary>
        /// Parents without keeping world position, leaves the object at the root when parent is
        /// null, and then sets the active flag.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            var go = Child(parent, name, active);
            // Selectable widgets such as Button or Toggle get an Image first. Only MonoBehaviour
            // components are passed to Fill.
            if (typeof(Selectable).IsAssignableFrom(typeof(T))) go.AddComponent<Image>();
            var c = go.AddComponent<T>();
            if (c is MonoBehaviour) Fill(c);
            return c;
        }

        /// <summary>Makes a child object for each unset widget field of a script, named after the field.</summary>
        public static T Fill<T>(T c) where T : Component
        {
            // Covers public instance fields, including inherited ones. Each unset field is handled
            // once, in declaration order.
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // A field that already holds a value is kept. A Unity object that compares equal
                // to null counts as unset, and boxed structs are never null, so they are always
                // skipped.
                if (f.GetValue(c) is object existing && !(existing is UnityEngine.Object o && o == null)) continue;
                var parent = c.gameObject;
                object value = null;
                var t = f.FieldType;
                // The first matching type wins. Field types not listed here are left untouched.
                if (t == typeof(Item)) value = Slot(parent, f.Name);
                else if (t == typeof(GameObject))
                {
                    var go = Child(parent, f.Name);
                    // Fields named with the BtnObj suffix get an Image and a Button, which OnClick
                    // relies on.
                    if (f.Name.EndsWith("BtnObj")) { go.AddComponent<Image>(); go.AddComponent<Button>(); }
                    value = go;
                }
                else if (t == typeof(RectTransform) || t == typeof(Transform)) value = Child(parent, f.Name).transform;
                else if (t == typeof(AudioClip)) value = new AudioClip();
                else if (t == typeof(Text)) value = Add<Text>(parent, f.Name);
                else if (typeof(Component).IsAssignableFrom(t) && t.Namespace == "UnityEngine.UI") value = AddOf(t, parent, f.Name);
                else if (t == typeof(AudioSource) || t == typeof(UI_ExploreWeapon)) value = AddOf(t, parent, f.Name);
                if (value != null) f.SetValue(c, value);
            }
            return c;
        }

        private static Component AddOf(Type t, GameObject parent, string name)
        {
            // Calls the generic Add with a type known only at run time, passing true for active.
            return (Component)typeof(Scene).GetMethod("Add").MakeGenericMethod(t).Invoke(null, new object[] { parent, name, true });
        }

        /// <summary>An inventory slot laid out as the scripts read it.</summary>
        public static Item Slot(GameObject parent, string name)
        {
            // The layout is: slot (Image as gridImg, plus Item), then showImg (Image, ItemDrag,
            // countTxt), then completeImg under the slot.
            var slot = Child(parent, name);
            var grid = slot.AddComponent<Image>();
            var item = slot.AddComponent<Item>();
            var show = Child(slot, "showImg");
            item.gridImg = grid;
            item.showImg = show.AddComponent<Image>();
            show.AddComponent<ItemDrag>();
            item.countTxt = Add<Text>(show, "countTxt");
            item.completeImg = Add<Image>(slot, "completeImg");
            return item;
        }

        public static Item[] Slots(GameObject parent, string name, int count)
        {
            var items = new Item[count];
            // The slots are named name0 up to name plus (count - 1).
            for (int i = 0; i < count; i++) items[i] = Slot(parent, name + i);
            return items;
        }

        /// <summary>
        /// Registers the asset under id. Non-stacking items are marked IsComplete. The default
        /// stack size is 20.
        /// </summary>
        private GameObject Prefab(string id, string en, string cn, Sort.Type sort, float weight, float value, bool stack = true, float stackCount = 20)
        {
            var go = GameObject.CreateAsset(id);
            var bo = go.AddComponent<BaseObject>();
            bo.ID = id;
            bo.NameEN = en;
            bo.NameCN = cn;
            bo.Describe = string.Empty;
            bo.DescribeCN = string.Empty;
            bo.Weight = weight;
            bo.Value = value;
            bo.IsStack = stack;
            bo.StackCount = stackCount;
            // For example, CarKey passes stack false and so is complete. Wood stacks and is not.
            bo.IsComplete = !stack;
            go.AddComponent<Sort>().type = sort;
            go.AddComponent<SpriteRenderer>().sprite = Blank;
            prefabs[id] = go;
            return go;
        }

        /// <summary>
        /// Every food weighs 0.5 and is worth 4. The produce id is looked up in the dictionary, so
        /// it must already be registered.
        /// </summary>
        private GameObject Food(string id, string en, string cn, Sort.Type sort, float satiety, float thirsty, float hp, Food.Type type, string produce = null)
        {
            var go = Prefab(id, en, cn, sort, 0.5f, 4);
            var food = go.AddComponent<Food>();
            food.foodData = new Food.Data { Name = en, Satiety = satiety, Thirsty = thirsty, HP = hp, type = type, ProduceObject = produce == null ? null : prefabs[produce] };
            return go;
        }

        /// <summary>
        /// Equipment never stacks and always weighs 1 and is worth 10.
        /// </summary>
        private GameObject Equip(string id, string en, string cn, Sort.Type sort, Equipment.Type type, float defense, float warm, int grid = 0, float speed = 0, float sight = 0)
        {
            var go = Prefab(id, en, cn, sort, 1, 10, false);
            go.AddComponent<Equipment>().equipmentData = new Equipment.Data
            {
                type = type, Name = en, Defense = defense, Warm = warm, AdditionalGrid = grid, AdditionalMoveSpeed = speed, AdditionalSightDistance = sight
            };
            return go;
        }

        /// <summary>
        /// The parts value is a flag combination. The Pistol accepts three part types and the Knife
        /// passes 0.
        /// </summary>
        private GameObject Gun(string id, string en, string cn, Sort.Type sort, Weapon.Type type, float attack, float interval, float distance, string bullet, WeaponPart.Type parts)
        {
            var go = Prefab(id, en, cn, sort, 2, 30, false);
            go.AddComponent<Weapon>().weaponData = new Weapon.Data
            {
                type = type, Name = en, Attack = attack, Interval = interval, Distance = distance, Bullet = bullet == null ? null : prefabs[bullet], weaponPartTypeUses = parts
            };
            return go;
        }

        private GameObject Part(string id, string en, string cn, WeaponPart.Type type, float damage, float interval, float distance, float sight)
        {
            var go = Prefab(id, en, cn, Sort.Type.WeaponPart, 0.2f, 8, false);
            go.AddComponent<WeaponPart>().weaponPartData = new WeaponPart.Data { type = type, AdditionalDamage = damage, ReduceInterval = interval, AdditionalDistance = distance, AdditionalSightDistance = sight };
            return go;
        }
        #endregion

        /// <summary>
        /// One list per category. BuildControllers passes them to BaseObjectManager, and
        /// BuildCanvas reads equipments for the export.
        /// </summary>
        private readonly List<GameObject> foods = new List<GameObject>(), drinks = new List<GameObject>(), equipments = new List<GameObject>(),
            weapons = new List<GameObject>(), medicines = new List<GameObject>(), naturals = new List<GameObject>(), tools = new List<GameObject>(),
            others = new List<GameObject>(), parts = new List<GameObject>();

        /// <summary>
        /// The order matters. EmptyCan, EmptyBottle and the ammo must be registered before Food and
        /// Gun look them up, and Iron and Cloth before the radio's break-up data and the Zombie's
        /// drop.
        /// </summary>
        private void BuildPrefabs()
        {
            others.Add(Prefab("EmptyCan", "Empty Can", "空罐头", Sort.Type.Others, 0.1f, 1));
            others.Add(Prefab("EmptyBottle", "Empty Bottle", "空瓶子", Sort.Type.Others, 0.1f, 1));
            others.Add(Prefab("PistolAmmo", "Pistol Ammo", "手枪子弹", Sort.Type.Bullets, 0.05f, 1, true, 50));
            others.Add(Prefab("RifleAmmo", "Rifle Ammo", "步枪子弹", Sort.Type.Bullets, 0.05f, 1, true, 50));
            others.Add(Prefab("CarKey", "Car Key", "车钥匙", Sort.Type.Key, 0.1f, 5, false));
            others.Add(Prefab("CaveKey", "Cave Key", "山洞钥匙", Sort.Type.Key, 0.1f, 5, false));
            others.Add(Prefab("Amulet", "Amulet", "护身符", Sort.Type.Others, 0.1f, 50, true, 5));
            others.Add(Prefab("AlarmClock", "Alarm Clock", "闹钟", Sort.Type.Tools, 0.3f, 5, true, 10));
            others.Add(Prefab("Elixir", "Elixir", "灵药", Sort.Type.Others, 0.1f, 20, true, 10));

            foods.Add(Food("Can", "Canned Food", "罐头", Sort.Type.Foods, 20, 5, 0, global::Food.Type.CanEatRaw, "EmptyCan"));
            foods.Add(Food("RawMeat", "Raw Meat", "生肉", Sort.Type.Foods, 30, 0, 0, global::Food.Type.NoCanEatRaw));
            foods.Add(Food("Steak", "Steak", "牛排", Sort.Type.Foods, 40, 0, 5, global::Food.Type.CanEatRaw));
            drinks.Add(Food("Water", "Water", "水", Sort.Type.Drink, 0, 30, 0, global::Food.Type.CanEatRaw, "EmptyBottle"));

            var bandage = Prefab("Bandage", "Bandage", "绷带", Sort.Type.Medicines, 0.1f, 6);
            bandage.AddComponent<Medicine>().medicineData = new Medicine.Data { Name = "Bandage", HP = 20, relieveStatue = People.AdditionalStatus.Poisoning, type = Medicine.Type.Bandage };
            medicines.Add(bandage);
            var coldrex = Prefab("Coldrex", "Coldrex", "感冒药", Sort.Type.Medicines, 0.1f, 6);
            coldrex.AddComponent<Medicine>().medicineData = new Medicine.Data { Name = "Coldrex", Fatigue = -5, relieveStatue = People.AdditionalStatus.Cold, type = Medicine.Type.Coldrex };
            medicines.Add(coldrex);

            naturals.Add(Prefab("Wood", "Wood", "木头", Sort.Type.Materials, 1, 2));
            naturals.Add(Prefab("Cloth", "Cloth", "布料", Sort.Type.Materials, 0.2f, 2));
            naturals.Add(Prefab("Iron", "Iron", "铁", Sort.Type.Materials, 1, 3));
            naturals.Add(Prefab("Seed", "Seed", "种子", Sort.Type.Materials, 0.1f, 2));
            naturals.Add(Prefab("Gas", "Gas", "汽油", Sort.Type.Materials, 0.5f, 5, true, 50));
            naturals.Add(Prefab("Wheat", "Wheat", "小麦", Sort.Type.Foods, 0.2f, 3));

            var radio = Prefab("OldRadio", "Old Radio", "旧收音机", Sort.Type.Machine, 1, 5, true, 10);
            radio.GetComponent<BaseObject>().IsComplete = true; // worn radios give half when broken up
            var breakUp = radio.AddComponent<BreakUp>();
            breakUp.breakUpData = new[] { new BreakUp.Data { ProduceObject = prefabs["Iron"], Count = 2 }, new BreakUp.Data { ProduceObject = prefabs["Cloth"], Count = 1 } };
            // Break-ups are counted in batches of 2.
            breakUp.limetBreakCount = 2;
            breakUp.breakUseTime = 10;
            tools.Add(radio);
            tools.Add(Prefab("Toolbox", "Toolbox", "工具箱", Sort.Type.Tools, 2, 15, false));

            equipments.Add(Equip("Cap", "Cap", "帽子", Sort.Type.Hats, Equipment.Type.Hat, 2, 5, 0, 0, 1));
            equipments.Add(Equip("Jacket", "Jacket", "夹克", Sort.Type.Clothes, Equipment.Type.Clothes, 3, 15));
            equipments.Add(Equip("Jeans", "Jeans", "牛仔裤", Sort.Type.Trousers, Equipment.Type.Trousers, 2, 8));
            equipments.Add(Equip("Sneakers", "Sneakers", "运动鞋", Sort.Type.Shose, Equipment.Type.Shoes, 1, 2, 0, 1));
            equipments.Add(Equip("Vest", "Vest", "防弹衣", Sort.Type.BodyArmors, Equipment.Type.BodyArmor, 10, 5));
            equipments.Add(Equip("Knapsack", "Knapsack", "背包", Sort.Type.Knapsacks, Equipment.Type.Knapsack, 0, 0, 4));
            var goggles = Equip("NightGoggles", "Night Goggles", "夜视镜", Sort.Type.Eyes, Equipment.Type.Eye, 0, 0, 0, 0, 2);
            goggles.tag = "Night";
            equipments.Add(goggles);

            weapons.Add(Gun("Knife", "Knife", "小刀", Sort.Type.Melee, Weapon.Type.MeleeWeapon, 15, 1, 1, null, 0));
            weapons.Add(Gun("Pistol", "Pistol", "手枪", Sort.Type.Pistol, Weapon.Type.SecondWeapon, 30, 1, 10, "PistolAmmo", WeaponPart.Type.Sight | WeaponPart.Type.AmmoClip | WeaponPart.Type.Stabilizer));
            weapons.Add(Gun("Rifle", "Rifle", "步枪", Sort.Type.Assault, Weapon.Type.PrimaryWeapon, 40, 1.5f, 15, "RifleAmmo", WeaponPart.Type.Sight | WeaponPart.Type.Indicator));

            parts.Add(Part("RedDot", "Red Dot", "红点瞄准镜", WeaponPart.Type.Sight, 0.05f, 0, 0.1f, 0.1f));
            // Each tag goes on the part just added, the last entry of parts.
            parts[parts.Count - 1].tag = "Day";
            parts.Add(Part("Laser", "Laser", "激光指示器", WeaponPart.Type.Indicator, 0, 0, 0.1f, 0));
            parts[parts.Count - 1].tag = "Night";
            parts.Add(Part("ExtendedClip", "Extended Clip", "扩容弹夹", WeaponPart.Type.AmmoClip, 0, 0.1f, 0, 0));
            parts.Add(Part("Compensator", "Compensator", "枪口补偿器", WeaponPart.Type.Stabilizer, 0.1f, 0, 0, 0));

            // Enemies are created directly, without Prefab. They have no BaseObject, belong to no
            // category list, and are only registered by id.
            var zombie = GameObject.CreateAsset("Zombie");
            zombie.AddComponent<Enemy>().enemyData = new Enemy.Data
            {
                Name = "Zombie", NameCN = "僵尸", HP = 60, Defense = 2, Attack = 15, MoveSpeed = 1.2f, AttackDistance = 0.5f, AttackInterval = 3,
                DropResources = new[] { new Enemy.DropResource { dropObj = prefabs["Cloth"], count = 1, probability = 1 } }
            };
            prefabs["Zombie"] = zombie;
            var bandit = GameObject.CreateAsset("Bandit");
            bandit.AddComponent<Enemy>().enemyData = new Enemy.Data
            {
                Name = "Bandit", NameCN = "强盗", HP = 400, Defense = 5, Attack = 300, MoveSpeed = 3, AttackDistance = 4, AttackInterval = 1,
                DropResources = new Enemy.DropResource[0]
            };
            prefabs["Bandit"] = bandit;

            var taskItem = GameObject.CreateAsset("TaskItem");
            // Filled once here, so every copy of the task-row prefab starts with its widgets.
            Fill(taskItem.AddComponent<UI_TaskItem>());
            prefabs["TaskItem"] = taskItem;
        }

        /// <summary>
        /// Each step uses fields set by the one before, so the order has to stay controllers, then
        /// Canvas, then World.
        /// </summary>
        public void Build()
        {
            BuildControllers();
            BuildCanvas();
            BuildWorld();
        }
    }
}
