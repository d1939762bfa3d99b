/*
 * Exports each equipment prefab's equipmentData to a text file under Application.dataPath/Output
 * from the Inspector context menu, and reads it back. Rows follow the prefab list order after one
 * header line. ResetData restores five numeric fields per row into the matching prefab and leaves
 * type and Name as they are.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OutputEquipment : MonoBehaviour
{
    /// <summary>
    /// Each entry needs an Equipment component, which is fetched without a null check.
    /// </summary>
    public List<GameObject> prefabs = new List<GameObject>();

    public string outputFileName;

    [ContextMenu("OutputData")]
    void OutputData()
    {
        Debug.Log("Output....");
        string path = Application.dataPath + "/Output/" + outputFileName + ".txt";

        StreamWriter sw = null;

        if (!File.Exists(path))
        {
            sw = File.CreateText(path);
            sw.Close();
        }

        string[] s = new string[prefabs.Count + 1];
        // The short header names stand for Defense, Warm, AdditionalGrid, AdditionalMoveSpeed,
        // AdditionalSightDistance, type and Name, in that order.
        s[0] = "Defense Warm Grid MoveSpeed Distance Type Name";
        for (int i = 0; i < prefabs.Count; i++)
        {
           Equipment.Data data = prefabs[i].GetComponent<Equipment>().equipmentData;
            s[i+1] = data.Defense + " " + data.Warm + " " + data.AdditionalGrid + " " + data.AdditionalMoveSpeed + " "
                + data.AdditionalSightDistance + " " + data.type + " " + data.Name;
        }

        File.WriteAllLines(path, s);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("OutputDataOnlyShow")]
    void OutputDataOnlyShow()
    {
        Debug.Log("Output Only Show....");
        string path = Application.dataPath + "/Output/" + outputFileName + ".txt";

        StreamWriter sw = null;

        if (!File.Exists(path))
        {
            sw = File.CreateText(path);
            sw.Close();
        }

        string[] s = new string[prefabs.Count + 1];
        // This tab layout is for reading by eye; it overwrites the same file, and ResetData then
        // cannot split its fields on spaces.
        s[0] = "Defense\t\tWarm\t\tGrid\t\tMoveSpeed\t\tDistance\t\tType\t\tName";
        for (int i = 0; i < prefabs.Count; i++)
        {
            Equipment.Data data = prefabs[i].GetComponent<Equipment>().equipmentData;
            s[i + 1] = data.Defense + "\t\t\t" + data.Warm + "\t\t\t" + data.AdditionalGrid + "\t\t\t" + data.AdditionalMoveSpeed + "\t\t\t"
                + data.AdditionalSightDistance + "\t\t\t" + data.type + "\t\t\t" + data.Name;
        }

        File.WriteAllLines(path, s);
        Debug.Log("Output Finish!");
    }

    [ContextMenu("ResetData")]
    void ResetData()
    {
        Debug.Log("Reset....");
        string path = Application.dataPath + "/Output/" + outputFileName + ".txt";

        string[] arrText = new string[prefabs.Count + 1];

        // The text must hold at least prefabs.Count + 1 lines, or the row lookup throws.
        arrText=File.ReadAllLines(path);
        for (int i = 0; i < prefabs.Count; i++)
        {
            string[] arrData = arrText[i + 1].Split(' ');
            Equipment.Data data = prefabs[i].GetComponent<Equipment>().equipmentData;
            data.Defense = float.Parse(arrData[0]);
            data.Warm = float.Parse(arrData[1]);
            // AdditionalGrid is parsed as int, so its exported text must be a whole number; type
            // and Name, at tokens 5 and 6, are not read.
            data.AdditionalGrid = int.Parse(arrData[2]);
            data.AdditionalMoveSpeed = float.Parse(arrData[3]);
            data.AdditionalSightDistance = float.Parse(arrData[4]);
        }

        Debug.Log("Reset Finish!");
    }
}
