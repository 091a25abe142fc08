/*
 * Fires shots to the left every shootDuration seconds, starting after startDelay, while the player
 * is left of it; the first check that finds the player level with it or to its right cancels the
 * repeat.
 */
using UnityEngine;

public class ShooterAI : ObjectBase {

    public Transform shotLeftPos;
    public float startDelay = 0.1f;
    public float shootDuration = 3f;

    public override void DoActiveAction() {
        InvokeRepeating("CheckToShoot", startDelay, shootDuration);
    }

    public void CheckToShoot() {
        if (GameManager.Instance.Player.CurrentPosition().x < myTransform.position.x) {
            var shotItem = PoolUtil.Spawn<ShotItem>("ShotItem", shotLeftPos.position);
            shotItem.Shoot(true);
        } else {
            CancelInvoke("CheckToShoot");
        }
    }
}
