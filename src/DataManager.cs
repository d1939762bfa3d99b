/*
 * Reads and writes the game's save state through PlayerPrefs, using one key per value, and each
 * getter returns a fixed default when its key is missing. SaveGameData pulls live values from
 * TimeController, CareerController, VehicleController and UI_GameCanvas and writes them in one
 * pass. Positions are stored as Vector3 strings and parsed back by toVector, lists are joined with
 * '_' or ',' and split on read, and the dog is packed into an eight-field string. The HP, satiety
 * and thirst getters fall back to the selected character's base values, so a character must be
 * selected before they run.
 */
using UnityEngine;
using DRADELIX;
using System;
using System.Globalization;

public class DataManager : SingletonMonoBehaviour<DataManager>
{
    public bool IsSimpleGame = false;
    public bool IsDifficultyGame = false;

    private void Start()
    {
        // The -1 default makes a missing key read as false; only a stored 1 turns a mode on.
        IsSimpleGame = PlayerPrefs.GetInt("KEY_SIMPLE", -1) == 1 ? true : false;
        IsDifficultyGame = PlayerPrefs.GetInt("KEY_DIFFICULT", -1) == 1 ? true : false;
    }

    /// <summary>
    /// 获取颜色值
    /// </summary>
    /// <returns></returns>
    public float GetColorValue()
    {
        return PlayerPrefs.GetFloat("KEY_COLOR_VALUE", 0);
    }

    /// <summary>
    /// 保存颜色值
    /// </summary>
    /// <returns></returns>
    public void SaveColorValue(float colorValue)
    {
        PlayerPrefs.SetFloat("KEY_COLOR_VALUE", colorValue);
    }

    /// <summary>
    /// 保存简单模式
    /// </summary>
    public void SaveSimpleGame()
    {
        // Within this class the mode flags are only ever set to true; DeleteAll removes the keys
        // but does not reset these fields.
        IsSimpleGame = true;
        PlayerPrefs.SetInt("KEY_SIMPLE", 1);
    }

    /// <summary>
    /// 保存困难模式
    /// </summary>
    public void SaveDifficultGame()
    {
        IsDifficultyGame = true;
        PlayerPrefs.SetInt("KEY_DIFFICULT", 1);
    }

    /// <summary>
    /// 获取名字
    /// </summary>
    public string GetPlayerName()
    {
        return PlayerPrefs.GetString("KEY_PLAYER_NAME", string.Empty);
    }

    /// <summary>
    /// 保存名字
    /// </summary>
    public void SavePlayerName(string name)
    {
        PlayerPrefs.SetString("KEY_PLAYER_NAME", name);
    }

    /// <summary>
    /// 是否已有生存模式存档
    /// </summary>
    public bool IsHaveSurvivalLife()
    {
        // As with the mode flags, only a stored 1 counts as an existing survival save.
        return PlayerPrefs.GetInt("KEY_HAVE_SURVIVAL_LIFE", -1) == 1 ? true : false;
    }

    /// <summary>
    /// 保存生存模式存档
    /// </summary>
    public void SaveHaveSurvivalLife()
    {
        PlayerPrefs.SetInt("KEY_HAVE_SURVIVAL_LIFE", 1);
    }

    /// <summary>
    /// 获取角色索引
    /// </summary>
    public int GetCharacterIndex()
    {
        return PlayerPrefs.GetInt("KEY_CHARACTER_INDEX", 0);
    }

    /// <summary>
    /// 保存角色索引
    /// </summary>
    /// <param name="index"></param>
    public void SaveCharacterIndex(int index)
    {
        PlayerPrefs.SetInt("KEY_CHARACTER_INDEX", index);
    }

    /// <summary>
    /// 获取存活天数
    /// </summary>
    public int GetSurvivalDayCount()
    {
        // A fresh save starts on day 1, while the time within the day starts at 0.
        return PlayerPrefs.GetInt("KEY_SURVIVAL_DAY_COUNT", 1);
    }
    /// <summary>
    /// 获取存的20小时制的时间
    /// </summary>
    public float GetTimeInDay()
    {
        return PlayerPrefs.GetFloat("KEY_TIME_IN_DAY", 0);
    }
    /// <summary>
    /// 获取玩家位置
    /// </summary>
    public Vector3 GetPlayerPosition()
    {
        // The default string goes through the same parser as a saved one, so a missing key yields
        // (0.86, 0.83, 0).
        string vector3 = PlayerPrefs.GetString("KEY_PLAYER_POSITION", "(0.86,0.83,0)");
        return toVector(vector3);
    }

    /// <summary>
    /// 获取地图位置
    /// </summary>
    public Vector3 GetMapPosition()
    {
        string vector3 = PlayerPrefs.GetString("KEY_MAP_POSITION", "(0.5,0.5,0)");
        return toVector(vector3);
    }

