using UnityEngine;

/// <summary>
/// Rolls once it is activated; it is destroyed when it reaches a boundary.
/// </summary>
public class WheelBall : ObjectBase {

    bool forceAdded;

    public override void DoActiveAction() {
        GetComponent<Rigidbody2D>().isKinematic = false;
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG)) {
            GameManager.Instance.Player.OnDangerousCollide();
        } else if (col.CompareTag(Const.BACKGROUND_TAG)) {
            if (!forceAdded) {
                // The ball is knocked back up and to the left on its first touch of the background.
                GetComponent<Rigidbody2D>().velocity = new Vector2(-4, 3);
                forceAdded = true;
            }
        } else if (col.CompareTag(Const.BOUNDARY_TAG)) {
            Destroy(gameObject);
        }
    }
}
