using System.Collections.Generic;
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
    private static PrefabManager mInstance = null;
    public static PrefabManager Instance
    {
        get
        {
            // Looks up the scene object on every access rather than caching it.
            mInstance = FindObjectOfType<PrefabManager>();
            return mInstance;
        }
    }

    /// <summary>
    /// Static, so entries survive scene loads; a prefab under a name already held is skipped.
    /// </summary>
    public static Dictionary<string, Transform> Prefabs = new Dictionary<string, Transform>();
    public Transform[] prefabReferences;

    void Awake()
    {
        foreach (Transform item in prefabReferences)
        {
            if (!Prefabs.ContainsKey(item.name))
            {
                Prefabs.Add(item.name, item);
            }
        }
    }
}
