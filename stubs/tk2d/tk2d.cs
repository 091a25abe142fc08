// Stand-in for 2D Toolkit (tk2d): only what the game calls, written from its callers; state only, nothing drawn.
using System;
using UnityEngine;

/// <summary>A sprite: its scale (a negative x mirrors it) and its draw order.</summary>
public class tk2dSprite : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public int SortingOrder;
}

public class tk2dSpriteAnimationClip
{
    public string name;
}

/// <summary>Keeps the clip last played and whether it is paused.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public bool Paused { get; private set; }

    public void Play(string name)
    {
        if (CurrentClip == null || CurrentClip.name != name)
            CurrentClip = new tk2dSpriteAnimationClip { name = name };
    }

    public void Pause()
    {
        Paused = true;
    }

    public void Resume()
    {
        Paused = false;
    }
}

/// <summary>A text shown in the game world.</summary>
public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}

public class tk2dCamera : MonoBehaviour
{
}

/// <summary>Keeps the layer mask its touch raycasts are limited to.</summary>
public class tk2dUICamera : MonoBehaviour
{
    public LayerMask FilteredMask { get; private set; }

    public void AssignRaycastLayerMask(LayerMask mask)
    {
        FilteredMask = mask;
    }
}
