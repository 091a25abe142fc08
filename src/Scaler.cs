/*
 * Animates the player between a small and a full size while keeping its feet in place, and makes
 * it blink by toggling its mesh renderer. GrowUp and GrowDown step the sprite scale through 0.7,
 * 0.8, 0.9 and 1 over the given duration with the Player component disabled, then set the collider
 * size and re-enable the player. Start must run before any of these, since it fetches the
 * components they use.
 */
using UnityEngine;
using DG.Tweening;

public class Scaler : MonoBehaviour {
    private Transform myTransfrom;
    private tk2dSprite sprite;
    public float heigh;
    bool activeState;
    MeshRenderer mesh;
    BoxCollider2D boxCollider2D;
    private float currentHeigh;
    private float currentWidth;

    private Player player;

    private void Start() {
        myTransfrom = transform;
        sprite = GetComponent<tk2dSprite>();
        mesh = GetComponent<MeshRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        player = GetComponent<Player>();
        currentHeigh = heigh;
    }

    public void Blink() {
        // Toggles mesh visibility every 0.03 seconds for 1000 loops, about 30 seconds, unless
        // StopBlink or deactivation kills it first. The tween id 11 is shared, so killing it stops
        // every tween tagged 11, not just this object's.
        DOTween.Sequence().AppendInterval(0.03f).AppendCallback(delegate() {
            if (!gameObject.activeSelf) {
                DOTween.Kill(11);
                return;
            }
            this.activeState = !this.activeState;
            this.mesh.enabled = this.activeState;
        }).SetLoops(1000, LoopType.Restart).SetId(11).OnComplete(delegate() {
            if (!gameObject.activeSelf) {
                DOTween.Kill(11);
                return;
            }
            this.activeState = true;
            this.mesh.enabled = true;
        });

    }

    public void StopBlink() {
        DOTween.Kill(11);
        mesh.enabled = true;
    }

    private void ResetScaleAndPosition(bool isLeft, float ratio, bool isGrowUp) {
        // heigh is the height at scale 0.7, so newHeigh equals heigh at ratio 0.7 and heigh / 0.7
        // at ratio 1. Shifting y by half the height change keeps the bottom edge fixed: with heigh
        // 0.7, going from scale 0.7 to 0.8 raises y by 0.05.
        var newHeigh = heigh * ratio / 0.7f;
        myTransfrom.position = new Vector3(myTransfrom.position.x, myTransfrom.position.y - currentHeigh * 0.5f + newHeigh * 0.5f);
        currentHeigh = newHeigh;
        sprite.scale = new Vector3(isLeft ? -ratio : ratio, ratio, ratio);
        player.SetSpriteScale(sprite.scale);
    }

    public void GrowUp(bool isLeft, float duration, float targetScale) {
        player.enabled = false;
        ResetScaleAndPosition(isLeft, 0.8f, true);
        DOTween.Sequence().AppendInterval(duration * 0.5f).AppendCallback(delegate() {
            ResetScaleAndPosition(isLeft, 0.9f, true);
        }).AppendInterval(duration * 0.5f).AppendCallback(delegate() {
            ResetScaleAndPosition(isLeft, 1f, true);
        }).AppendCallback(delegate() {
            // These collider numbers must match the full-size sprite; the small sizes in GrowDown
            // are 0.7 of them.
            boxCollider2D.size = new Vector2(0.48f, 0.96f);
            player.enabled = true;
            GetComponent<CharacterController2D>().skinWidth = 0.02f;
        });
    }

    public void GrowDown(bool isLeft, float duration) {
        player.enabled = false;
        ResetScaleAndPosition(isLeft, 0.9f, false);
        DOTween.Sequence().AppendInterval(duration * 0.5f).AppendCallback(delegate() {
            ResetScaleAndPosition(isLeft, 0.8f, false);
        }).AppendInterval(duration * 0.5f).AppendCallback(delegate() {
            ResetScaleAndPosition(isLeft, 0.7f, false);
        }).AppendCallback(delegate() {
            boxCollider2D.size = new Vector2(0.34f, 0.672f);
            player.enabled = true;
            GetComponent<CharacterController2D>().skinWidth = 0.02f;
        });
    }

    public float CurrentHeigh {
        get {
            return currentHeigh;
        }
    }

    public float CurrentWidth {
        get {
            return GetComponent<BoxCollider2D>().size.x;
        }
    }
}
