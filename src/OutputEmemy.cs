/*
 * Exports the stats of each enemy prefab in the list to a text file under
 * Application.dataPath/Output, and can load them back. The Output methods run from the Inspector
 * context menu and write a header plus one row per prefab, in list order. ResetData parses that
 * file and writes seven numbers from each row into the matching prefab's enemyData, so row i+1
 * must still belong to prefabs[i].
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OutputEmemy : MonoBehaviour
{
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

        // One slot for the header plus one per prefab, so an empty list writes only the header.
        string[] s = new string[prefabs.Count + 1];
        s[0] = "HP Defense Attack MoveSpeed AttackDistance AttackInterval PeopleAdditionalProbability Name";
        for (int i = 0; i < prefabs.Count; i++)
        {
           Enemy.Data data = prefabs[i].GetComponent<Enemy>().enemyData;
            // Single spaces separate the fields, with two before Name; ResetData reads only the
            // first seven tokens, so the empty token and Name are never parsed.
            s[i+1] = data.HP + " " + data.Defense + " " + data.Attack + " " + data.MoveSpeed + " "
                + data.AttackDistance + " " + data.AttackInterval + " " + data.PeopleAdditionalProbability + "  " + data.Name;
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
        // Writes to the same path as OutputData but separates fields with tabs, so after this runs
        // ResetData finds no space-separated numbers to parse.
        s[0] = "HP\t\tDefense\t\tAttack\t\tMoveSpeed\t\tAttackDistance\t\tAttackInterval\t\tPeopleAdditionalProbability\t\tName";
        for (int i = 0; i < prefabs.Count; i++)
        {
            Enemy.Data data = prefabs[i].GetComponent<Enemy>().enemyData;
            s[i + 1] = data.HP + "\t\t\t" + data.Defense + "\t\t\t" + data.Attack + "\t\t\t" + data.MoveSpeed + "\t\t\t"
                + data.AttackDistance + "\t\t\t" + data.AttackInterval + "\t\t\t" + data.PeopleAdditionalProbability + "\t\t\t\t\t\t" + data.Name;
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

        // The text needs at least prefabs.Count + 1 lines; index 0 is the header and is skipped.
        arrText=File.ReadAllLines(path);
        for (int i = 0; i < prefabs.Count; i++)
        {
            string[] arrData = arrText[i + 1].Split(' ');
            Enemy.Data data = prefabs[i].GetComponent<Enemy>().enemyData;
            data.HP = float.Parse(arrData[0]);
            data.Defense = float.Parse(arrData[1]);
            data.Attack = float.Parse(arrData[2]);
            data.MoveSpeed = float.Parse(arrData[3]);
            data.AttackDistance =float.Parse(arrData[4]);
            data.AttackInterval = float.Parse(arrData[5]);
            data.PeopleAdditionalProbability = float.Parse(arrData[6]);
        }

        Debug.Log("Reset Finish!");
    }
}
