/*
 * Moves the spike up and down forever once activated. After startDelay, FireUp and FireDown call
 * each other, each moving heigh over one second and then waiting delay, so with delay 1 a full
 * cycle takes 4 seconds. Touching the player reports a dangerous collision.
 */
using UnityEngine;
using DG.Tweening;

public class Spike : ObjectBase {

    public float startDelay = 0;
    public float delay = 1;
    float heigh = 0.36f;

    private void FireUp() {
        DOTween.Sequence().Append(myTransform.DOMoveY(myTransform.position.y + heigh, 1).SetEase(Ease.Linear)).AppendInterval(delay).AppendCallback(delegate () {
            
            FireDown();
        });
    }

    private void FireDown() {
        DOTween.Sequence().Append(myTransform.DOMoveY(myTransform.position.y - heigh, 1).SetEase(Ease.Linear)).AppendInterval(delay).AppendCallback(delegate () {
            FireUp();
        });
    }

    public override void DoActiveAction() {
        DOTween.Sequence().AppendInterval(startDelay).AppendCallback(delegate () {
            FireUp();
        });
    }

    public void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag(Const.PLAYER_TAG)) {
            GameManager.Instance.Player.OnDangerousCollide();
        }
    }
}
