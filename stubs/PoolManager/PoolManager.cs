// Stand-in for PathologicalGames PoolManager: named spawn pools that instantiate prefabs registered by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        int count;

        void Awake()
        {
            PoolManager.Pools[name.Replace("Pool", "")] = this;
        }

        public void Add(GameObject prefab) => prefabs[prefab.name] = prefab;

        /// <summary>
        /// Each spawn instantiates a fresh copy and nothing is reused, whereas PoolManager hands
        /// back despawned instances.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            if (!prefabs.TryGetValue(prefabName, out var prefab) || prefab == null) prefab = Resources.Load<GameObject>(prefabName);
            var go = Instantiate(prefab);
            go.name = prefabName + (++count).ToString("000");
            go.SetActive(true);
            go.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return go.transform;
        }
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        public new SpawnPool this[string poolName]
        {
            get
            {
                if (!TryGetValue(poolName, out var p) || p == null)
                {
                    var go = new GameObject(poolName + "Pool");
                    Object.DontDestroyOnLoad(go);
                    p = go.AddComponent<SpawnPool>();
                }
                return p;
            }
            set => base[poolName] = value;
        }
    }

    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }
}
