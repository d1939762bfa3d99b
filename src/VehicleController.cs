/*
 * Keeps the list of vehicle maps. In Start it moves each one to the position DataManager returns
 * for its MapID and hides the vehicle currently in use. GetVehicleByID finds a Vehicle by MapID.
 */
using UnityEngine;

/// <summary>
/// 地图上的载具：开始时放回保存的位置，正在乘坐的载具隐藏。
/// </summary>
public class VehicleController : MonoBehaviour
{
    public static VehicleController Instance;

    [Header("载具地图")]
    public Map[] vehicleMaps;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < vehicleMaps.Length; i++)
        {
            // Each vehicle's current local position is passed along with its MapID.
            vehicleMaps[i].transform.localPosition = DataManager.Instance.GetVehiclePosition(vehicleMaps[i].mapData.MapID, vehicleMaps[i].transform.localPosition);
        }
        Vehicle useVehicle = DataManager.Instance.GetUseVehicle();
        if (useVehicle != null)
        {
            useVehicle.gameObject.SetActive(false);
        }
    }

    public Vehicle GetVehicleByID(string mapID)
    {
        for (int i = 0; i < vehicleMaps.Length; i++)
        {
            // An empty ID never matches. The first match wins, and the result is null if that map
            // has no Vehicle component.
            if (mapID != string.Empty && vehicleMaps[i].mapData.MapID == mapID)
            {
                return vehicleMaps[i].GetComponent<Vehicle>();
            }
        }
        return null;
    }
}
