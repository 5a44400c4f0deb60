/*
 * Provides the tween base and typed subclasses that animate a value through a setter delegate. The
 * configuration methods set a field and return the same instance, so calls can be chained after
 * construction. Something outside these classes calls Update every frame with the frame time.
 * Update turns elapsed time into an eased blend, and each subclass turns that blend into a value
 * by linear interpolation between its start and end. Back and elastic curves give blends below 0
 * or above 1, so the animated value overshoots its endpoints. Kick curves and EaseSine end back at
 * the start value.
 */
using UnityEngine;

namespace SimpleTween
{
    /// <summary>
    /// Base of every tween. Each update advances the elapsed time, maps the elapsed fraction of
    /// the duration through the easing curve and passes the result to SetValue.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>
        /// delay counts down to zero before elapsed starts to grow. Elapsed is not clamped; only
        /// looping wraps it.
        /// </summary>
        protected float duration, delay, elapsed;
        protected Easing easing;
        protected Callback onCompleted;
        protected bool loop;

        /// <summary>
        /// This constructor leaves duration at 0. Update then sets the end value on the first call
        /// after any delay and finishes. With Loop(true) it never finishes and sets the end value
        /// on every call.
        /// </summary>
        protected Tween() { }
        protected Tween(float duration)
        {
            this.duration = duration;
        }

        protected abstract void SetValue(float blend);

        public Tween Delay(float seconds)
        {
            // The delay is replaced, not added to. Zero or a negative value means no delay.
            delay = seconds;
            return this;
        }

        public Tween Ease(Easing ease)
        {
            easing = ease;
            return this;
        }

        public Tween OnCompleted(Callback callback)
        {
            onCompleted = callback;
            return this;
        }

        public Tween Loop(bool loop)
        {
            this.loop = loop;
            return this;
        }

        /// <summary>
        /// Advances the tween by dt seconds and returns true once it has finished. A looping tween
        /// wraps back to its start and never finishes.
        /// </summary>
        public bool Update(float dt)
        {
            if (delay > 0f)
            {
                // Example: with delay 0.1 and dt 0.25, delay becomes -0.15, and 0.15 s carries
                // over into elapsed.
                delay -= dt;
                if (delay > 0f)
                    return false;
                // Whatever time is left over after the delay counts toward the tween.
                dt = -delay;
                delay = 0f;
            }

            elapsed += dt;
            // Example: with duration 2 and elapsed 0.5, t is 0.25, and EaseIn gives 0.0625.
            if (elapsed < duration)
            {
                SetValue(Evaluate(easing, elapsed / duration));
                return false;
            }
            if (loop && duration > 0f)
            {
                // Example: with duration 1 and elapsed 1.3, elapsed wraps to 0.3. If a long frame
                // spans several cycles, the whole cycles are dropped.
                elapsed %= duration;
                SetValue(Evaluate(easing, elapsed / duration));
                return false;
            }
            // This is reached when elapsed has passed duration without wrapping. It sets the exact
            // end blend, not the last fraction reached.
            SetValue(Evaluate(easing, 1f));
            return !loop;
        }

        /// <summary>
        /// Runs the completion callback. SimpleTweener calls it once, after removing the tween.
        /// </summary>
        internal void Complete()
        {
            if (onCompleted != null)
                onCompleted();
        }