    /// <summary>
    /// 获取HP
    /// </summary>
    public float GetHP()
    {
        // Falls back to the current character's peopleData. CareerController.Instance.people must
        // already be set by SelectCharacter, or this throws NullReferenceException.
        return PlayerPrefs.GetFloat("KEY_HP", CareerController.Instance.people.peopleData.HP);
    }
    /// <summary>
    /// 获取饱食度
    /// </summary>
    public float GetSatiety()
    {
        return PlayerPrefs.GetFloat("KEY_SATIETY", CareerController.Instance.people.peopleData.Satiety);
    }
    /// <summary>
    /// 获取水分
    /// </summary>
    public float GetThirsty()
    {
        return PlayerPrefs.GetFloat("KEY_THIRSTY", CareerController.Instance.people.peopleData.Thirsty);
    }
    /// <summary>
    /// 获取疲劳
    /// </summary>
    public float GetFatigue()
    {
        return PlayerPrefs.GetFloat("KEY_FATIGUE", 0);
    }
    /// <summary>
    /// 是否中毒，发烧
    /// </summary>
    public People.AdditionalStatus GetAdditionalStatus()
    {
        return (People.AdditionalStatus)PlayerPrefs.GetInt("KEY_ADDITIONAL_STATUS", 0);
    }
    /// <summary>
    /// 获取善恶
    /// </summary>
    /// <returns></returns>
    public int GetGoodEvil()
    {
        return PlayerPrefs.GetInt("KEY_GOODEVIL", 0);
    }
    //武器，装备，背包,仓库
    /// <summary>
    /// 获取装备
    /// </summary>
    public string GetEquipmentItemData(int index)
    {
        // Slots are indexed by list position, matching the KEY_EQUIPMENT_ keys written in
        // SaveGameData; a slot that was never saved returns an empty string.
        return PlayerPrefs.GetString("KEY_EQUIPMENT_" + index, string.Empty);
    }
    /// <summary>
    /// 获取武器
    /// </summary>
    public string GetWeaponItemData(int index)
    {
        return PlayerPrefs.GetString("KEY_WEAPON_" + index, string.Empty);
    }
    /// <summary>
    /// 获取背包数据
    /// </summary>
    /// <returns></returns>
    public string GetBackpackItemData(int index)
    {
        return PlayerPrefs.GetString("KEY_BACKPACK_" + index, string.Empty);
    }
    /// <summary>
    ///获取保存的仓库数据 
    /// </summary>
    public string[] GetWarehouseItemData(string warehouseID)
    {
        // With no saved data the string is empty and Split returns one empty entry, not an empty
        // array.
        var data = PlayerPrefs.GetString("KEY_WAREHOUSE_" + warehouseID, string.Empty);
        return data.Split('_');
    }
    /// <summary>
    /// 保存仓库数据
    /// </summary>
    public void SaveWarehouseData(string warehouseID, Item[] items)
    {
        Debug.Log("Save Warehouse Data:" + warehouseID);
        string data = string.Empty;
        for (int i = 0; i < items.Length; i++)
        {
            // Each entry is followed by '_' and the last '_' is trimmed, so items "a" and "b"
            // become "a_b". An item string that itself contains '_' would split into extra entries
            // when read back.
            data += (items[i].GetItemFormatData() + "_");
        }
        data = data.TrimEnd('_');
        PlayerPrefs.SetString("KEY_WAREHOUSE_" + warehouseID, data);
    }

    /// <summary>
    /// 获取仓库等级
    /// </summary>
    public int GetWarehouseLevel(string warehouseID)
    {
        // -1 means no level has been stored for this warehouse.
        return PlayerPrefs.GetInt("KEY_WAREHOUSE_" + warehouseID + "_LEVEL_", -1);
    }

    /// <summary>
    /// 保存仓库等级
    /// </summary>
    public void SaveWarehouseLevel(string warehouseID, int level)
    {
        PlayerPrefs.SetInt("KEY_WAREHOUSE_" + warehouseID + "_LEVEL_", level);
    }

    /// <summary>
    /// 获取接受的任务
    /// </summary>
    /// <returns></returns>
    public string[] GetReceiveTaskIDs()
    {
        string data = PlayerPrefs.GetString("KEY_TASK_RECEIVE", string.Empty);
        // Empty storage yields a single empty ID, as with warehouse data.
        return data.Split(',');
    }

    /// <summary>
    /// 保存接受的任务
    /// </summary>
    public void SaveReceiveTaskIDs()
    {
        string data = string.Empty;
        // Records the keys of the task dictionary in its enumeration order.
        foreach (var id in TaskController.Instance.tasksDictionary.Keys)
        {
            data += (id + ",");
        }
        data = data.TrimEnd(',');
        PlayerPrefs.SetString("KEY_TASK_RECEIVE", data);
    }

