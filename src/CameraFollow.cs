using UnityEngine;

/// <summary>
/// Moves the camera toward the player with smoothing, within fixed bounds.
/// </summary>
public class CameraFollow : MonoBehaviour {

    public Vector2 maxXAndY; // Maximum x and y position
    public Vector2 minXAndY; // Minimum x and y position
    public float xMargin = 1f; // Distance in x before camera move
    public float yMargin = 1f; // Distance in y before camera move

    public float xSmooth = 8f; // How fast the camera move to the new position over x
    public float ySmooth = 8f; // How fast the camera move to the new position over y

    Vector3 updatedPos = Vector3.zero;
    Transform playerTransform;
    [HideInInspector]
    Transform camTransform;
    float targetX;
    float targetY;

    void Awake() {
        playerTransform = GameObject.FindGameObjectWithTag(Const.PLAYER_TAG).transform;
        camTransform = transform;
        // The camera keeps its original z; only x and y follow the player.
        updatedPos.z = camTransform.position.z;
    }

    private bool CheckXMargin() {
        // Returns true if the distance between the camera and the player in the x axis is greater than the x margin
        return Mathf.Abs(camTransform.position.x - playerTransform.position.x) > xMargin;
    }

    private bool CheckYMargin() {
        // Returns true if the distance between the camera and the player in the y axis is greater than the y margin
        return Mathf.Abs(camTransform.position.y - playerTransform.position.y) > yMargin;
    }

    void Update() {
        targetX = camTransform.position.x;
        targetY = camTransform.position.y;
        if (CheckXMargin()) {
            // Each frame covers xSmooth * deltaTime of the gap. Example: 8 * 0.016 = 0.128 of the
            // gap at 60 fps.
            targetX = Mathf.Lerp(camTransform.position.x, playerTransform.position.x, xSmooth * Time.deltaTime);
        }

        if (CheckYMargin()) {
            targetY = Mathf.Lerp(camTransform.position.y, playerTransform.position.y, ySmooth * Time.deltaTime);
        }

        // The target is clamped to minXAndY..maxXAndY so the view never goes past the level edges.
        targetX = targetX < minXAndY.x ? minXAndY.x : (targetX > maxXAndY.x ? maxXAndY.x : targetX);
        targetY = targetY < minXAndY.y ? minXAndY.y : (targetY > maxXAndY.y ? maxXAndY.y : targetY);

        updatedPos.x = targetX;
        updatedPos.y = targetY;

        camTransform.position = updatedPos;
    }
}
