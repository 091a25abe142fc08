using UnityEngine;

/// <summary>
/// A loading overlay over the scene while a request runs; the next level load takes it away.
/// </summary>
public class LoadingSystem : MonoBehaviour {
    static LoadingSystem instance;
    GameObject overlay;

    public static LoadingSystem Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<LoadingSystem>();
                if (instance == null) {
                    instance = new GameObject("LoadingSystem").AddComponent<LoadingSystem>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// The overlay is a child of this scene object, so a level load destroys both.
    /// </summary>
    public void ShowLoading() {
        if (overlay == null) {
            overlay = new GameObject("LoadingOverlay");
            overlay.transform.parent = transform;
        }
        overlay.SetActive(true);
    }
}