    /// <summary>
    /// 获取基地开垦的开始时间
    /// </summary>
    /// <param name="plateID"></param>
    /// <returns></returns>
    public float GetPlateStartTime(string plateID)
    {
        // The PositiveInfinity default marks a plate whose start time was never saved, a value no
        // stored start time equals.
        return PlayerPrefs.GetFloat("KEY_PLATE_START_TIME_" + plateID, float.PositiveInfinity);
    }

    /// <summary>
    /// 保存基地开垦的开始时间
    /// </summary>
    public void SavePlateStartTime(string plateID, float startTime)
    {
        PlayerPrefs.SetFloat("KEY_PLATE_START_TIME_" + plateID, startTime);
    }

    /// <summary>
    /// 获取补给时间
    /// </summary>
    /// <param name="supplyID"></param>
    public float GetSupplyStartTime(string supplyID)
    {
        return PlayerPrefs.GetFloat("KEY_SUPPLY_" + supplyID, float.PositiveInfinity); //如果3级补给还没有开采过
    }

    /// <summary>
    /// 保存补给时间
    /// </summary>
    public void SaveSupplyStartTime(string supplyID, float startTime)
    {
        PlayerPrefs.SetFloat("KEY_SUPPLY_" + supplyID, startTime);
    }

    /// <summary>
    /// 获取正在使用的交通工具
    /// </summary>
    public Vehicle GetUseVehicle()
    {
        // The stored ID is resolved through VehicleController; with no key the lookup receives an
        // empty string.
        return VehicleController.Instance.GetVehicleByID(PlayerPrefs.GetString("KEY_VEHICLE_USE", string.Empty));
    }

    /// <summary>
    /// 保存正在使用的交通工具
    /// </summary>
    public void SaveUseVehicle(string mapID)
    {
        PlayerPrefs.SetString("KEY_VEHICLE_USE", mapID);
        // Saving a vehicle choice also writes the whole game state.
        SaveGameData();
    }

    /// <summary>
    /// 获取交通工具的位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetVehiclePosition(string mapID, Vector3 def)
    {
        // The default vector is formatted with "R" just like a saved one, so both pass through
        // toVector and come back with z set to 0.
        return toVector(PlayerPrefs.GetString("KEY_VEHICLE_POSITION_" + mapID, def.ToString("R")));
    }

    /// <summary>
    /// 获取Dog信息
    /// </summary>
    public Dog GetSaveDog()
    {
        string data = PlayerPrefs.GetString("KEY_PARTNER_DOG", string.Empty);
        // An empty string, which SaveGameData writes when there is no dog, reads back as no dog.
        if (data == string.Empty)
            return null;
        else
            return ParseDog(data);
    }
    /// <summary>
    /// 格式化狗数据
    /// </summary>
    /// <param name="dog"></param>
    /// <returns></returns>
    public string FormatDog(Dog dog)
    {
        // Eight '_'-separated fields, four current stats followed by four maximums, for example
        // "1.5_2_3_4_10_10_10_10". ParseDog reads them back in the same order.
        return dog.explore + "_" + dog.warning + "_" + dog.appetite + "_" + dog.loyal + "_" + dog.maxExplore + "_" + dog.maxWarning + "_" + dog.maxAppetite + "_" + dog.maxLoyal;
    }

    /// <summary>
    /// 解析狗数据
    /// </summary>
    /// <returns></returns>
    public Dog ParseDog(string data)
    {
        Dog dog = new Dog();
        var arr = data.Split('_');
        // A string with fewer than eight fields throws IndexOutOfRangeException. The first four
        // fields parse as float and the last four as int.
        dog.explore = float.Parse(arr[0]);
        dog.warning = float.Parse(arr[1]);
        dog.appetite = float.Parse(arr[2]);
        dog.loyal = float.Parse(arr[3]);
        dog.maxExplore = int.Parse(arr[4]);
        dog.maxWarning = int.Parse(arr[5]);
        dog.maxAppetite = int.Parse(arr[6]);
        dog.maxLoyal = int.Parse(arr[7]);
        return dog;
    }

    public float GetDogBow()
    {
        return PlayerPrefs.GetFloat("KEY_DOGBOW", 0);
    }

    #region 名字
    public string GetDogName()
    {
        return PlayerPrefs.GetString("KEY_DOG_NAME", "Cecile");
    }
    public void SaveDogName(string name)
    {
        PlayerPrefs.SetString("KEY_DOG_NAME", name);
    }
    #endregion
    #region 保存房屋的家id和名
    public string GetHouseMapName(string mapID)
    {
        // The map ID itself is the key, with no prefix, so it shares the key space with every
        // other PlayerPrefs entry.
        return PlayerPrefs.GetString(mapID, string.Empty);
    }
    public void SaveHouseMapName(string mapID, string name)
    {
        PlayerPrefs.SetString(mapID, name);
    }
    #endregion

