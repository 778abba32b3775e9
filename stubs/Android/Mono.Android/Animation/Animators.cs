// Stand-in for Android's property animators: Start sets the target property to its final value at once, and
// AnimationStart/AnimationEnd are raised on the main loop, as a finished animation's would be.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.OS;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        private readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();
        private bool _running;

        public long Duration { get; protected set; } = 300;

        /// <summary>
        /// Stored but never used in this stub, whereas Android waits this long before the animation
        /// begins.
        /// </summary>
        public long StartDelay { get; set; }

        public bool IsRunning => _running;

        /// <summary>
        /// Here it is true exactly when IsRunning is; on Android IsStarted is already true during
        /// the start delay while IsRunning is not.
        /// </summary>
        public bool IsStarted => _running;

        public event EventHandler AnimationStart;

        public event EventHandler AnimationEnd;

        public event EventHandler AnimationCancel;

        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => _listeners.Remove(listener);

        public void RemoveAllListeners() => _listeners.Clear();

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public virtual void Start()
        {
            _running = true;
            ApplyEnd();
            MainLoop.Post(() =>
            {
                if (!_running)
                {
                    return;
                }

                AnimationStart?.Invoke(this, EventArgs.Empty);
                foreach (var listener in _listeners.ToArray())
                {
                    listener.OnAnimationStart(this);
                }

                Finish();
            });
        }

        /// <summary>Stops a running animation where it is (here: at its end) and raises AnimationCancel and AnimationEnd.</summary>
        public virtual void Cancel()
        {
            if (!_running)
            {
                return;
            }

            AnimationCancel?.Invoke(this, EventArgs.Empty);
            foreach (var listener in _listeners.ToArray())
            {
                listener.OnAnimationCancel(this);
            }

            Finish();
        }

        public virtual void End()
        {
            if (_running)
            {
                Finish();
            }
        }

        private void Finish()
        {
            _running = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            foreach (var listener in _listeners.ToArray())
            {
                listener.OnAnimationEnd(this);
            }
        }

        internal abstract void ApplyEnd();

        public interface IAnimatorListener
        {
            void OnAnimationStart(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationCancel(Animator animation);

            void OnAnimationRepeat(Animator animation);
        }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationStart(Animator animation)
        {
        }

        public virtual void OnAnimationEnd(Animator animation)
        {
        }

        public virtual void OnAnimationCancel(Animator animation)
        {
        }

        public virtual void OnAnimationRepeat(Animator animation)
        {
        }
    }

    public class ValueAnimator : Animator
    {
        internal object[] Values = Array.Empty<object>();

        public object AnimatedValue { get; private set; }

        internal override void ApplyEnd()
        {
            AnimatedValue = Values.LastOrDefault();
        }
    }

    /// <summary>Animates a named property of a target; "ScrollX" or "scrollX" finds the ScrollX property (or SetScrollX).</summary>
    public sealed class ObjectAnimator : ValueAnimator
    {
        private ObjectAnimator(Java.Lang.Object target, string propertyName, object[] values)
        {
            Target = target;
            PropertyName = propertyName;
            Values = values;
        }

        public Java.Lang.Object Target { get; }

        public string PropertyName { get; }

        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            return new ObjectAnimator(target, propertyName, values.Cast<object>().ToArray());
        }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator(target, propertyName, values.Cast<object>().ToArray());
        }

        public new ObjectAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        internal override void ApplyEnd()
        {
            base.ApplyEnd();
            if (Values.Length == 0)
            {
                return;
            }

            var name = char.ToUpperInvariant(PropertyName[0]) + PropertyName.Substring(1);
            var type = Target.GetType();
            var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            var value = Values[Values.Length - 1];
            if (property != null && property.CanWrite)
            {
                property.SetValue(Target, Convert.ChangeType(value, property.PropertyType));
                return;
            }

            var setter = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == "Set" + name && m.GetParameters().Length == 1);
            if (setter == null)
            {
                throw new MissingMemberException(type.FullName, "Set" + name);
            }

            setter.Invoke(Target, new[] { Convert.ChangeType(value, setter.GetParameters()[0].ParameterType) });
        }
    }

    /// <summary>Runs its animators together; each ends at once.</summary>
    public sealed class AnimatorSet : Animator
    {
        private readonly List<Animator> _animators = new List<Animator>();

        public void PlayTogether(params Animator[] items) => _animators.AddRange(items);

        /// <summary>
        /// Android plays these one after another; this stub treats it the same as PlayTogether.
        /// </summary>
        public void PlaySequentially(params Animator[] items) => _animators.AddRange(items);

        public override Animator SetDuration(long duration)
        {
            foreach (var animator in _animators)
            {
                animator.SetDuration(duration);
            }

            return base.SetDuration(duration);
        }

        /// <summary>
        /// Only the children's end values are applied: their own start and end events and listeners
        /// never fire in this stub, while Android's child animators report them.
        /// </summary>
        internal override void ApplyEnd()
        {
            foreach (var animator in _animators)
            {
                animator.ApplyEnd();
            }
        }
    }
}
