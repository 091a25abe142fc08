// Stand-in for the CharacterController2D library: only what the game calls, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object's BoxCollider2D as a box that stops against solid (non-trigger) boxes, first
/// sideways then up or down, casting a few rays from each leading side.
/// </summary>
public class CharacterController2D : MonoBehaviour
{
    const int RaysPerSide = 3;

    public float skinWidth = 0.02f;
    public Vector3 velocity;
    public bool isGrounded;

    public event Action<RaycastHit2D> onControllerCollidedEvent;
    public event Action<Collider2D> onTriggerEnterEvent;
    public event Action<Collider2D> onTriggerExitEvent;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (onTriggerEnterEvent != null) onTriggerEnterEvent(col);
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (onTriggerExitEvent != null) onTriggerExitEvent(col);
    }

    public void move(Vector3 delta)
    {
        var hits = new List<RaycastHit2D>();
        Bounds box = GetComponent<BoxCollider2D>().bounds;
        Vector2 min = box.min;
        Vector2 max = box.max;

        if (delta.x != 0f)
        {
            float dir = Mathf.Sign(delta.x);
            float x = (dir > 0f ? max.x : min.x) - dir * skinWidth;
            float reach = Cast(x, min.y, max.y, true, dir, Mathf.Abs(delta.x), hits);
            delta.x = dir * reach;
            min.x += delta.x;
            max.x += delta.x;
        }

        if (delta.y != 0f)
        {
            float dir = Mathf.Sign(delta.y);
            float y = (dir > 0f ? max.y : min.y) - dir * skinWidth;
            delta.y = dir * Cast(y, min.x, max.x, false, dir, Mathf.Abs(delta.y), hits);
            min.y += delta.y;
        }

        transform.position += delta;

        // Standing: something solid within skinWidth under the feet.
        isGrounded = Cast(min.y + skinWidth, min.x, max.x, false, -1f, skinWidth, null) < skinWidth;

        if (Time.deltaTime > 0f)
            velocity = delta / Time.deltaTime;

        if (onControllerCollidedEvent != null)
            foreach (var hit in hits) onControllerCollidedEvent(hit);
    }

    /// <summary>
    /// Casts rays from a side of the box (at <paramref name="at"/>, skinWidth inside it, spread from
    /// <paramref name="from"/> to <paramref name="to"/> along the side) in direction
    /// <paramref name="dir"/>; returns how far the box may go, at most <paramref name="distance"/>;
    /// below 0 when a solid box came inside the skin, which puts the box back against it.
    /// </summary>
    float Cast(float at, float from, float to, bool horizontal, float dir, float distance, List<RaycastHit2D> hits)
    {
        Vector2 rayDir = horizontal ? new Vector2(dir, 0f) : new Vector2(0f, dir);
        float allowed = distance;
        for (int i = 0; i < RaysPerSide; i++)
        {
            float along = Mathf.Lerp(from + skinWidth, to - skinWidth, i / (float)(RaysPerSide - 1));
            Vector2 origin = horizontal ? new Vector2(at, along) : new Vector2(along, at);
            foreach (var hit in Physics2D.RaycastAll(origin, rayDir, distance + skinWidth))
            {
                var col = hit.collider;
                if (col.isTrigger || col.gameObject == gameObject) continue;
                if (Inside(col.bounds, origin)) continue; // already overlapping it: no sweep stop
                allowed = Mathf.Min(allowed, hit.distance - skinWidth);
                if (hits != null) hits.Add(hit);
                break; // nearest solid on this ray
            }
        }
        return allowed;
    }

    static bool Inside(Bounds b, Vector2 p)
    {
        return p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y;
    }
}
