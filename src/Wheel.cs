/*
 * Stays still until activated, then lets physics move it; touching the player reports a dangerous
 * collision.
 */
using UnityEngine;
using DG.Tweening;

public class Wheel : ObjectBase {

    public override void DoActiveAction() {
        rigidbody2D.isKinematic = false;
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG)) {
            GameManager.Instance.Player.OnDangerousCollide();
        }
    }
}
