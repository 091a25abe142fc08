using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools instances of PrefabManager.Prefabs by prefab name: a despawned instance is deactivated and
/// handed out again by the next spawn of that name.
/// </summary>
public class PoolUtil {
    static readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();

    /// <summary>
    /// The instance is named after its prefab and activated at the position, so PoolObject.OnEnable
    /// resets it. Instances destroyed by a level load are dropped.
    /// </summary>
    public static T Spawn<T>(string prefabName, Vector3 position) where T : Component {
        List<Transform> pool;
        if (despawned.TryGetValue(prefabName, out pool)) {
            while (pool.Count > 0) {
                Transform pooled = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                if (pooled != null) {
                    pooled.position = position;
                    pooled.gameObject.SetActive(true);
                    return pooled.GetComponent<T>();
                }
            }
        }
        Transform instance = (Transform)Object.Instantiate(PrefabManager.Prefabs[prefabName], position, Quaternion.identity);
        instance.gameObject.name = prefabName;
        return instance.GetComponent<T>();
    }

    public static void Despawn(Transform instance) {
        instance.gameObject.SetActive(false);
        List<Transform> pool;
        if (!despawned.TryGetValue(instance.name, out pool)) {
            pool = new List<Transform>();
            despawned[instance.name] = pool;
        }
        if (!pool.Contains(instance)) {
            pool.Add(instance);
        }
    }
}
