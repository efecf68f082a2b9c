// Stand-in for the DOTween tweening library (DG.Tweening): time-based tweens and sequences
// run by the engine stand-in's frame loop. Not the library: every ease is linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear }

    /// <summary>
    /// Runs from the frame after it is made, reading its start value then.
    /// </summary>
    public abstract class Tween
    {
        internal float m_Duration;
        internal float m_Elapsed;
        internal int m_Loops = 1;
        internal int m_CompletedLoops;
        internal bool m_AutoKill = true;
        internal bool m_Paused;
        internal bool m_Started;
        internal bool m_Complete;
        internal int m_CreatedFrame = Time.frameCount;
        internal Object m_Target;
        internal TweenCallback m_OnComplete;

        internal virtual bool TargetDestroyed => m_Target != null && m_Target.IsDestroyed;

        internal abstract void Begin();
        internal abstract void Apply(float elapsed);

        internal void Update(float deltaTime)
        {
            if (TargetDestroyed)
            {
                DOTween.s_Tweens.Remove(this);
                return;
            }
            if (m_Paused || m_Complete || m_CreatedFrame >= Time.frameCount) return;
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            m_Elapsed = Math.Min(m_Elapsed + deltaTime, m_Duration);
            Apply(m_Elapsed);
            if (m_Elapsed < m_Duration) return;
            m_CompletedLoops++;
            if (m_Loops < 0 || m_CompletedLoops < m_Loops)
            {
                m_Elapsed = 0;
                Begin();
                return;
            }
            m_Complete = true;
            if (m_AutoKill) DOTween.s_Tweens.Remove(this);
            m_OnComplete?.Invoke();
        }

        public void Restart(bool includeDelay = true)
        {
            m_Elapsed = 0;
            m_CompletedLoops = 0;
            m_Started = m_Complete = m_Paused = false;
            if (!DOTween.s_Tweens.Contains(this)) DOTween.s_Tweens.Add(this);
        }
    }

    public class Tweener : Tween
    {
        readonly Action m_Begin;
        readonly Action<float> m_Apply;

        internal Tweener(Object target, float duration, Action begin, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
            m_Apply = apply;
            DOTween.s_Tweens.Add(this);
        }

        internal override void Begin() => m_Begin();

        internal override void Apply(float elapsed) => m_Apply(m_Duration <= 0 ? 1f : elapsed / m_Duration);
    }

    /// <summary>
    /// Plays its tweens, callbacks and intervals one after another.
    /// </summary>
    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> m_Items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> m_Done = new HashSet<int>();

        internal Sequence()
        {
            DOTween.s_Tweens.Add(this);
        }

        internal override bool TargetDestroyed => m_Items.Any(i => i.tween != null && i.tween.TargetDestroyed);

        public Sequence Append(Tween tween)
        {
            DOTween.s_Tweens.Remove(tween);
            m_Items.Add((m_Duration, tween, null));
            m_Duration += tween.m_Duration;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Items.Add((m_Duration, null, callback));
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        internal override void Begin()
        {
            m_Done.Clear();
            foreach (var item in m_Items.Where(i => i.tween != null))
            {
                item.tween.m_Started = false;
                item.tween.m_Elapsed = 0;
            }
        }

        internal override void Apply(float elapsed)
        {
            for (var i = 0; i < m_Items.Count && m_Items[i].at <= elapsed; i++)
            {
                var (at, tween, callback) = m_Items[i];
                if (!m_Done.Add(i)) continue;
                if (callback != null)
                {
                    callback();
                    continue;
                }
                if (!tween.m_Started)
                {
                    tween.m_Started = true;
                    tween.Begin();
                }
                tween.m_Elapsed = Math.Min(elapsed - at, tween.m_Duration);
                tween.Apply(tween.m_Elapsed);
                if (tween.m_Elapsed < tween.m_Duration) m_Done.Remove(i); else tween.m_OnComplete?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void Update(float deltaTime)
        {
            foreach (var tween in s_Tweens.ToList()) tween.Update(deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        /// <summary>
        /// -1 loops forever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_Loops = loops;
            return t;
        }

        /// <summary>
        /// A tween kept from auto-kill stays after it completes, for Restart.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.m_Paused = true;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.m_Paused = false;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            var start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), p => set(Vector3.Lerp(start, end(start), p)));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.position, v => t.position = v, s => endValue);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), s => new Vector3(endValue, s.y, s.z));

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), s => new Vector3(s.x, endValue, s.z));

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, s => endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, s => new Vector3(endValue, endValue, endValue));

        /// <summary>
        /// Goes out by punch and back to the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var start = Vector3.zero;
            return new Tweener(t, duration, () => start = t.localScale,
                p => t.localScale = p >= 1f ? start : start + punch * (float)Math.Sin(Math.PI * p));
        }

        /// <summary>
        /// Moves by a relative amount, adding to whatever else moves the object.
        /// </summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            var done = 0f;
            return new Tweener(t, duration, () => done = 0f, p =>
            {
                t.localPosition += byValue * (p - done);
                done = p;
            });
        }

        public static int DOPause(this Transform t)
        {
            var tweens = DOTween.s_Tweens.Where(tween => tween.m_Target == t).ToList();
            tweens.ForEach(tween => tween.m_Paused = true);
            return tweens.Count;
        }

        public static int DORestart(this Transform t, bool includeDelay = true)
        {
            var tweens = DOTween.s_Tweens.Where(tween => tween.m_Target == t).ToList();
            tweens.ForEach(tween => tween.Restart(includeDelay));
            return tweens.Count;
        }

        static Tweener Fade(Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            var start = 0f;
            return new Tweener(target, duration, () => start = get(), p => set(Mathf.Lerp(start, endValue, p)));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Fade(target, duration, () => target.alpha, a => target.alpha = a, endValue);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Fade(target, duration, () => target.fillAmount, f => target.fillAmount = f, endValue);
    }
}
