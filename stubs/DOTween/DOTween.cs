// Stand-in for the DOTween tweening library (DG.Tweening): the members the scripts call. Tweens move their
// transform linearly every frame (advanced on UnityEngine.Host.LateUpdate), sequences run their parts in turn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal bool isIndependentUpdate;
        internal bool killed;

        // Advances by dt seconds; true when finished, leftover = time past the end.
        internal abstract bool Advance(float dt, out float leftover);
        internal abstract bool Targets(Transform t);
        internal abstract bool TargetGone();
    }

    public class Tweener : Tween
    {
        internal Transform target;
        float duration;
        float elapsed;
        bool started;
        Vector3 start;
        Vector3 end;
        Func<Vector3> get;
        Action<Vector3> set;
        Func<Vector3, Vector3> endOf;
        Vector3 shake;
        bool isShake;

        internal Tweener(Transform target, float duration, Func<Vector3> get, Action<Vector3> set,
            Func<Vector3, Vector3> endOf, bool isShake, Vector3 shake)
        {
            this.target = target;
            this.duration = duration;
            this.get = get;
            this.set = set;
            this.endOf = endOf;
            this.isShake = isShake;
            this.shake = shake;
        }

        internal override bool Advance(float dt, out float leftover)
        {
            if (!started)
            {
                started = true;
                start = get();
                end = isShake ? start : endOf(start);
            }
            elapsed += dt;
            if (elapsed >= duration - 1e-5f)
            {
                set(end);
                leftover = Math.Max(0f, elapsed - duration);
                return true;
            }
            leftover = 0f;
            if (isShake)
            {
                set(new Vector3(start.x + UnityEngine.Random.Range(-shake.x, shake.x),
                    start.y + UnityEngine.Random.Range(-shake.y, shake.y),
                    start.z + UnityEngine.Random.Range(-shake.z, shake.z)));
            }
            else
            {
                // Progress is linear in elapsed time, so a move from 0 to 10 over 2 s is at 5
                // after 1 s. DOTween's own tweens default to an OutQuad ease, so positions partway
                // through differ from the library's.
                float k = elapsed / duration;
                set(new Vector3(start.x + (end.x - start.x) * k, start.y + (end.y - start.y) * k,
                    start.z + (end.z - start.z) * k));
            }
            return false;
        }

        internal override bool Targets(Transform t)
        {
            return ReferenceEquals(target, t);
        }

        internal override bool TargetGone()
        {
            return target == null || target.gameObject == null;
        }
    }

    public class Sequence : Tween
    {
        // Parts not finished yet; the first one is running.
        internal List<Tween> parts = new List<Tween>();
        // Set by SetTarget: IsTweening sees the whole sequence and DOKill kills it.
        internal Transform target;

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            parts.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            parts.Add(new CallbackPart(callback));
            return this;
        }

        public Sequence OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Sequence SetTarget(object target)
        {
            // A target that is not a Transform is dropped here, so IsTweening and DOKill can never
            // find the sequence through it. DOTween keeps any object as a tween's target.
            this.target = target as Transform;
            return this;
        }

        public Sequence Play()
        {
            return this;
        }

        public Sequence SetUpdate(bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        internal override bool Advance(float dt, out float leftover)
        {
            leftover = 0f;
            while (parts.Count > 0)
            {
                Tween p = parts[0];
                float left;
                if (!p.Advance(dt, out left))
                {
                    return false;
                }
                parts.RemoveAt(0);
                p.killed = true;
                if (p.onComplete != null)
                {
                    p.onComplete();
                }
                if (killed)
                {
                    return false;
                }
                dt = left;
            }
            leftover = dt;
            return true;
        }

        internal override bool Targets(Transform t)
        {
            if (ReferenceEquals(target, t))
            {
                return true;
            }
            foreach (Tween p in parts)
            {
                if (p.Targets(t))
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool TargetGone()
        {
            foreach (Tween p in parts)
            {
                if (p.TargetGone())
                {
                    return true;
                }
            }
            return false;
        }

        // Removes parts tweening t (nested sequences too); the sequence goes on with the rest.
        internal void RemoveTarget(Transform t)
        {
            for (int i = parts.Count - 1; i >= 0; i--)
            {
                if (parts[i] is Tweener && parts[i].Targets(t))
                {
                    parts[i].killed = true;
                    parts.RemoveAt(i);
                }
                else if (parts[i] is Sequence)
                {
                    ((Sequence)parts[i]).RemoveTarget(t);
                }
            }
        }
    }

    sealed class CallbackPart : Tween
    {
        TweenCallback callback;

        internal CallbackPart(TweenCallback callback)
        {
            this.callback = callback;
        }

        internal override bool Advance(float dt, out float leftover)
        {
            leftover = dt;
            if (callback != null)
            {
                callback();
            }
            return true;
        }

        internal override bool Targets(Transform t)
        {
            return false;
        }

        internal override bool TargetGone()
        {
            return false;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            // Only a Transform is matched here, and any other object gives false. DOTween also
            // looks up ids and other target objects. alsoCheckIfIsPlaying is ignored because this
            // stub has no pausing, so every live tween counts as playing.
            Transform t = targetOrId as Transform;
            if (t == null)
            {
                return false;
            }
            foreach (Tween tw in active)
            {
                if (!tw.killed && tw.Targets(t))
                {
                    return true;
                }
            }
            return false;
        }

        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored. In DOTween, Clear(true) also destroys the library's
            // own GameObject, which this stub does not create.
            foreach (Tween tw in active)
            {
                tw.killed = true;
            }
            active.Clear();
        }

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Host.LateUpdate += Update;
            }
            active.Add(t);
        }

        // Kills the tweens and the sequences set to t (complete: first run to their end and call back);
        // other sequences lose their parts tweening t.
        internal static int Kill(Transform t, bool complete)
        {
            int n = 0;
            foreach (Tween tw in active.ToArray())
            {
                if ((tw is Tweener || ReferenceEquals(((Sequence)tw).target, t)) && tw.Targets(t))
                {
                    active.Remove(tw);
                    float left;
                    bool ended = complete && tw.Advance(float.MaxValue, out left);
                    tw.killed = true;
                    n++;
                    if (ended && tw.onComplete != null)
                    {
                        tw.onComplete();
                    }
                }
                else if (tw is Sequence)
                {
                    ((Sequence)tw).RemoveTarget(t);
                }
            }
            return n;
        }

        static void Update()
        {
            foreach (Tween tw in active.ToArray())
            {
                if (tw.killed)
                {
                    continue;
                }
                if (tw.TargetGone())
                {
                    // A destroyed target kills its tween (a sequence as a whole) silently.
                    tw.killed = true;
                    active.Remove(tw);
                    continue;
                }
                float dt = tw.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                float left;
                if (tw.Advance(dt, out left) && !tw.killed)
                {
                    tw.killed = true;
                    active.Remove(tw);
                    if (tw.onComplete != null)
                    {
                        tw.onComplete();
                    }
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Transform t, float duration, Func<Vector3> get, Action<Vector3> set,
            Func<Vector3, Vector3> endOf)
        {
            Tweener tw = new Tweener(t, duration, get, set, endOf, false, new Vector3(0f, 0f, 0f));
            DOTween.Add(tw);
            return tw;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () => target.localScale, v => target.localScale = v, s => endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () => target.position, v => target.position = v,
                s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () => target.position, v => target.position = v,
                s => new Vector3(s.x, endValue, s.z));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () => target.localPosition, v => target.localPosition = v, s => endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () => target.localPosition, v => target.localPosition = v,
                s => new Vector3(s.x, endValue, s.z));
        }

        // Random offsets within strength around the start position each frame, back at the start at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            // vibrato is ignored here, and each frame picks a fresh uniform offset on every axis.
            // DOTween's shake uses vibrato, randomness and, by default, a fade-out to shape its
            // motion.
            Tweener tw = new Tweener(target, duration, () => target.position, v => target.position = v,
                null, true, strength);
            DOTween.Add(tw);
            return tw;
        }

        public static int DOKill(this Transform target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static bool DOIsTweening(this Transform target, bool alsoCheckIfIsPlaying = false)
        {
            return DOTween.IsTweening(target, alsoCheckIfIsPlaying);
        }
    }
}
