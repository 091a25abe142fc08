// Stand-in for NGUI: only what the game calls, written from its callers; nothing drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIToggle : MonoBehaviour
{
    public bool startsActive;
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

/// <summary>
/// A UI animation reduced to its factor (0 hidden .. 1 shown): a play waits delay, then moves the
/// factor to its end over duration of scaled time, then raises onFinished.
/// </summary>
public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public float tweenFactor;

    public event System.Action onFinished;

    bool playing;
    float direction;
    float waited;

    public void PlayForward()
    {
        Play(1f);
    }

    public void PlayReverse()
    {
        Play(-1f);
    }

    // A play while another runs restarts from the current factor in the new direction.
    void Play(float dir)
    {
        direction = dir;
        waited = 0f;
        playing = true;
    }

    void Update()
    {
        if (!playing) return;
        float dt = Time.deltaTime;
        if (waited < delay)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
        }
        tweenFactor = Mathf.Clamp01(tweenFactor + direction * (duration > 0f ? dt / duration : 1f));
        if (direction > 0f ? tweenFactor >= 1f : tweenFactor <= 0f)
        {
            playing = false;
            if (onFinished != null) onFinished();
        }
    }
}
