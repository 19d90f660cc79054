// Stand-in for DOTween (DG.Tweening), which runs only inside Unity: tweens on a Transform's position, scale and
// rotation that advance with the engine's frames, with the eases that the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutExpo, InOutBack }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal readonly Transform target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        internal Func<Vector3, Vector3, float, Vector3> interpolate = Vector3.Lerp;
        Vector3 startValue;
        bool hasStart;
        float delay, elapsed;
        /// <summary>
        /// A tween with no SetEase runs linearly here, while DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease = Ease.Linear;
        TweenCallback onComplete;

        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        // Starts from this value, set at once, instead of from the current one.
        public Tweener From(float fromValue)
        {
            startValue = Vector3.one * fromValue;
            hasStart = true;
            setter(startValue);
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Returns true once the tween has ended.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            if (!hasStart)
            {
                startValue = getter();
                hasStart = true;
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            setter(interpolate(startValue, endValue, Evaluate(ease, t)));
            if (t < 1) return false;
            if (onComplete != null) onComplete();
            return true;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                default:
                    return t;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here; DOTween rounds the values to whole numbers
            // when it is true.
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // The Euler angles are lerped straight from their current values, so 350 to 10 turns
            // back through 340 degrees; DOTween's default rotate mode takes the shortest way.
            return new Tweener(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration);
        }

        // Moves in a straight line while hopping numJumps times, jumpPower high.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // One Tweener adds |sin| arcs to a straight move here, while DOTween's DOJump returns
            // a Sequence.
            Tweener jump = target.DOMove(endValue, duration);
            jump.interpolate = (from, to, t) =>
                Vector3.Lerp(from, to, t) + new Vector3(0, jumpPower * Math.Abs((float)Math.Sin(Math.PI * numJumps * t)), 0);
            return jump;
        }

        // Stops the target's tweens; with complete they jump to their end first.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target.transform, complete);
        }
    }

    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                GameObject runner = new GameObject("[DOTween]");
                DontDestroyOnLoad(runner);
                instance = runner.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        internal static int Kill(Transform target, bool complete)
        {
            if (instance == null) return 0;
            List<Tweener> killed = instance.tweens.FindAll(t => t.target == target);
            instance.tweens.RemoveAll(killed.Contains);
            if (complete) killed.ForEach(t => t.Advance(float.MaxValue));
            return killed.Count;
        }

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
                if (tweens.Contains(tween) && (tween.target == null || tween.Advance(Time.deltaTime)))
                    tweens.Remove(tween);
        }
    }
}
