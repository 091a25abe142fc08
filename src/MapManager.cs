/*
 * Switches the camera and player between the main map and a bonus area. Start saves CameraFollow's
 * original bounds, so SetupMainMap can restore them after SetupBonusMap has replaced them. Both
 * setups assume Start has already run.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
	public Vector2 cameraMinXAndY;
	public Vector2 cameraMaxXAndY;
	public GameObject background;
    Vector2 previousCameraMinXAndY;
    Vector2 previousCameraMaxXAndY;
    CameraFollow cameraFolow;
    public EntryPipe startInEntry;
    public EntryPipe returnOutEntry;

	void Start ()
	{
        cameraFolow = FindObjectOfType<CameraFollow>();
        // These saved values are the only copy of the main-map bounds that SetupMainMap restores.
        previousCameraMinXAndY = cameraFolow.minXAndY;
        previousCameraMaxXAndY = cameraFolow.maxXAndY;
	}

    public void SetupBonusMap()
    {
        background.SetActive(false);
        cameraFolow.maxXAndY = cameraMaxXAndY;
        cameraFolow.minXAndY = cameraMinXAndY;
        cameraFolow.GetComponent<Camera>().backgroundColor = Color.black;
        GameManager.Instance.PlayerTween.MoveOutPipe(startInEntry, false);
    }

    public void SetupMainMap()
    {
        cameraFolow.maxXAndY = previousCameraMaxXAndY;
        cameraFolow.minXAndY = previousCameraMinXAndY;
        background.SetActive(true);
        GameManager.Instance.PlayerTween.MoveOutPipe(returnOutEntry, true);
    }
}
