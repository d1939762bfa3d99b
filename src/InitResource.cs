using UnityEngine;

/// <summary>
/// Starting resources, each a prefab with a count granted at game start.
/// </summary>
public class InitResource : MonoBehaviour
{
    [System.Serializable]
    public class Data
    {
        public GameObject resourceObj;
        public float count;
    }

    public InitResource.Data[] dataInitResources;

}
