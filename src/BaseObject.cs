/*
 * Item data common to every resource: ID, Chinese and English names and descriptions, weight,
 * value, a completion flag and stack size.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    public string ID;
    public string NameEN;
    public string NameCN;
    public string Describe;
    public string DescribeCN;

    public float Weight;

    [HideInInspector]
    public float tempValue;

    public float Value = 1;

    public bool IsComplete = false;
     public bool IsStack = true;
    public float StackCount = 20;
}
