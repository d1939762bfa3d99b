/*
 * Gives each subclass T its own static instance. Awake stores it, and a read before any Awake
 * searches the scene with FindObjectOfType, which returns null if no T exists yet.
 */
using UnityEngine;

namespace DRADELIX
{
    /// <summary>
    /// 单例基类：Instance 在 Awake 中设置，Awake 之前被访问时从场景中查找。
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = this as T;
        }
    }
}
