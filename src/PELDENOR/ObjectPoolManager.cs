using System.Collections.Generic;
using UnityEngine;

namespace PELDENOR
{
    /// <summary>
    /// Pools of objects made from the Resources prefab of the pool's name.
    /// </summary>
    public class ObjectPoolManager : ModuleManagerBase
    {
        private readonly Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();

        public GameObject Spawn(string name)
        {
            var pool = GlobalTools.TryGet(_pools, name);
            if (pool != null && pool.Count > 0)
            {
                var go = pool.Pop();
                go.SetActive(true);
                return go;
            }
            return Object.Instantiate(Resources.Load<GameObject>(name));
        }

        public void DespawnPools(string name, GameObject[] objects)
        {
            if (objects == null)
                return;
            if (!_pools.TryGetValue(name, out var pool))
            {
                pool = new Stack<GameObject>();
                _pools.Add(name, pool);
            }
            foreach (var go in objects)
            {
                if (go == null || pool.Contains(go))
                    continue;
                go.SetActive(false);
                // Out of its parent, so the next SetParent puts it after the rows spawned before it.
                go.transform.SetParent(null);
                pool.Push(go);
            }
        }
    }
}