    /// <summary>
    /// 删除所有save数据
    /// </summary>
    public void DeleteAllData()
    {
        Debug.Log("***** Delete Data *****");
        // Removes every PlayerPrefs key, including settings such as the color value and player
        // name, not just the survival save.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// 保存游戏数据
    /// </summary>
    public void SaveGameData()
    {
        Debug.Log("***** Save Data *****");
        //判断需要保存的数据（ 地图位置（x,y））
        PlayerPrefs.SetInt("KEY_SURVIVAL_DAY_COUNT", TimeController.Instance.survivalDayCount);
        PlayerPrefs.SetFloat("KEY_TIME_IN_DAY", TimeController.Instance.timeInDay);
        PlayerPrefs.SetString("KEY_MAP_POSITION", UI_GameCanvas.controller.GetMapMove().ToString("R"));
        // Positions are saved with Vector3.ToString("R"), which keeps every digit, so 0.86 comes
        // back as 0.86.
        PlayerPrefs.SetString("KEY_PLAYER_POSITION", CareerController.Instance.people.transform.localPosition.ToString("R"));
        // Each vehicle map's position is keyed by its MapID, the same key GetVehiclePosition
        // reads.
        for (int i = 0; i < VehicleController.Instance.vehicleMaps.Length; i++)
        {
            PlayerPrefs.SetString("KEY_VEHICLE_POSITION_" + VehicleController.Instance.vehicleMaps[i].mapData.MapID, VehicleController.Instance.vehicleMaps[i].transform.localPosition.ToString("R"));
        }

        //status
        PlayerPrefs.SetFloat("KEY_HP", CareerController.Instance.people.HP);
        PlayerPrefs.SetFloat("KEY_SATIETY", CareerController.Instance.people.satiety);
        PlayerPrefs.SetFloat("KEY_THIRSTY", CareerController.Instance.people.thirsty);
        PlayerPrefs.SetFloat("KEY_FATIGUE", CareerController.Instance.people.fatigue);
        // The enum is stored as its integer value and restored by the cast in GetAdditionalStatus.
        PlayerPrefs.SetInt("KEY_ADDITIONAL_STATUS", (int)CareerController.Instance.people.additionalStatus);
        PlayerPrefs.SetFloat("KEY_DOGBOW", CareerController.Instance.people.dogBow);
        PlayerPrefs.SetInt("KEY_GOODEVIL", CareerController.Instance.people.goodEvilVaule);
        //dog 保存格式：探索力_警觉性_食欲_下场力_最大探索力_最大警觉性_最大食欲_最大下场力
        if (CareerController.Instance.people.GetDog() != null)
        {
            PlayerPrefs.SetString("KEY_PARTNER_DOG", FormatDog(CareerController.Instance.people.GetDog()));
        }
        else
        {
            // Writing an empty string instead of leaving the old value stops a dog that is gone
            // from reappearing on load.
            PlayerPrefs.SetString("KEY_PARTNER_DOG", string.Empty);
        }
        //装备
        for (int i = 0; i < UI_GameCanvas.controller.EquipmentPanel.equipmentItems.Count; i++)
        {
            var item = UI_GameCanvas.controller.EquipmentPanel.equipmentItems[i];
            // Keys are written for indexes 0 to Count-1, the same indexes the slot getters read.
            PlayerPrefs.SetString("KEY_EQUIPMENT_" + i, item.GetItemFormatData());
        }
        //武器
        for (int i = 0; i < UI_GameCanvas.controller.EquipmentPanel.weaponItems.Count; i++)
        {
            var item = UI_GameCanvas.controller.EquipmentPanel.weaponItems[i];
            PlayerPrefs.SetString("KEY_WEAPON_" + i, item.GetItemFormatData());
        }
        //背包
        for (int i = 0; i < UI_GameCanvas.controller.BackpackPanel.items.Length; i++)
        {
            var item = UI_GameCanvas.controller.BackpackPanel.items[i];
            PlayerPrefs.SetString("KEY_BACKPACK_" + i, item.GetItemFormatData());
        }
    }

    /// <summary>
    /// 将Position字符串转换成向量格式
    /// </summary>
    private Vector3 toVector(string p)
    {
        // Strips the surrounding parentheses and splits on commas, so "(0.86, 0.83, 0)" gives x
        // 0.86 and y 0.83. float.Parse accepts the leading space, and z is always set to 0.
        string[] p2 = p.Trim(new char[] { '(', ')' }).Split(',');
        return new Vector3(float.Parse(p2[0], CultureInfo.InvariantCulture), float.Parse(p2[1], CultureInfo.InvariantCulture), 0);
    }
}
