// The scene's controllers and its Canvas: every panel the scripts reach, named as the fields that
// hold them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public partial class Scene
    {
        /// <summary>
        /// Set only in BuildCanvas, when the UI_GameCanvas component is added to the root Canvas
        /// object. BuildWorld then writes canvas.mapMoveTF, so BuildCanvas has to run before
        /// BuildWorld.
        /// </summary>
        private UI_GameCanvas canvas;
        /// <summary>
        /// Created in BuildControllers. BuildCanvas then sets its versionNumberTxt and BuildWorld
        /// sets its IAPBtn, so the controllers must exist before either of those runs.
        /// </summary>
        private OutputPlatform platform;
        /// <summary>
        /// BuildCanvas gives it three sound sources taken from the panels. BuildWorld then puts the
        /// two character sources in front of them, so the final order depends on the order of the
        /// Build steps.
        /// </summary>
        private AudioController audio;
        /// <summary>
        /// Created in BuildControllers and filled in BuildWorld, where the chef and worker objects
        /// become its characterObjs.
        /// </summary>
        private CareerController career;
        /// <summary>
        /// BuildCanvas reads the six recipe arrays set here when it lays out the WorkPanel buttons,
        /// so they must be assigned first.
        /// </summary>
        private ProductionManual manual;
        private VehicleController vehicles;
        private TaskController tasks;

        /// <summary>
        /// Picks cn for any of the three Chinese system languages and en for every other language.
        /// For example, SystemLanguage.English returns en. MapObj calls L("cn", "en") purely as a
        /// language test.
        /// </summary>
        public static string L(string cn, string en)
        {
            var language = Application.systemLanguage;
            return language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional || language == SystemLanguage.Chinese ? cn : en;
        }

        /// <summary>A script on its own object; pre sets what the helper must not make, then the rest is filled.</summary>
        public static T Panel<T>(GameObject parent, string name, bool active, Action<T> pre = null) where T : Component
        {
            // The pre action runs after the component is added but before Fill. Any field that pre
            // sets is then non-null, so Fill skips it and the hand-built hierarchy is kept.
            var c = Child(parent, name, active).AddComponent<T>();
            if (pre != null) pre(c);
            // Fill creates a child object for each public widget field still left null.
            return Fill(c);
        }

        /// <summary>Wires a button that a script holds to its handler, as the scene file's On Click does.</summary>
        public static void OnClick(GameObject button, Action handler)
        {
            // The object must already carry a Button, or GetComponent returns null. Fill gives one
            // to every field whose name ends in BtnObj. Each call adds one more listener, so
            // wiring the same button twice runs the handler twice.
            button.GetComponent<Button>().onClick.AddListener(handler);
        }

        public static Text Label(GameObject parent, string name, string text)
        {
            // Returns the Text so callers can store it in a field, as MapObj does with the two
            // map-name labels.
            var t = Add<Text>(parent, name);
            t.text = text;
            return t;
        }

        private void BuildControllers()
        {
            // Each controller sits on its own root object (parent null). Only the controllers that
            // later steps write into are kept in fields.
            Child(null, "Main Camera").AddComponent<Camera>();
            Child(null, "DataManager").AddComponent<DataManager>();
            Child(null, "LocalizationManager").AddComponent<DRADELIX.LocalizationManager>();
            Child(null, "TimeController").AddComponent<TimeController>().H1InGameToRealWorldInt = 10;
            Child(null, "WeatherController").AddComponent<WeatherController>();
            audio = Add<AudioController>(null, "AudioController");
            // BaseObjectManager receives the same List objects that BuildPrefabs filled. The
            // constructor has already run BuildPrefabs, so the lists are full by the time Build
            // calls this method.
            var bom = Child(null, "BaseObjectManager").AddComponent<BaseObjectManager>();
            bom.ObjFoodList = foods;
            bom.ObjDrinkList = drinks;
            bom.ObjEquipmentList = equipments;
            bom.ObjWeaponList = weapons;
            bom.ObjMedicineList = medicines;
            bom.ObjNaturalsList = naturals;
            bom.ObjToolList = tools;
            bom.ObjOtherList = others;
            bom.ObjWeaponPartList = parts;
            career = Child(null, "CareerController").AddComponent<CareerController>();
            Child(null, "AdsManager").AddComponent<AdsManager>();
            platform = Child(null, "OutputPlatform").AddComponent<OutputPlatform>();
            platform.platform = OutputPlatform.PlatformType.AppStore;
            platform.versionNumber = "1.0.0";
            tasks = Child(null, "TaskController").AddComponent<TaskController>();
            vehicles = Child(null, "VehicleController").AddComponent<VehicleController>();
            var plates = Child(null, "PlateController").AddComponent<PlateController>();
            // Two plant plots. Wheat takes 1 Seed and 1 Water and yields 3 Wheat after UseTime 60.
            // Herb takes 2 Seeds and yields 1 Bandage after UseTime 120. P throws for any id that
            // is not registered.
            plates.farmlandDatas = new[]
            {
                new PlateController.Plate { ID = "P1", Name = "Wheat", NameCN = "小麦", UseTime = 60,
                    Needs = new[] { new PlateController.PlateNeed { NeedObj = P("Seed"), NeedCount = 1 }, new PlateController.PlateNeed { NeedObj = P("Water"), NeedCount = 1 } },
                    Harvest = new PlateController.PlateHarvest { HarvestObj = P("Wheat"), HarvestCount = 3 } },
                new PlateController.Plate { ID = "P2", Name = "Herb", NameCN = "草药", UseTime = 120,
                    Needs = new[] { new PlateController.PlateNeed { NeedObj = P("Seed"), NeedCount = 2 } },
                    Harvest = new PlateController.PlateHarvest { HarvestObj = P("Bandage"), HarvestCount = 1 } },
            };
            // One recipe per category. The WorkPanel builds one button for each entry in these
            // arrays.
            manual = Child(null, "ProductionManual").AddComponent<ProductionManual>();
            manual.manualFoods = new[] { Recipe("Steak", 1, null, ("RawMeat", 1), ("Water", 1)) };
            manual.manualEquipments = new[] { Recipe("Jacket", 1, null, ("Cloth", 3)) };
            manual.manualWeapons = new[] { Recipe("Knife", 1, null, ("Iron", 2)) };
            // Traced through Recipe, this gives ProduceObject Bandage, ProduceCount 1,
            // UseSpecialObject Elixir, SpecialConsume 1, and a single need of 2 Cloth.
            manual.manualMedicines = new[] { Recipe("Bandage", 1, "Elixir", ("Cloth", 2)) };
            manual.manualNaturals = new[] { Recipe("Cloth", 2, null, ("Wood", 1)) };
            manual.manualTools = new[] { Recipe("Toolbox", 1, null, ("Iron", 3)) };
            // Zombie and Bandit are the enemy assets that BuildPrefabs registered. The same assets
            // are referenced by the Forest and Cave encounters.
            var enemies = Child(null, "OutputEmemy").AddComponent<OutputEmemy>();
            enemies.prefabs.Add(P("Zombie"));
            enemies.prefabs.Add(P("Bandit"));
            enemies.outputFileName = "Enemy";
            var gear = Child(null, "OutputEquipment").AddComponent<OutputEquipment>();
            gear.prefabs.AddRange(equipments);
            gear.outputFileName = "OutputEquipment"; // BaseObjectManager's catalogue export writes Equipment
        }

        /// <summary>
        /// When special is null, UseSpecialObject stays null, but SpecialConsume is still set to 1.
        /// Each needs tuple becomes one NeedResource, in the order given.
        /// </summary>
        private ProductionManual.Manual Recipe(string produce, int count, string special, params (string id, int count)[] needs)
        {
            var m = new ProductionManual.Manual { ProduceObject = P(produce), ProduceCount = count, UseSpecialObject = special == null ? null : P(special), SpecialConsume = 1 };
            m.NeedResources = Array.ConvertAll(needs, n => new ProductionManual.NeedResource { NeedObjs = P(n.id), NeedCount = n.count });
            return m;
        }

        /// <summary>
        /// Builds every panel under one root Canvas. Each panel is made through Panel, which runs a
        /// pre action and then Fill, and its buttons are then wired to the panel's handlers. The
        /// panels are collected into UI_GameCanvas at the end, and three panel sound sources are
        /// handed to the AudioController.
        /// </summary>
        private void BuildCanvas()
        {
            var root = Child(null, "Canvas");
            root.AddComponent<Canvas>();
            // Not a raycast target. The same Image is handed to the SettingPanel further down as
            // its colorImg.
            var colorImg = Add<Image>(root, "colorImg");
            colorImg.raycastTarget = false;
            platform.versionNumberTxt = Add<Text>(root, "versionNumberTxt");

            // The four colours are set in pre. Fill handles no Color fields, so pre is the only
            // place these are set.
            var top = Panel<UI_TopPanel>(root, "TopPanel", true, p =>
            {
                p.initColor = new Color(0.2f, 0.2f, 0.2f);
                p.exploreColor = new Color(0.5f, 0.1f, 0.1f);
                p.nightDayColor = new Color(0.1f, 0.1f, 0.4f);
                p.daytimeDayColor = new Color(1f, 0.9f, 0.3f);
            });

            Panel<UI_CharacterPanel>(root, "CharacterPanel", true, p =>
            {
                // The toggles line up by index with describes and describeCNs, and the first
                // character starts selected.
                p.characterToggles = new[] { Add<Toggle>(p.gameObject, "characterToggle0"), Add<Toggle>(p.gameObject, "characterToggle1") };
                p.characterToggles[0].isOn = true;
                p.describes = new[] { "Chef: cooks twice the food", "Worker: needs fewer materials to make things" };
                p.describeCNs = new[] { "厨师：烹饪的食物加倍", "工人：制作需要的材料更少" };
            });

            // InfoPanel sets p.itemInfoTxt through its out parameter, so both fields are filled in
            // one call. Fill then makes an inventory slot for each Item field, including the ones
            // used below.
            var equipment = Panel<UI_EquipmentPanel>(root, "EquipmentPanel", true, p => p.itemInfoObj = InfoPanel(p.gameObject, out p.itemInfoTxt));
            Item[] gear = { equipment.HatItem, equipment.ClothesItem, equipment.TrousersItem, equipment.ShoesItem, equipment.BodyArmorItem, equipment.KnapsackItem, equipment.EyeItem };
            // The array order fixes which enum value each slot gets. HatItem gets
            // (Equipment.Type)1, and the last entry, EyeItem, gets (Equipment.Type)7.
            for (int i = 0; i < gear.Length; i++)
            {
                gear[i].isEquipmentItem = true;
                gear[i].itemEquipmentType = (Equipment.Type)(i + 1);
            }
            Item[] arms = { equipment.PrimaryWeapon, equipment.SecondWeapon, equipment.MeleeWeapon };
            // Likewise, PrimaryWeapon gets (Weapon.Type)1, SecondWeapon gets 2 and MeleeWeapon
            // gets 3.
            for (int i = 0; i < arms.Length; i++)
            {
                arms[i].isWeaponItem = true;
                arms[i].itemWeaponType = (Weapon.Type)(i + 1);
            }

            // Created inactive. Its Button fields come from Fill through AddOf, and OnClick takes
            // their gameObject, which already has a Button.
            var split = Panel<UI_SplitPanel>(root, "SplitPanel", false);
            OnClick(split.addCountBtn.gameObject, () => split.OnChangeCount(1));
            OnClick(split.reduceCountBtn.gameObject, () => split.OnChangeCount(-1));
            OnClick(split.splitBtn.gameObject, split.OnSplitClick);
            var breakUp = Panel<UI_BreakUpPanel>(root, "BreakUpPanel", false, p =>
            {
                // Built in pre so that the result slots, the half-yield notice and the countdown
                // image are nested under their own parents rather than placed flat under the panel
                // by Fill.
                p.breakResultPanel = Child(p.gameObject, "breakResultPanel", false);
                p.breakResoultItems = Slots(p.breakResultPanel, "ResultItem", 3);
                p.breakAHalfObj = Child(p.breakResultPanel, "breakAHalfObj", false);
                Label(p.breakAHalfObj, "halfTxt", L("物品破损，只得到一半", "Worn out: half the materials"));
                p.breakUpStateObj = Child(p.gameObject, "breakUpStateObj", false);
                p.breakUpDownTimeImg = Add<Image>(p.breakUpStateObj, "breakUpDownTimeImg");
            });
            // the count is in batches of limetBreakCount
            OnClick(breakUp.addCountBtn.gameObject, () => breakUp.OnChangeBreakCount(1));
            OnClick(breakUp.reduceCountBtn.gameObject, () => breakUp.OnChangeBreakCount(-1));
            OnClick(breakUp.breakBtn.gameObject, breakUp.OnBreakUpClick);
            // Four part slots. Slot i accepts types[i], so PartSlot0 takes a Sight part and
            // PartSlot3 a Stabilizer part.
            var remold = Panel<UI_RemoldingWeaponsPanel>(root, "RemoldingWeaponsPanel", false, p =>
            {
                p.weaponPartItemObjs = new GameObject[4];
                p.weaponPartItems = new Item[4];
                WeaponPart.Type[] types = { WeaponPart.Type.Sight, WeaponPart.Type.Indicator, WeaponPart.Type.AmmoClip, WeaponPart.Type.Stabilizer };
                for (int i = 0; i < 4; i++)
                {
                    p.weaponPartItemObjs[i] = Child(p.gameObject, "PartSlot" + i, false);
                    p.weaponPartItems[i] = Slot(p.weaponPartItemObjs[i], "PartItem");
                    p.weaponPartItems[i].isWeaponPartItem = true;
                    p.weaponPartItems[i].itemWeaponPartType = types[i];
                }
            });

            // Holds the split, break-up and remolding panels built above, so those must be made
            // before this one. It has 12 slots, named Item0 to Item11.
            var backpack = Panel<UI_BackpackPanel>(root, "BackpackPanel", true, p =>
            {
                p.items = Slots(p.gameObject, "Item", 12);
                p.resurrectionObj = P("Amulet");
                p.itemInfoObj = InfoPanel(p.gameObject, out p.itemInfoTxt);
                p.SplitPanel = split;
                p.BreakUpPanel = breakUp;
                p.RemoldingWeaponsPanel = remold;
            });

            // Three danger flags. exploreTimeObj is left active, unlike the other sub-panels.
            var explain = Panel<UI_MapExplainPanel>(root, "MapExplainPanel", false, p =>
            {
                p.dangerousFlags = new[] { Add<Image>(p.gameObject, "danger0"), Add<Image>(p.gameObject, "danger1"), Add<Image>(p.gameObject, "danger2") };
                p.noEnterMapObj = Child(p.gameObject, "noEnterMapObj", false);
                Label(p.noEnterMapObj, "noEnterTxt", L("不能进入，需要特殊物品", "No enter: a special item is needed"));
                p.exploreTimeObj = Child(p.gameObject, "exploreTimeObj");
                p.exploreTimeTxt = Add<Text>(p.exploreTimeObj, "exploreTimeTxt");
            });
            // The flag is made by Fill under this inactive panel. Moving it onto the Canvas root
            // makes its visibility independent of the panel's, and it starts hidden.
            explain.targetFlagObj.transform.SetParent(root.transform, false);
            explain.targetFlagObj.SetActive(false);
            // Each BtnObj field was built by Fill with an Image and a Button, so OnClick finds a
            // Button on it.
            OnClick(explain.gotoBtnObj, explain.OnGotoMapClick);
            OnClick(explain.exploreBtnObj, explain.OnExploreMapClick);
            OnClick(explain.openBtnObj, explain.OnOpenMapClick);
            OnClick(explain.enterBtnObj, explain.OnEnterMapClick);
            OnClick(explain.driveBtnObj, explain.OnDrickClick);

            var explore = Panel<UI_ExplorePanel>(root, "ExporePanel", false, p =>
            {
                p.reduceHPObj = Child(p.gameObject, "reduceHPObj", false);
                Label(p.reduceHPObj, "reduceHPTxt", "-HP");
            });
            // All three weapon toggles start switched on.
            explore.isPrimaryWeaponToggle.isOn = explore.isSecondWeaponToggle.isOn = explore.isMeleeWeaponToggle.isOn = true;
            Label(explore.runAwayBtnObj, "runAwayTxt", L("逃跑", "Run away"));
            Label(explore.resultBtnObj, "resultTxt", L("查看结果", "Results"));
            OnClick(explore.runAwayBtnObj, explore.OnRunAwayClick);
            OnClick(explore.resultBtnObj, explore.OnResultClick);

            var found = Panel<UI_ToBeFoundPanel>(root, "ToBeFoundPanel", false, p =>
            {
                // Sixteen slots, named Item0 to Item15.
                p.items = Slots(p.gameObject, "Item", 16);
                p.itemInfoObj = InfoPanel(p.gameObject, out p.itemInfoTxt);
                p.itemInfoCNTxt = Add<Text>(p.itemInfoObj, "itemInfoCNTxt");
                p.exchangeBtnObj = Child(p.gameObject, "exchangeBtnObj", false);
                p.exchangeBtn = Add<Button>(p.exchangeBtnObj, "exchangeBtn");
                p.exchangeTxt = Add<Text>(p.exchangeBtnObj, "exchangeTxt");
            });
            // The added component is fetched again to store it in itemGridLayout. The TaskPanel
            // below keeps AddComponent's return value directly instead.
            found.itemsScrollPanelTF.gameObject.AddComponent<GridLayoutGroup>();
            found.itemGridLayout = found.itemsScrollPanelTF.GetComponent<GridLayoutGroup>();
            OnClick(found.closeBtnObj, found.OnCloseClick);
            OnClick(found.putToWarhouseBtnObj, found.OnPutDownAll2Warehouse);
            OnClick(found.exitVehicleBtnObj, found.OnExitVehicleClick);
            OnClick(found.exchangeBtn.gameObject, found.OnExchangeClick);

            var over = Panel<UI_OverPanel>(root, "OverPanel", false);
            var teaching = Panel<UI_TeachingPanel>(root, "TeachingPanel", false);
            Label(teaching.gameObject, "teachingTxt", L("探索地图收集物资，保持饱食和水分，活下去。", "Explore the map, gather supplies, keep fed and watered, survive."));
            OnClick(teaching.startBtnObj, teaching.OnStartGameClick);
            OnClick(teaching.closeBtnObj, teaching.OnCloseClick);
            var click = Panel<UI_ClickContinue>(root, "ClickPanel", false);
            // Its row prefab is the filled TaskItem asset from BuildPrefabs.
            var task = Panel<UI_TaskPanel>(root, "TaskPanel", false, p => p.itemPrefab = P("TaskItem"));
            task.itemsGridLayout = task.itemsGridTF.gameObject.AddComponent<GridLayoutGroup>();
            OnClick(task.levelBtnObj, task.OnLevelMapClick);
            OnClick(task.closeBtnObj, task.OnLevelMapClick);
            // Add runs Fill on each row, so plateState, harvestState and both button objects exist
            // before the loop hides the states and wires the buttons.
            var plate = Panel<UI_PlatePanel>(root, "PlatePanel", false, p =>
                p.plateItems = new[] { Add<UI_PlateItem>(p.gameObject, "PlateItem0"), Add<UI_PlateItem>(p.gameObject, "PlateItem1") });
            foreach (var item in plate.plateItems)
            {
                item.plateState.SetActive(false);
                item.harvestState.SetActive(false);
                OnClick(item.plateBtnObj, item.OnPlateClick);
                OnClick(item.harvestBtnObj, item.OnHarvestClick);
            }
            var supply = Panel<UI_SupplyPanel>(root, "SupplyPanel", false, p =>
            {
                // The rows pair by index with supplyDatas. Food Drop has an interval of 100 and
                // Medical Drop an interval of 200.
                p.supplyItems = new[] { Add<UI_SupplyItem>(p.gameObject, "SupplyItem0"), Add<UI_SupplyItem>(p.gameObject, "SupplyItem1") };
                p.supplyDatas = new[]
                {
                    new UI_SupplyPanel.Supply { ID = "S1", Name = "Food Drop", NameCN = "食物补给", IntervalTime = 100, supplyAward = new[] { new UI_SupplyPanel.SupplyAward { supplyObj = P("Can"), supplyCount = 2 } } },
                    new UI_SupplyPanel.Supply { ID = "S2", Name = "Medical Drop", NameCN = "医疗补给", IntervalTime = 200, supplyAward = new[] { new UI_SupplyPanel.SupplyAward { supplyObj = P("Bandage"), supplyCount = 1 } } },
                };
            });
            for (int i = 0; i < supply.supplyItems.Length; i++)
            {
                // A fresh local is made on each pass so that every lambda keeps its own index. A
                // lambda capturing i directly would see its final value, 2, when clicked.
                int index = i;
                var row = supply.supplyItems[i];
                OnClick(row.getAwardBtn.gameObject, () => row.OnGetClick(index));
            }
            var iap = Panel<UI_IAPPanel>(root, "IAPPanel", false, p =>
            {
                // Each Product call builds a row object named IAPItem plus its index, with name,
                // value and description texts. For example, index 1 makes IAPItem1 with two
                // rewards: 1 Amulet and 3 Bandages.
                p.IAPDatas = new[]
                {
                    Product(p.gameObject, 0, "com.survivor.food", "Food Pack", "食物包", "$0.99", "¥6", ("Can", 10)),
                    Product(p.gameObject, 1, "com.survivor.amulet", "Amulet Pack", "护身符包", "$1.99", "¥12", ("Amulet", 1), ("Bandage", 3)),
                };
            });
            var give = Panel<UI_GivePanel>(root, "GivePanel", false);
            var setting = Panel<UI_SettingPanel>(root, "SettingPanel", false, p => p.colorImg = colorImg);
            // The colour slider runs from 0 to 255.
            setting.colorSlider.maxValue = 255;
            var dog = Panel<UI_DogPanel>(root, "DogPanel", false, p =>
            {
                // The name-change and release-confirm sub-panels start hidden.
                p.modifyDogNamePanel = Child(p.gameObject, "modifyDogNamePanel", false);
                p.dogNameIF = Add<InputField>(p.modifyDogNamePanel, "dogNameIF");
                p.releaseConformPanel = Child(p.gameObject, "releaseConformPanel", false);
                Label(p.releaseConformPanel, "releaseTxt", L("确定要放走它吗？", "Release the dog?"));
            });
            var work = Panel<UI_WorkPanel>(root, "WorkPanel", false, p =>
            {
                p.itemInfoObj = InfoPanel(p.gameObject, out p.itemInfoTxt);
                p.itemInfoCNTxt = Add<Text>(p.itemInfoObj, "itemInfoCNTxt");
                p.noCloseResultPrompt = Child(p.gameObject, "noCloseResultPrompt", false);
                Label(p.noCloseResultPrompt, "noCloseTxt", L("请先拿走制作的物品", "Take the product first"));
                p.makeStateObj = Child(p.gameObject, "makeStateObj", false);
                p.makeDownTimeImg = Add<Image>(p.makeStateObj, "makeDownTimeImg");
                p.makeCountPromptObj = Child(p.gameObject, "makeCountPromptObj", false);
                // kinds, lists, makeTypePanels, makeUseTimes and makeSounds are all index-aligned
                // over the six categories. For example, index 3 is Medicine, has use time 10, and
                // its one recipe becomes the button Medicine0, labelled Bandage or 绷带.
                string[] kinds = { "Food", "Equipment", "Weapon", "Medicine", "Naturals", "Tool" };
                ProductionManual.Manual[][] lists = { manual.manualFoods, manual.manualEquipments, manual.manualWeapons, manual.manualMedicines, manual.manualNaturals, manual.manualTools };
                p.makeTypePanels = new GameObject[6];
                var buttons = new GameObject[6][];
                for (int i = 0; i < 6; i++)
                {
                    p.makeTypePanels[i] = Child(p.gameObject, kinds[i] + "Panel");
                    buttons[i] = new GameObject[lists[i].Length];
                    for (int j = 0; j < lists[i].Length; j++)
                    {
                        var b = Add<Button>(p.makeTypePanels[i], kinds[i] + j);
                        Add<Image>(b.gameObject, "icon");
                        // The label text comes from the produced object's BaseObject, so every
                        // produced prefab needs that component, which Prefab adds.
                        Label(b.gameObject, "nameTxt", L(lists[i][j].ProduceObject.GetComponent<BaseObject>().NameCN, lists[i][j].ProduceObject.GetComponent<BaseObject>().NameEN));
                        buttons[i][j] = b.gameObject;
                    }
                }
                p.makeFoodItems = buttons[0];
                p.makeEquipmentItems = buttons[1];
                p.makeWeaponItems = buttons[2];
                p.makeMedicineItems = buttons[3];
                p.makeNaturalsItems = buttons[4];
                p.makeToolItems = buttons[5];
                p.makeUseTimes = new float[] { 10, 20, 20, 10, 10, 20 };
                p.makeSounds = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
            });
            OnClick(work.makeBtn.gameObject, work.OnMakeClick);
            OnClick(work.addCountBtn.gameObject, () => work.OnChangeCount(1));
            OnClick(work.reduceCountBtn.gameObject, () => work.OnChangeCount(-1));
            // stopSleepObj is the AlarmClock prefab.
            var sleep = Panel<UI_SleepPanel>(root, "SleepPanel", false, p => p.stopSleepObj = P("AlarmClock"));
            // Sleep length ranges from 1 to 12 and starts at 1.
            sleep.sleepTimeSlider.minValue = 1;
            sleep.sleepTimeSlider.maxValue = 12;
            sleep.sleepTimeSlider.value = 1;
            sleep.sleepStateObj.SetActive(false);
            OnClick(sleep.stopSleepBtn.gameObject, sleep.OnStopSleepClick);
            var modifyHouse = Panel<UI_ModifyHousePanel>(root, "ModifyHousePanel", true, p =>
            {
                p.modifyHouseNamePanel = Child(p.gameObject, "modifyHouseNamePanel", false);
                p.houseNameIF = Add<InputField>(p.modifyHouseNamePanel, "houseNameIF");
            });
            // Wired directly, in the same way that OnClick does it.
            explain.modifyBtnObj.GetComponent<Button>().onClick.AddListener(modifyHouse.OnShowHouseNameClick);

            // Added only after every panel exists, so each panel field can be set straight away.
            // The Fill call below then creates only the fields still left null.
            canvas = root.AddComponent<UI_GameCanvas>();
            canvas.SupplyPanel = supply;
            canvas.ExporePanel = explore;
            canvas.EquipmentPanel = equipment;
            canvas.BackpackPanel = backpack;
            canvas.MapExplainPanel = explain;
            canvas.OverPanel = over;
            canvas.ToBeFoundPanel = found;
            canvas.TeachingPanel = teaching;
            canvas.TopPanel = top;
            canvas.ClickPanel = click;
            canvas.TaskPanel = task;
            canvas.PlatePanel = plate;
            canvas.IAPPanel = iap;
            canvas.GivePanel = give;
            canvas.SettingPanel = setting;
            canvas.DogPanel = dog;
            // These fields are set by name through reflection. GetField returns null for a name
            // with no public field, and SetValue would then throw, so the names must match
            // UI_GameCanvas.
            foreach (var name in new[] { "blackPanel", "blackCtrlPanel", "blackGameCtrlPanel" })
                typeof(UI_GameCanvas).GetField(name).SetValue(canvas, Child(root, name, false));
            canvas.promptObj = Child(root, "promptObj", false);
            canvas.promptTxt = Add<Text>(canvas.promptObj, "promptTxt");
            canvas.playerStatePromptObj = Child(root, "playerStatePromptObj", false);
            canvas.playerStatePromptTxt = Add<Text>(canvas.playerStatePromptObj, "playerStatePromptTxt");
            // Add puts an Image in front of the Button because Button is a Selectable. The button
            // starts inactive.
            canvas.stopMoveBtn = Add<Button>(root, "stopMoveBtn", false);
            Label(canvas.stopMoveBtn.gameObject, "stopTxt", L("停止", "Stop"));
            canvas.vehicleStateObj = Add<Button>(root, "vehicleStateObj", false).gameObject;
            Label(canvas.vehicleStateObj, "vehicleTxt", L("驾驶中", "Driving"));
            canvas.dogHouseBtn = Add<Button>(root, "dogHouseBtn", false);
            Label(canvas.dogHouseBtn.gameObject, "dogHouseTxt", L("狗窝", "Dog house"));
            Fill(canvas);

            // These are the panels' own sources, made by Fill. BuildWorld later prepends the chef
            // and worker sources, giving five in total.
            audio.soundAudios = new[] { work.soundAudio, breakUp.soundAudio, remold.sound };
        }

        /// <summary>
        /// Returns a hidden itemInfoObj with its text child, handing the text back through the out
        /// parameter.
        /// </summary>
        private static GameObject InfoPanel(GameObject parent, out Text text)
        {
            var obj = Child(parent, "itemInfoObj", false);
            text = Add<Text>(obj, "itemInfoTxt");
            return obj;
        }

        /// <summary>
        /// Turns each (id, count) tuple into a ProductResource, keeping the float count as given.
        /// </summary>
        private UI_IAPPanel.IAPItem Product(GameObject panel, int index, string id, string name, string nameCN, string value, string valueCN, params (string id, float count)[] products)
        {
            var row = Child(panel, "IAPItem" + index);
            return new UI_IAPPanel.IAPItem
            {
                ProductID = id, Name = name, NameCN = nameCN, Value = value, ValueCN = valueCN,
                ProductResources = Array.ConvertAll(products, x => new UI_IAPPanel.ProductResource { ProductObj = P(x.id), ProductCount = x.count }),
                NameTxt = Add<Text>(row, "NameTxt"), ValueTxt = Add<Text>(row, "ValueTxt"), ProductDescribeTxt = Add<Text>(row, "ProductDescribeTxt"),
            };
        }
    }
}
