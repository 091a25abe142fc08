/*
 * Bounces the player with force when it touches the spring from anywhere but below, playing the
 * spring clip; frame 3 of that clip applies the same force again.
 */
using UnityEngine;

public class Spring : ObjectBase {

    public Vector2 force;
    private void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG) && !CollideFromBelow()) {
            animator.Play("spring");
            var player = GameManager.Instance.Player;
            player.ForceJump(force);
        }
    }

    public void OnSpringFinish() {
        var player = GameManager.Instance.Player;
        player.ForceJump(force);
    }

    void HandleAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
        if(frameNo == 3){
            OnSpringFinish();
        }
    }
}
