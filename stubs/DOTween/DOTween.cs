// Stand-in for DOTween (DG.Tweening): tweens, sequences and their extensions on game time; its hidden runner also drives the SDK stand-ins.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Unlike DOTween's own runner, this one also keeps per-type state and frame-delayed actions,
    /// which the Facebook code here uses for its token and its delayed login result.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent inst;
        internal readonly List<Tween> tweens = new List<Tween>();
        readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        readonly Dictionary<Type, object> states = new Dictionary<Type, object>();

        internal static DOTweenComponent Get()
        {
            if (inst == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                inst = go.AddComponent<DOTweenComponent>();
            }
            return inst;
        }

        // Per-runner state of a stand-in: fresh again once Engine.Reset has destroyed the runner.
        internal static T State<T>() where T : new()
        {
            var s = Get().states;
            if (!s.TryGetValue(typeof(T), out var o)) s[typeof(T)] = o = new T();
            return (T)o;
        }

        internal static void Later(Action a, int frames = 1) => Get().later.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, a));

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogWarning(e.GetType().Name + ": " + e.Message); }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
                Safe(() => { if (!t.Goto(t.pos + dt)) tweens.Remove(t); });
            int f = Time.frameCount;
            var due = later.FindAll(x => x.Key <= f);
            later.RemoveAll(x => x.Key <= f);
            foreach (var x in due) Safe(x.Value);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these five eases exist here, whereas DOTween's Ease has many more, such as InQuad and
    /// InOutSine.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutExpo, OutBack, OutElastic }

    public class Tween
    {
        internal float delay, duration, pos;
        internal int loops = 1;
        internal bool started, done, killed, pauseInactive;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal UnityEngine.Object target;
        internal Func<Action<float>> init;
        Action<float> apply;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> init)
        {
            this.target = target;
            this.duration = duration;
            this.init = init;
            DOTweenComponent.Get().tweens.Add(this);
        }

        internal virtual float Duration => duration;

        internal virtual void Apply(float local) => apply?.Invoke(Eval(ease, Duration <= 0 ? 1 : local / Duration));

        // Moves to time p (delay included); false once finished or killed.
        internal bool Goto(float p)
        {
            if (killed || done || ((object)target != null && target == null)) return false;
            if (pauseInactive && target is GameObject g && !g.activeInHierarchy) return true;
            pos = p;
            if (p < delay) return true;
            if (!started)
            {
                started = true;
                if (init != null) apply = init();
                onStart?.Invoke();
            }
            Apply(Math.Min(p - delay, Duration));
            onUpdate?.Invoke();
            if (p - delay < Duration) return true;
            onComplete?.Invoke();
            if (loops == 1) { done = true; return false; }
            if (loops > 1) loops--;
            pos = 0;
            return true;
        }

        internal static float Eval(Ease e, float p)
        {
            switch (e)
            {
                case Ease.Linear: return p;
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                case Ease.OutBack: { float q = p - 1; return q * q * (2.70158f * q + 1.70158f) + 1; }
                case Ease.OutElastic: return p <= 0 || p >= 1 ? p : (float)(Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                default: return p * (2 - p);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> init) : base(target, duration, init) { }
    }

    public class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() : base(null, 0, null) { }

        internal override float Duration
        {
            get
            {
                float d = 0;
                foreach (var i in items) d = Math.Max(d, i.Key + i.Value.delay + i.Value.Duration);
                return d;
            }
        }

        internal override void Apply(float local)
        {
            foreach (var i in items.ToArray()) i.Value.Goto(local - i.Key);
        }

        internal Sequence Add(float at, Tween t)
        {
            DOTweenComponent.Get().tweens.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(at, t));
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, duration, () => { int s = getter(); return p => setter((int)Math.Round(s + (endValue - s) * p)); });
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.Duration, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && !t.killed) { t.loops = 1; t.Goto(float.MaxValue); }
            t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.localScale; return p => t.localScale = s + (endValue - s) * p; });

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            new Tweener(t, duration, () =>
            {
                float s = t.position.x;
                return p =>
                {
                    var v = t.position;
                    v.x = s + (endValue - s) * p;
                    t.position = v;
                };
            });

        /// <summary>
        /// endValue is not clamped here, while DOTween's DOFillAmount clamps it to the 0 to 1
        /// range.
        /// </summary>
        public static Tweener DOFillAmount(this Image img, float endValue, float duration) =>
            new Tweener(img, duration, () => { float s = img.fillAmount; return p => img.fillAmount = s + (endValue - s) * p; });
    }
}
