/*
 * Moves a pooled projectile sideways at a fixed speed and returns it to its pool three seconds
 * after Shoot; touching the player kills it outright.
 */
using UnityEngine;

public class ShotItem : MonoBehaviour {

    public float speed;
    Transform myTransform;

    private void Awake() {
        myTransform = transform;
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG)) {
            GameManager.Instance.Player.Death();
        }
    }

    public void Shoot(bool moveToLeft) {
        if (moveToLeft) {
            // Left-moving shots keep their normal scale, while right-moving ones are mirrored on
            // x.
            myTransform.localScale = new Vector3(1f, 1f, 1f);
            GetComponent<Rigidbody2D>().velocity = new Vector3(-speed, 0f, 0f);
        } else {
            myTransform.localScale = new Vector3(-1f, 1f, 1f);
            GetComponent<Rigidbody2D>().velocity = new Vector3(speed, 0f, 0f);
        }
        
        Invoke("OnAutoRelease", 3f);
    }

    private void OnAutoRelease() {
        PoolUtil.Despawn(myTransform);
    }
}
