using UnityEngine;

/// <summary>
/// A pipe the hero can go into. The object carries a solid BoxCollider2D (the hero stands on or
/// bumps it) and a slightly larger trigger BoxCollider2D that tells the hero he touches the pipe.
/// </summary>
public class EntryPipe : MonoBehaviour {
    public IEntry entry;

    /// <summary>
    /// How far the hero's feet may be below the pipe's bottom and still count as level with it.
    /// </summary>
    const float FEET_MARGIN = 0.1f;

    BoxCollider2D solidCollider;

    BoxCollider2D SolidCollider {
        get {
            if (solidCollider == null) {
                foreach (BoxCollider2D box in GetComponents<BoxCollider2D>()) {
                    if (!box.isTrigger) {
                        solidCollider = box;
                    }
                }
            }
            return solidCollider;
        }
    }

    /// <summary>
    /// The solid box's width in the world, also while it is disabled.
    /// </summary>
    public float Width {
        get {
            return SolidCollider.size.x * Mathf.Abs(transform.lossyScale.x);
        }
    }

    public float Heigh {
        get {
            return SolidCollider.size.y * Mathf.Abs(transform.lossyScale.y);
        }
    }

    /// <summary>
    /// Vertical: the hero's centre is within the pipe's width. Horizontal: the hero's feet are
    /// within the pipe's height.
    /// </summary>
    public bool CanMoveIn(Collider2D playerCollider) {
        Bounds hero = playerCollider.bounds;
        Bounds pipe = SolidCollider.bounds;
        if (entry == IEntry.Vertical) {
            return hero.center.x >= pipe.min.x && hero.center.x <= pipe.max.x;
        }
        return hero.min.y >= pipe.min.y - FEET_MARGIN && hero.min.y <= pipe.max.y;
    }

    public void DisableCollidePlayer() {
        SolidCollider.enabled = false;
    }

    public void ReenableCollidePlayer() {
        SolidCollider.enabled = true;
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG)) {
            col.GetComponent<Player>().SetCurrentEntryPipe(this);
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.CompareTag(Const.PLAYER_TAG)) {
            col.GetComponent<Player>().SetCurrentEntryPipe(null);
        }
    }
}
