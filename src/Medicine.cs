/*
 * Applies a medicine to a person and describes it in Chinese or English. UseMedicine scales HP and
 * fatigue by the Treatment skill of CareerController's person. It then clears the statuses the
 * medicine relieves, calls RecoveryPeople and adds the medicine's own statuses. The describe
 * methods list each nonzero effect and each non-empty status set.
 */
using UnityEngine;

public class Medicine : MonoBehaviour
{
    public enum Type
    {
        Coldrex = 1,
        Febrifuge = 2,
        Anticatarrhals = 3,
        Bandage = 4,
        BloodBag = 5,
        Serum = 6,
        Analeptic = 7,
        MedicalBag = 8,
    }

    /// <summary>
    /// relieveStatue and additionalStatus are flag sets; a bit in both ends up set after use,
    /// because removal runs first.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        [Tooltip("药品名称")]
        public string Name;

        public float HP;

        public float Fatigue;

        [Tooltip("解除的附加状态")]
        public People.AdditionalStatus relieveStatue;

        [Tooltip("新增加的附加状态")]
        public People.AdditionalStatus additionalStatus;

        [Tooltip("药品类型")]
        public Type type = Type.Coldrex;

    }

    public Medicine.Data medicineData;

    /// <summary>
    /// 使用药品
    /// </summary>
    /// <param name="people"></param>
    public void UseMedicine(People people)
    {
        Debug.Log("Use Medicine:" + medicineData.Name);

        // The effect grows 10% per Treatment point, taken from CareerController's person rather
        // than the parameter: Treatment 5 turns HP 20 into 20*1.5 = 30.
        people.HP += medicineData.HP * (1 + ((CareerController.Instance.people.peopleData.Treatment) / 10f));
        people.fatigue += medicineData.Fatigue * (1 + ((CareerController.Instance.people.peopleData.Treatment) / 10f));

        // AND with the complement clears only the relieved bits and keeps every other status.
        people.additionalStatus = people.additionalStatus & ~medicineData.relieveStatue;
        // Runs after relief and before new statuses are added, so it sees the reduced status set.
        people.RecoveryPeople();      

        people.additionalStatus = people.additionalStatus | medicineData.additionalStatus;
    }

    public string GetMedicineData()
    {
        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            return getMedicineDataCN();
        }
        else
        {
            return getMedicineDataEN();
        }        
    }

    /// <summary>
    /// 获取药品数据
    /// </summary>
    /// <returns></returns>
    private string getMedicineDataEN()
    {
        // Shows the raw HP and Fatigue, not the Treatment-scaled amounts UseMedicine applies.
        string data = string.Empty;

        if (medicineData.HP != 0)
        {
            data += "HP:" + medicineData.HP + "\n";
        }

        if (medicineData.Fatigue != 0)
        {
            data += "Fatigue:" + medicineData.Fatigue + "\n";
        }

        string relieveStatus = People.ToFormatAdditionalStatusName(medicineData.relieveStatue,",");
        if(relieveStatus != string.Empty)
        {
            data += "Relieve Statue:" + relieveStatus + "\n";

        }

        string additionalStatus = People.ToFormatAdditionalStatusName(medicineData.additionalStatus,",");
        if(additionalStatus != string.Empty)
        {
            data += "Add Statue:" + additionalStatus;
        }

        return data;
    }

    private string getMedicineDataCN()
    {
        string data = string.Empty;

        if (medicineData.HP != 0)
        {
            data += "HP:" + medicineData.HP + "\n";
        }

        if (medicineData.Fatigue != 0)
        {
            data += "疲劳:" + medicineData.Fatigue + "\n";
        }


        string relieveStatus = People.ToFormatAdditionalStatusName(medicineData.relieveStatue,",");
        if (relieveStatus != string.Empty)
        {
            data += "解除状态:" + relieveStatus + "\n";

        }

        string additionalStatus = People.ToFormatAdditionalStatusName(medicineData.additionalStatus,",");
        if (additionalStatus != string.Empty)
        {
            data += "增加状态:" + additionalStatus;
        }


        return data;
    }

}
