// Stand-in for HOTween (Holoville.HOTween): only what the game calls, written from its callers.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Path;

namespace Holoville.HOTween
{
    public enum EaseType { Linear }

    public enum LoopType { Yoyo }

    /// <summary>What to tween: one property along a path, its ease and its loops.</summary>
    public class TweenParms
    {
        internal string property;
        internal PlugVector3Path path;
        internal int loops = 1;

        public TweenParms Prop(string propertyName, PlugVector3Path plug)
        {
            property = propertyName;
            path = plug;
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            return this;
        }

        public TweenParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }
    }

    /// <summary>Moves a target's Vector3 property along a path at constant speed, back and forth per loop.</summary>
    public class Tweener
    {
        readonly object target;
        readonly float duration;
        readonly TweenParms parms;
        readonly float[] along; // distance along the path at each point
        float elapsed;
        internal bool paused, ended;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            var points = parms.path.points;
            along = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
                along[i] = along[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }

        public void Pause()
        {
            paused = true;
        }

        internal void Step(float dt)
        {
            if (target is Object unityObject && unityObject == null)
            {
                ended = true;
                return;
            }
            elapsed += dt;
            float phase = duration > 0f ? elapsed / duration : 1f;
            if (parms.loops >= 0 && phase >= parms.loops)
            {
                phase = parms.loops;
                ended = true;
            }
            int leg = (int)phase;
            float k = phase - leg;
            if (phase >= 1f && k == 0f) { leg--; k = 1f; } // an end reached exactly stays at that end
            if (leg % 2 == 1) k = 1f - k; // yoyo: odd loops run backwards
            target.GetType().GetProperty(parms.property).SetValue(target, PointAt(k));
        }

        Vector3 PointAt(float k)
        {
            var points = parms.path.points;
            float s = k * along[along.Length - 1];
            for (int i = 1; i < points.Length; i++)
            {
                if (s <= along[i])
                {
                    float seg = along[i] - along[i - 1];
                    return seg > 0f ? Vector3.Lerp(points[i - 1], points[i], (s - along[i - 1]) / seg) : points[i];
                }
            }
            return points[points.Length - 1];
        }
    }

    public static class HOTween
    {
        static Runner runner;

        static HOTween()
        {
            Host.Resetting += () => runner = null;
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (runner == null)
            {
                var go = new GameObject("[HOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            var tweener = new Tweener(target, duration, parms);
            runner.tweens.Add(tweener);
            return tweener;
        }

        /// <summary>Hidden component advancing the tweens by scaled time each frame.</summary>
        internal sealed class Runner : MonoBehaviour
        {
            internal readonly List<Tweener> tweens = new List<Tweener>();

            void Update()
            {
                foreach (var t in tweens.ToArray())
                {
                    if (!t.paused) t.Step(Time.deltaTime);
                    if (t.ended) tweens.Remove(t);
                }
            }
        }
    }
}

namespace Holoville.HOTween.Path
{
    /// <summary>The points a path tween runs through.</summary>
    public class PlugVector3Path
    {
        internal readonly Vector3[] points;

        internal PlugVector3Path(Vector3[] points)
        {
            this.points = points;
        }

        /// <summary>The points are moved through as given, flat or not.</summary>
        public PlugVector3Path Is2D(bool value)
        {
            return this;
        }
    }

    /// <summary>A path drawn in the scene as world points.</summary>
    public class HOPath : MonoBehaviour
    {
        public Vector3[] Points;

        public PlugVector3Path MakePlugVector3Path()
        {
            return new PlugVector3Path(Points);
        }
    }
}
