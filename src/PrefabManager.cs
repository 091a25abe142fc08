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
    /// Static, so entries survive scene loads; names must stay unique or Add throws.
    /// </summary>
    public static Dictionary<string, Transform> Prefabs = new Dictionary<string, Transform>();
    public Transform[] prefabReferences;

    void Awake()
    {
        foreach (Transform item in prefabReferences)
        {
            // Checks values, not names, so a different prefab with an existing name still throws.
            if (!Prefabs.ContainsValue(item))
            {
                Prefabs.Add(item.name, item);
            }
        }
    }
}
