/*
 * Disables its own collider on the player's first touch so the win fires only once, then calls
 * GameWin half a second later.
 */
using UnityEngine;
using DG.Tweening;

public class WinFlag : MonoBehaviour {

    public void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG)) {
            GetComponent<Collider2D>().enabled = false;
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(delegate () {
                GameManager.Instance.GameWin();
            });
        }
    }
}
