// A small working replacement for DOTween (namespace DG.Tweening), not the library: float tweens only, eased
// linearly. With no engine loop, DOTween.Update(deltaTime) advances every running tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Tweener
    {
        private readonly Action<float> mSetter;
        private readonly float mStart;
        private readonly float mEnd;
        private readonly float mDuration;
        private float mElapsed;

        internal Tweener(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            this.mSetter = setter;
            this.mStart = getter();
            this.mEnd = endValue;
            this.mDuration = duration;
        }

        /// <summary>Sets the value for the time elapsed; true once the tween has reached its end.</summary>
        internal bool Step(float deltaTime)
        {
            this.mElapsed += deltaTime;
            float t = this.mDuration <= 0 ? 1 : Math.Min(1, this.mElapsed / this.mDuration);
            this.mSetter(this.mStart + (this.mEnd - this.mStart) * t);
            return t >= 1;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> sRunning = new List<Tweener>();

        /// <summary>Moves the value from what getter gives now to endValue over duration seconds.</summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            Tweener tweener = new Tweener(getter, setter, endValue, duration);
            sRunning.Add(tweener);
            return tweener;
        }

        /// <summary>Advances every running tween by deltaTime seconds and drops the finished ones.</summary>
        public static void Update(float deltaTime)
        {
            sRunning.RemoveAll(tweener => tweener.Step(deltaTime));
        }
    }
}
