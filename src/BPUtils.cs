using UnityEngine;

public class BPUtils {
    /// <summary>
    /// The scene's active T if there is one, else a new instance of the resource of that name (a
    /// prefab holding a T).
    /// </summary>
    public static T FindOrLoadResource<T>(string resourceName) where T : Component {
        T found = Object.FindObjectOfType<T>();
        if (found != null) {
            return found;
        }
        GameObject instance = (GameObject)Object.Instantiate(Resources.Load<GameObject>(resourceName));
        return instance.GetComponent<T>();
    }
}
