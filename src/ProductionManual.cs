/*
 * Holds recipe lists for six categories. Each Manual names the produced object and count, the
 * needed items with their counts, and an optional special item. Being a SingletonMonoBehaviour,
 * the class is reached through ProductionManual.Instance.
 */
using System;
using UnityEngine;
using DRADELIX;

/// <summary>
/// 制作手册：每类物品的配方。
/// </summary>
public class ProductionManual : SingletonMonoBehaviour<ProductionManual>
{
    [Serializable]
    public class NeedResource
    {
        public GameObject NeedObjs;
        public int NeedCount;
    }

    [Serializable]
    public class Manual
    {
        public GameObject ProduceObject;
        public int ProduceCount = 1;
        public NeedResource[] NeedResources;
        [Tooltip("配方另外需要的特殊物品，每次制作消耗 SpecialConsume 个")]
        public GameObject UseSpecialObject;
        public float SpecialConsume = 1;
    }

    [Header("食物")]
    public Manual[] manualFoods;
    [Header("装备")]
    public Manual[] manualEquipments;
    [Header("武器")]
    public Manual[] manualWeapons;
    [Header("药品")]
    public Manual[] manualMedicines;
    [Header("资源")]
    public Manual[] manualNaturals;
    [Header("工具")]
    public Manual[] manualTools;

    //复制一份配方，修改数量时不影响原配方
    public Manual GetNewManual(Manual manual)
    {
        // Each NeedResource is a new object, so counts can be changed on the copy. ProduceObject,
        // UseSpecialObject and every NeedObjs remain references to the same GameObjects. A null
        // NeedResources throws at its Length.
        Manual newManual = new Manual();
        newManual.ProduceObject = manual.ProduceObject;
        newManual.ProduceCount = manual.ProduceCount;
        newManual.UseSpecialObject = manual.UseSpecialObject;
        newManual.SpecialConsume = manual.SpecialConsume;
        newManual.NeedResources = new NeedResource[manual.NeedResources.Length];
        for (int i = 0; i < manual.NeedResources.Length; i++)
        {
            newManual.NeedResources[i] = new NeedResource();
            newManual.NeedResources[i].NeedObjs = manual.NeedResources[i].NeedObjs;
            newManual.NeedResources[i].NeedCount = manual.NeedResources[i].NeedCount;
        }
        return newManual;
    }
}
