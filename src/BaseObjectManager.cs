/*
 * Builds an ID-keyed lookup of every item prefab assigned in the inspector and offers editor
 * context-menu exports that write item stats as tab-separated text. Awake fills the dictionary
 * from the nine category lists, so GetResourceByName works only after this component has woken.
 * Each export gathers one category or all of them, builds a header row plus one row per prefab,
 * and overwrites a file under Application.dataPath/Output.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Meant to exist once per scene: Instance is overwritten by whichever copy wakes last.
/// </summary>
public class BaseObjectManager : MonoBehaviour
{
    public static BaseObjectManager Instance;
    /// <summary>
    /// Filled once in Awake and read by GetResourceByName; its keys are the BaseObject.ID of each
    /// prefab across all categories.
    /// </summary>
    private Dictionary<string, GameObject> baseObjects;//字典存所有图片，以便快速访问

    [Header("将所有食物赋值")]
    public List<GameObject> ObjFoodList;
    [Header("将所有饮品赋值")]
    public List<GameObject> ObjDrinkList;
    [Header("将所有装备赋值")]
    public List<GameObject> ObjEquipmentList;
    [Header("将所有武器赋值")]
    public List<GameObject> ObjWeaponList;
    [Header("将所有药品赋值")]
    public List<GameObject> ObjMedicineList;
    [Header("将所有资源赋值")]
    public List<GameObject> ObjNaturalsList;
    [Header("将所有工具赋值")]
    public List<GameObject> ObjToolList;
    [Header("将所其它资源赋值")]
    public List<GameObject> ObjOtherList;
    [Header("将所有武器配件资源赋值")]
    public List<GameObject> ObjWeaponPartList;
    /// <summary>
    /// Every prefab in every list needs a BaseObject component, and IDs must be unique across all
    /// nine lists. Dictionary.Add throws ArgumentException on a repeated key, which stops Awake and
    /// leaves later categories out of the lookup.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // 存储图片到资源字典中
        baseObjects = new Dictionary<string, GameObject>();
        for (int i = 0; i < ObjFoodList.Count; i++)
        {
            // GetComponent is called on each list element, so the lists must hold no empty slots.
            baseObjects.Add(ObjFoodList[i].GetComponent<BaseObject>().ID, ObjFoodList[i]);
        }
        for (int i = 0; i < ObjDrinkList.Count; i++)
        {
            baseObjects.Add(ObjDrinkList[i].GetComponent<BaseObject>().ID, ObjDrinkList[i]);
        }
        for (int i = 0; i < ObjEquipmentList.Count; i++)
        {
            baseObjects.Add(ObjEquipmentList[i].GetComponent<BaseObject>().ID, ObjEquipmentList[i]);
        }
        for (int i = 0; i < ObjWeaponList.Count; i++)
        {
            baseObjects.Add(ObjWeaponList[i].GetComponent<BaseObject>().ID, ObjWeaponList[i]);
        }       
        for (int i = 0; i < ObjMedicineList.Count; i++)
        {
            baseObjects.Add(ObjMedicineList[i].GetComponent<BaseObject>().ID, ObjMedicineList[i]);
        }
        for (int i = 0; i < ObjNaturalsList.Count; i++)
        {
            baseObjects.Add(ObjNaturalsList[i].GetComponent<BaseObject>().ID, ObjNaturalsList[i]);
        }
        for (int i = 0; i < ObjToolList.Count; i++)
        {
            baseObjects.Add(ObjToolList[i].GetComponent<BaseObject>().ID, ObjToolList[i]);
        }
        for (int i = 0; i < ObjOtherList.Count; i++)
        {
            baseObjects.Add(ObjOtherList[i].GetComponent<BaseObject>().ID, ObjOtherList[i]);
        }
        for (int i = 0; i < ObjWeaponPartList.Count; i++)
        {
            baseObjects.Add(ObjWeaponPartList[i].GetComponent<BaseObject>().ID, ObjWeaponPartList[i]);
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException rather than
    /// returning null.
    /// </summary>
    public GameObject GetResourceByName(string id)
    {
        return baseObjects[id];
    }

    /// <summary>
    /// Run from the inspector's context menu; in the editor Application.dataPath is the project's
    /// Assets folder.
    /// </summary>
    [ContextMenu("OutputFoodDataShow")]
    private void OutputFoodDataShow()
    {
        Debug.Log("Output Only Show....");
        var list = ObjFoodList;
        string path = Application.dataPath + "/Output/Food.txt";
        StreamWriter stream = null;
        // File.CreateText throws DirectoryNotFoundException if the Output folder does not exist,
        // and the folder is not created here.
        if (!File.Exists(path))
        {
            stream = File.CreateText(path);
            stream.Close();
        }
        // One slot for the header plus one per prefab, so 12 foods give 13 lines.
        string[] datas = new string[(list.Count)+1];
        datas[0] = "HP"+ "\t\t" +"Satiety" + "\t\t" + "Thirsty" + "\t\t" + "Fatigue" + "\t\t\t" + "Type" + "\t\t\t\t" + "NameCN" + "\t\t\t\t" + "NameEN" + "\t\t\t\t" + "ID";
        for (int i = 0; i < list.Count; i++)
        {
            var data = list[i].GetComponent<Food>().foodData;
            var baseObj = list[i].GetComponent<BaseObject>();
            // Columns follow the header order. The data rows put three tabs between fields while
            // the header uses two to four, so columns line up only roughly.
            datas[i + 1] = data.HP + "\t\t\t" + data.Satiety + "\t\t\t" + data.Thirsty + "\t\t\t" + data.Fatigue + "\t\t\t" + data.type + "\t\t\t" +
                baseObj.NameCN + "\t\t\t" + baseObj.NameEN + "\t\t\t" + baseObj.ID;
        }
              
        // WriteAllLines replaces any existing contents of the file.
        File.WriteAllLines(path, datas);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("OutputDrinkDataShow")]
    private void OutputDrinkDataShow()
    {
        Debug.Log("Output Only Show....");
        var list = ObjDrinkList;

        string path = Application.dataPath + "/Output/Drink.txt";
        StreamWriter stream = null;
        if (!File.Exists(path))
        {
            stream = File.CreateText(path);
            stream.Close();
        }
        string[] datas = new string[(list.Count) + 1];
        datas[0] = "HP" + "\t\t" + "Satiety" + "\t\t" + "Thirsty" + "\t\t" + "Fatigue" + "\t\t\t" + "Type" + "\t\t\t\t" + "NameCN" + "\t\t\t\t" + "NameEN" + "\t\t\t\t" + "ID";
        for (int i = 0; i < list.Count; i++)
        {
            // Drink prefabs are read through the Food component's foodData. Every drink must
            // therefore carry a Food component, or GetComponent returns null and this line throws.
            var data = list[i].GetComponent<Food>().foodData;
            var baseObj = list[i].GetComponent<BaseObject>();
            datas[i + 1] = data.HP + "\t\t\t" + data.Satiety + "\t\t\t" + data.Thirsty + "\t\t\t" + data.Fatigue + "\t\t\t" + data.type + "\t\t\t" +
                baseObj.NameCN + "\t\t\t" + baseObj.NameEN + "\t\t\t" + baseObj.ID;
        }

        File.WriteAllLines(path, datas);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("OutputEquipmentDataShow")]
    private void OutputEquipmentDataShow()
    {
        Debug.Log("Output Only Show....");
        var list = ObjEquipmentList;

        string path = Application.dataPath + "/Output/Equipment.txt";
        StreamWriter stream = null;
        if (!File.Exists(path))
        {
            stream = File.CreateText(path);
            stream.Close();
        }
        string[] datas = new string[(list.Count) + 1];
        // Grid, MoveSpeed and Distance in the header correspond to AdditionalGrid,
        // AdditionalMoveSpeed and AdditionalSightDistance in each row.
        datas[0] = "Defense"+"\t\t"+"Warm"+ "\t\t" + "Grid" + "\t\t" + "MoveSpeed" + "\t\t" + "Distance" + "\t\t" + "Type" + "\t\t" + "NameCN" + "\t\t" + "NameEN" + "\t\t" + "ID";
        for (int i = 0; i < list.Count; i++)
        {
            var data = list[i].GetComponent<Equipment>().equipmentData;
            var baseObj = list[i].GetComponent<BaseObject>();
            datas[i + 1] = data.Defense + "\t\t\t" + data.Warm + "\t\t\t" + data.AdditionalGrid + "\t\t\t" + data.AdditionalMoveSpeed + "\t\t\t" + data.AdditionalSightDistance + "\t\t\t" + data.type + "\t\t\t" +
                baseObj.NameCN + "\t\t\t" + baseObj.NameEN + "\t\t\t" + baseObj.ID;
        }

        File.WriteAllLines(path, datas);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("OutputWeaponDataShow")]
    private void OutputWeaponDataShow()
    {
        Debug.Log("Output Only Show....");
        var list = ObjWeaponList;

        string path = Application.dataPath + "/Output/Weapon.txt";
        StreamWriter stream = null;
        if (!File.Exists(path))
        {
            stream = File.CreateText(path);
            stream.Close();
        }
        string[] datas = new string[(list.Count) + 1];
        datas[0] = "Attack" + "\t\t" + "Interval" + "\t\t" + "Distance" + "\t\t" + "Type" + "\t\t" + "NameCN" + "\t\t" + "NameEN" + "\t\t" + "ID";
        for (int i = 0; i < list.Count; i++)
        {
            // Each weapon prefab needs a Weapon component; its rows hold attack, interval and
            // distance ahead of the shared name and ID columns.
            var data = list[i].GetComponent<Weapon>().weaponData;
            var baseObj = list[i].GetComponent<BaseObject>();
            datas[i + 1] = data.Attack + "\t\t\t" + data.Interval + "\t\t\t" + data.Distance + "\t\t\t" + data.type + "\t\t\t" +
                baseObj.NameCN + "\t\t\t" + baseObj.NameEN + "\t\t\t" + baseObj.ID;
        }

        File.WriteAllLines(path, datas);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("OutputMedicineDataShow")]
    private void OutputMedicineDataShow()
    {
        Debug.Log("Output Only Show....");
        var list = ObjMedicineList;

        string path = Application.dataPath + "/Output/Medicine.txt";
        StreamWriter stream = null;
        if (!File.Exists(path))
        {
            stream = File.CreateText(path);
            stream.Close();
        }
        string[] datas = new string[(list.Count) + 1];
        datas[0] = "HP"+ "\t\t" + "Fatigue" + "\t\t\t" + "Type" + "\t\t\t\t" + "NameCN" + "\t\t\t\t" + "NameEN" + "\t\t\t\t" + "ID";
        for (int i = 0; i < list.Count; i++)
        {
            // Medicine rows carry only HP and Fatigue besides the shared type, name and ID
            // columns.
            var data = list[i].GetComponent<Medicine>().medicineData;
            var baseObj = list[i].GetComponent<BaseObject>();
            datas[i + 1] = data.HP + "\t\t\t" + data.Fatigue + "\t\t\t" + data.type + "\t\t\t" +
                baseObj.NameCN + "\t\t\t" + baseObj.NameEN + "\t\t\t" + baseObj.ID;
        }

        File.WriteAllLines(path, datas);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("OutputBaseObjectDataShow")]
    private void OutputBaseObjectDataShow()
    {
        Debug.Log("Output Only Show....");
        // Concatenates all nine categories starting with drinks and food, so the file order
        // differs from the insertion order used in Awake.
        var list = new List<GameObject>();
        list.AddRange(ObjDrinkList);
        list.AddRange(ObjFoodList);
        list.AddRange(ObjMedicineList);
        list.AddRange(ObjWeaponList);
        list.AddRange(ObjEquipmentList);
        list.AddRange(ObjNaturalsList);
        list.AddRange(ObjToolList);
        list.AddRange(ObjOtherList);
        list.AddRange(ObjWeaponPartList);
        string path = Application.dataPath + "/Output/BaseObject.txt";
        StreamWriter stream = null;
        if (!File.Exists(path))
        {
            stream = File.CreateText(path);
            stream.Close();
        }
        // One header line plus one line per prefab across every category combined.
        string[] datas = new string[(list.Count) + 1];
        datas[0] = "Type" + "\t\t\t" + "NameCN"+ "\t\t\t\t\t\t\t\t" + "Value" + "\t\t\t\t\t\t\t\t" + "NameEN" + "\t\t\t\t\t\t\t\t" + "ID";
        for (int i = 0; i < list.Count; i++)
        {
            var baseObj = list[i].GetComponent<BaseObject>();
            // The type column comes from a Sort component, which every prefab in any list must
            // have. PadRight widens names and IDs to a fixed width: a 5-character name padded to
            // 25 gains 20 spaces, while longer strings are left unchanged.
            datas[i + 1] = list[i].GetComponent<Sort>().type + "\t\t\t" + baseObj.NameCN.PadRight(25) + "\t\t\t" + baseObj.Value + "\t\t\t" +
                baseObj.NameEN.PadRight(50) + "\t\t\t" + baseObj.ID.PadRight(50);
        }

        File.WriteAllLines(path, datas);
        Debug.Log("Output Finish!");
    }
}
