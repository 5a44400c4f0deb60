using UnityEngine;

namespace SimpleTween
{
    /// <summary>
    /// Linear tweens between two values. Each constructor passes the start value to the setter at
    /// once, so the target shows it before the first update.
    /// </summary>
    public class TweenFloat : Tween
    {
        protected Setter<float> setter;
        protected float startVal, endVal;

        /// <summary>
        /// The parameterless constructor leaves setter unassigned, and it must be set before
        /// SetValue runs.
        /// </summary>
        public TweenFloat() { }
        public TweenFloat(Setter<float> set, float start, float end, float duration) : base(duration)
        {
            setter = set;
            startVal = start;
            endVal = end;
            setter(start);
        }
        protected override void SetValue(float blend)
        {
            // Blend 0 gives start and 1 gives end. From 0 to 10, a blend of 0.25 gives 2.5.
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
            // The cast truncates toward zero. From 0 to 10, a blend of 0.35 gives 3.5, which
            // becomes 3.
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
            // Every channel blends separately, alpha included, so a fade-out can be a tween to a
            // clear color.
            setter(startVal * (1 - blend) + endVal * blend);
        }
    }
}
