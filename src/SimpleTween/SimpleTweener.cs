using System.Collections.Generic;
using UnityEngine;

namespace SimpleTween
{
    /// <summary>
    /// Runs every tween once per frame on unscaled time, so tweens keep playing while the game is
    /// paused with Time.timeScale = 0. The GameObject is made on the first AddTween, and again
    /// after a scene change has destroyed it.
    /// </summary>
    public class SimpleTweener : MonoBehaviour
    {
        static SimpleTweener instance;

        List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Starts a tween from getter's current value to end. T must be float, int, Vector2,
        /// Vector3 or Color.
        /// </summary>
        public static Tween AddTween<T>(Getter<T> getter, Setter<T> setter, T end, float duration)
        {
            Tween tween;
            if (typeof(T) == typeof(float))
                tween = new TweenFloat((Setter<float>)(object)setter, (float)(object)getter(), (float)(object)end, duration);
            else if (typeof(T) == typeof(int))
                tween = new TweenInt((Setter<int>)(object)setter, (int)(object)getter(), (int)(object)end, duration);
            else if (typeof(T) == typeof(Vector2))
                tween = new TweenVector2((Setter<Vector2>)(object)setter, (Vector2)(object)getter(), (Vector2)(object)end, duration);
            else if (typeof(T) == typeof(Vector3))
                tween = new TweenVector3((Setter<Vector3>)(object)setter, (Vector3)(object)getter(), (Vector3)(object)end, duration);
            else if (typeof(T) == typeof(Color))
                tween = new TweenColor((Setter<Color>)(object)setter, (Color)(object)getter(), (Color)(object)end, duration);
            else
                throw new System.NotSupportedException("SimpleTweener cannot tween values of type " + typeof(T));

            if (instance == null)
                instance = new GameObject("SimpleTweener").AddComponent<SimpleTweener>();
            instance.tweens.Add(tween);
            return tween;
        }

        public static void RemoveTween(Tween tween)
        {
            if (instance != null)
                instance.tweens.Remove(tween);
        }

        void Update()
        {
            float dt = Time.unscaledDeltaTime;
            // Completion callbacks may add or remove tweens, so the pass runs over a copy and
            // skips any tween that was removed meanwhile.
            List<Tween> pass = new List<Tween>(tweens);
            foreach (Tween tween in pass)
            {
                if (!tweens.Contains(tween))
                    continue;
                if (tween.Update(dt))
                {
                    tweens.Remove(tween);
                    tween.Complete();
                }
            }
        }
    }
}