        /// <summary>
        /// Maps t in 0..1 through the curve. Every curve gives 0 at t = 0. The kick curves and
        /// EaseSine return to 0 at t = 1, so a looping tween with them is seamless; the others
        /// give 1 there.
        /// </summary>
        public static float Evaluate(Easing e, float t)
        {
            // Out-of-range t is clamped here, so the formulas below only see values strictly
            // between 0 and 1.
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
            {
                if (e == Easing.EaseKick || e == Easing.EaseKickBounce || e == Easing.EaseKickWobble || e == Easing.EaseSine)
                    return 0f;
                return 1f;
            }

            // c1 is the usual back-easing overshoot constant, about 10% past the target. c4 sets
            // the elastic period to one third of a unit of 10t.
            float c1 = 1.70158f;
            float c3 = c1 + 1f;
            float c4 = 2f * Mathf.PI / 3f;
            switch (e)
            {
                case Easing.EaseIn:
                    return t * t;
                case Easing.EaseOut:
                    return t * (2f - t);
                case Easing.EaseInOut:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Easing.EaseInBack:
                    // Dips below 0 before rising. At t = 0.2 this gives 2.70158·0.008 −
                    // 1.70158·0.04 ≈ −0.047.
                    return c3 * t * t * t - c1 * t * t;
                case Easing.EaseOutBack:
                    // This is the mirror of EaseInBack, rising above 1 near the end before
                    // settling at 1.
                    return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
                case Easing.EaseInElastic:
                    return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * c4);
                case Easing.EaseOutElastic:
                    return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * c4) + 1f;
                case Easing.EaseInBounce:
                    // EaseInBounce is EaseOutBounce reversed in time and flipped.
                    return 1f - Evaluate(Easing.EaseOutBounce, 1f - t);
                case Easing.EaseOutBounce:
                    // Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75. Each later arc has
                    // a higher floor of 0.75, 0.9375 and 0.984375. For example, t = 0.5 falls in
                    // the second arc: (0.5 − 0.5455)² · 7.5625 + 0.75 ≈ 0.766.
                    if (t < 1f / 2.75f)
                        return 7.5625f * t * t;
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                case Easing.EaseKick:
                    // Out to the end over the first half, back to the start over the second.
                    return t < 0.5f ? Evaluate(Easing.EaseOut, 2f * t) : Evaluate(Easing.EaseOut, 2f - 2f * t);
                case Easing.EaseKickBounce:
                    // The second half subtracts EaseOutBounce, so the value falls back to 0 with
                    // rebounds above it.
                    return t < 0.5f ? Evaluate(Easing.EaseOut, 2f * t) : 1f - Evaluate(Easing.EaseOutBounce, 2f * t - 1f);
                case Easing.EaseKickWobble:
                    // The second half subtracts EaseOutElastic, so the value oscillates around 0
                    // before resting there.
                    return t < 0.5f ? Evaluate(Easing.EaseOut, 2f * t) : 1f - Evaluate(Easing.EaseOutElastic, 2f * t - 1f);
                case Easing.EaseSine:
                    // One full cosine cycle. It is 0 at both ends and 1 at t = 0.5.
                    return 0.5f - 0.5f * Mathf.Cos(2f * Mathf.PI * t);
                default:
                    // Any Easing not handled above is linear.
                    return t;
            }
        }
    }

    public class TweenFloat : Tween
    {
        protected Setter<float> setter;
        protected float startVal, endVal;

        public TweenFloat() { }
        public TweenFloat(Setter<float> set, float start, float end, float duration) : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            // The target jumps to the start value at construction, before any delay has passed.
            setter(start);
        }
        protected override void SetValue(float blend)
        {
            setter(startVal * (1 - blend) + endVal * blend);
        }
    }
    public class TweenInt : Tween
    {
        protected Setter<int> setter;
        protected int startVal, endVal;

        public TweenInt() { }
        public TweenInt(Setter<int> set, int start, int end, float duration) : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start);
        }
        protected override void SetValue(float blend)
        {
            // The cast truncates toward zero. For example, from 0 to 10 a blend of 0.99 gives 9,
            // and only the final blend of 1 gives 10; −2.5 becomes −2.
            setter((int)(startVal * (1 - blend) + endVal * blend));
        }
    }
    public class TweenVector2 : Tween
    {
        protected Setter<Vector2> setter;
        protected Vector2 startVal, endVal;

        public TweenVector2() { }
        public TweenVector2(Setter<Vector2> set, Vector2 start, Vector2 end, float duration) : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start);
        }
        protected override void SetValue(float blend)
        {
            setter(startVal * (1 - blend) + endVal * blend);
        }
    }
    public class TweenVector3 : Tween
    {
        protected Setter<Vector3> setter;
        protected Vector3 startVal, endVal;

        public TweenVector3() { }
        public TweenVector3(Setter<Vector3> set, Vector3 start, Vector3 end, float duration) : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start);
        }
        protected override void SetValue(float blend)
        {
            setter(startVal * (1 - blend) + endVal * blend);
        }
    }
    public class TweenColor : Tween
    {
        protected Setter<Color> setter;
        protected Color startVal, endVal;

        public TweenColor() { }
        public TweenColor(Setter<Color> set, Color start, Color end, float duration) : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start);
        }
        protected override void SetValue(float blend)
        {
            // Overshooting curves can push color channels below 0 or above 1.
            setter(startVal * (1 - blend) + endVal * blend);
        }
    }
}
