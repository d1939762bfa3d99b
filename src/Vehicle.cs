/*
 * Lets the player enter and leave a vehicle by hiding and showing its object, and weighs the
 * warehouse items saved under the vehicle's map ID.
 */
using UnityEngine;
using System.Globalization;

public class Vehicle : MonoBehaviour
{
    [System.Serializable]
    public class Data
    {
        public float Weight;
        public int GridCount;
        public float MoveSpeed;
        public float FuelConsumption;
        public GameObject GasObj;
    }

    public Data vehicleData;

    public void InToVehicle()
    {
        // The vehicle hides only when the player accepts it.
        if (CareerController.Instance.people.EnterVehicle(this))
        {
            gameObject.SetActive(false);
        }
    }

    public void OutFromVehicle()
    {
        gameObject.SetActive(true);
        // Reappears one unit above the player.
        transform.position = CareerController.Instance.people.transform.position + new Vector3(0, 1, 0);
    }

    /// <summary>
    /// Each non-empty saved entry is "ID,count,...", and its resource weight is multiplied by the
    /// count. Example: weight 2 with count 3 adds 6.
    /// </summary>
    public float GetSaveAllItemsWeight()
    {
        string[] allWarehouseItems = DataManager.Instance.GetWarehouseItemData(GetComponent<Map>().mapData.MapID);
        float i = 0;
        for (int j = 0; j < allWarehouseItems.Length; j++)
        {
            if (allWarehouseItems[j] != string.Empty)
            {
                GameObject tempObj = BaseObjectManager.Instance.GetResourceByName(allWarehouseItems[j].Split(',')[0]);
                i += (tempObj.GetComponent<BaseObject>().Weight * float.Parse(allWarehouseItems[j].Split(',')[1], CultureInfo.InvariantCulture));
            }
        }

        return i;
    }
}
