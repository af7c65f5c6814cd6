// Stand-in for the DOTween tween library (DG.Tweening): DOTween.Sequence/KillAll, Tween, Sequence
// (Append, AppendCallback, Play) and TweenCallback. Tweens are ticked on the engine's frames
// (scaled time) by a hidden runner object; a tween reads its start value on its first tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        private readonly object target;
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private float elapsed;
        private bool started;
        internal bool killed;

        protected Tween() { }

        internal Tween(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.begin = begin;
            this.apply = apply;
        }

        internal virtual bool TargetGone()
        {
            return target is UnityEngine.Object o ? o == null : false;
        }

        // Advances by dt; returns the time left over once finished, or -1 while still running.
        internal virtual float Step(float dt)
        {
            if (!started) { started = true; begin(); }
            elapsed += dt;
            if (elapsed >= duration) { apply(1f); return elapsed - duration; }
            apply(elapsed / duration);
            return -1f;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<object> parts = new List<object>();
        private int index;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            parts.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            parts.Add(callback);
            return this;
        }

        // Sequences start on their own on the next frame, as DOTween's do; Play only returns it.
        public Sequence Play() { return this; }

        internal override bool TargetGone()
        {
            return index < parts.Count && parts[index] is Tween t && t.TargetGone();
        }

        internal override float Step(float dt)
        {
            while (index < parts.Count && !killed)
            {
                if (parts[index] is TweenCallback cb)
                {
                    index++;
                    try { cb(); } catch (Exception e) { Debug.LogException(e); }
                    continue;
                }
                var t = (Tween)parts[index];
                if (t.TargetGone()) { killed = true; return -1f; }
                float left = t.Step(dt);
                if (left < 0f) return -1f;
                dt = left;
                index++;
            }
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        private static TweenRunner runner;

        public static Sequence Sequence()
        {
            return (Sequence)Add(new Sequence());
        }

        // The game always passes complete = false: tweens stop where they are.
        public static int KillAll(bool complete)
        {
            var all = active.ToArray();
            active.Clear();
            foreach (var t in all) t.killed = true;
            return all.Length;
        }

        internal static Tween Add(Tween t)
        {
            if (runner == null)
            {
                active.Clear(); // a destroyed runner means the world was reset
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            active.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed) { active.Remove(t); continue; }
                if (t.TargetGone()) { t.killed = true; active.Remove(t); continue; }
                float left;
                try { left = t.Step(dt); }
                catch (Exception e) { Debug.LogException(e); left = 0f; }
                if (left >= 0f || t.killed) { t.killed = true; active.Remove(t); }
            }
        }
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(Time.deltaTime);
        }
    }
}
