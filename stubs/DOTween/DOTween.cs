// Stand-in for DOTween (DG.Tweening): only what the game calls, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public enum LoopType { Restart }

    public enum Ease { Linear, InOutElastic }

    /// <summary>Entry point: sequences, kill by id. Tweens live on a hidden runner component.</summary>
    public static class DOTween
    {
        static TweenRunner runner;

        static DOTween()
        {
            Host.Resetting += () => runner = null;
        }

        internal static TweenRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<TweenRunner>();
                }
                return runner;
            }
        }

        /// <summary>
        /// All three arguments are ignored here; DOTween uses them to set tween recycling, safe
        /// mode and log level, while this stub only creates the runner.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            _ = Runner;
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Runner.tweens.Add(s);
            return s;
        }

        /// <summary>Stops every running tween with this id; their OnComplete is not called.</summary>
        public static void Kill(object id)
        {
            foreach (var t in Runner.tweens.ToArray())
            {
                if (Equals(t.id, id))
                {
                    t.killed = true;
                    Runner.tweens.Remove(t);
                }
            }
        }
    }

    /// <summary>Advances the running tweens by scaled time each frame.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            // A copy: callbacks may start or kill tweens while this runs.
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                float dt = Time.deltaTime;
                bool done = t.Run(ref dt);
                if (t.killed || done) tweens.Remove(t);
                if (!t.killed && done)
                {
                    t.killed = true;
                    t.Call(t.onComplete);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal object id;
        internal Action onComplete;
        internal bool killed;

        /// <summary>Uses up dt (leaving what is over in it); true once the tween has ended.</summary>
        internal abstract bool Run(ref float dt);

        internal abstract void Rewind();

        /// <summary>A throwing callback is logged and stops the tween, as a safe mode does.</summary>
        internal void Call(Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween callback failed: " + e.Message);
                killed = true;
            }
        }
    }

    /// <summary>Moves a transform's position (or one axis of it) to an end value over a duration.</summary>
    public sealed class Tweener : Tween
    {
        readonly Transform target;
        readonly int axis; // -1 all, 0 x, 1 y
        readonly Vector3 end;
        readonly float duration;
        readonly bool snapping;
        /// <summary>
        /// New tweens default to linear easing in this stub, unlike DOTween, whose default ease is
        /// OutQuad.
        /// </summary>
        Ease ease = Ease.Linear;
        bool started;
        Vector3 start;
        float elapsed;

        internal Tweener(Transform target, int axis, Vector3 end, float duration, bool snapping)
        {
            this.target = target;
            this.axis = axis;
            this.end = end;
            this.duration = duration;
            this.snapping = snapping;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal override bool Run(ref float dt)
        {
            if (target == null)
            {
                killed = true;
                return false;
            }
            if (!started)
            {
                started = true;
                start = target.position;
            }
            elapsed += dt;
            dt = 0f;
            float k = Eased(duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f);
            Vector3 p = target.position;
            if (axis != 1) p.x = Value(start.x, end.x, k);
            if (axis != 0) p.y = Value(start.y, end.y, k);
            if (axis == -1) p.z = Value(start.z, end.z, k);
            target.position = p;
            if (elapsed < duration) return false;
            dt = elapsed - duration;
            return true;
        }

        internal override void Rewind()
        {
            elapsed = 0f;
        }

        float Value(float a, float b, float k)
        {
            float v = a + (b - a) * k;
            return snapping ? Mathf.Round(v) : v;
        }

        float Eased(float t)
        {
            if (ease == Ease.Linear || t <= 0f || t >= 1f) return t;
            // In-out elastic: exponential swings that overshoot both ends.
            float w = (20f * t - 11.125f) * (2f * Mathf.PI / 4.5f);
            return t < 0.5f
                ? -0.5f * Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin(w)
                : 0.5f * Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin(w) + 1f;
        }
    }

    /// <summary>Runs tweens, intervals and callbacks one after another, optionally looping.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<object> parts = new List<object>(); // Tween, float interval or Action
        int loops = 1;
        int loopsDone;
        int index;
        float waited;

        internal Sequence() { }

        public Sequence Append(Tween tween)
        {
            // A tween in a sequence is run by the sequence, not on its own.
            DOTween.Runner.tweens.Remove(tween);
            parts.Add(tween);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            parts.Add(interval);
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            parts.Add(callback);
            return this;
        }

        /// <summary>
        /// loopType is ignored, so each loop restarts from the first part; DOTween's other loop
        /// types, such as Yoyo, are not imitated.
        /// </summary>
        public Sequence SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        public Sequence SetId(object id)
        {
            this.id = id;
            return this;
        }

        public Sequence OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal override bool Run(ref float dt)
        {
            while (!killed)
            {
                if (index >= parts.Count)
                {
                    loopsDone++;
                    if (loops >= 0 && loopsDone >= loops) return true;
                    Rewind();
                    continue;
                }
                object part = parts[index];
                if (part is Action callback)
                {
                    index++;
                    Call(callback);
                }
                else if (part is float interval)
                {
                    float need = interval - waited;
                    if (dt < need)
                    {
                        waited += dt;
                        dt = 0f;
                        return false;
                    }
                    dt -= need;
                    waited = 0f;
                    index++;
                }
                else
                {
                    var tween = (Tween)part;
                    bool done = tween.Run(ref dt);
                    if (tween.killed) killed = true;
                    else if (!done) return false;
                    else index++;
                }
            }
            return false;
        }

        internal override void Rewind()
        {
            index = 0;
            waited = 0f;
            foreach (var p in parts)
                if (p is Tween t) t.Rewind();
        }
    }

    public static class TransformTweenExtensions
    {
        static Tweener Start(Tweener t)
        {
            DOTween.Runner.tweens.Add(t);
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new Tweener(target, -1, endValue, duration, false));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Start(new Tweener(target, 0, new Vector3(endValue, 0f, 0f), duration, snapping));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Start(new Tweener(target, 1, new Vector3(0f, endValue, 0f), duration, snapping));
        }
    }
}
