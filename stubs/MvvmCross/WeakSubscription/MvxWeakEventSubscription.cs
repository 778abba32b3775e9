// Stand-in for MvvmCross's weak event subscriptions (written from this app's calls): the source's
// event holds only this subscription, which holds the subscriber weakly, so a subscription never
// keeps its subscriber alive. Dispose (safe to repeat) detaches it; so does the first event after
// the subscriber has been collected.
using System;
using System.Reflection;

namespace MvvmCross.WeakSubscription
{
    public class MvxWeakEventSubscription<TSource, TEventArgs> : IDisposable
        where TSource : class
    {
        private static readonly MethodInfo OnSourceEventMethod = typeof(MvxWeakEventSubscription<TSource, TEventArgs>)
            .GetMethod(nameof(OnSourceEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly object _lock = new object();
        private readonly WeakReference<TSource> _sourceReference;
        private readonly EventInfo _sourceEventInfo;
        private readonly WeakReference _targetReference;
        private readonly MethodInfo _eventHandlerMethod;
        private readonly Delegate _ourEventHandler;
        private bool _subscribed;

        /// <param name="targetEventHandler">A handler taking (object, <typeparamref name="TEventArgs"/>);
        /// its target is held weakly.</param>
        public MvxWeakEventSubscription(TSource source, EventInfo sourceEventInfo, Delegate targetEventHandler)
        {
            _sourceReference = new WeakReference<TSource>(source);
            _sourceEventInfo = sourceEventInfo;
            // A static handler has no target and stays subscribed until disposed.
            _targetReference = targetEventHandler.Target == null ? null : new WeakReference(targetEventHandler.Target);
            _eventHandlerMethod = targetEventHandler.Method;
            // Built for the event's own delegate type (EventHandler, EventHandler<T>,
            // NotifyCollectionChangedEventHandler ...), whose arguments OnSourceEvent accepts.
            _ourEventHandler = Delegate.CreateDelegate(sourceEventInfo.EventHandlerType, this, OnSourceEventMethod);
            _sourceEventInfo.AddEventHandler(source, _ourEventHandler);
            _subscribed = true;
        }

        public void Dispose()
        {
            RemoveEventHandler();
        }

        /// <summary>
        /// Whether an event with these arguments is passed on to the subscriber.
        /// </summary>
        protected virtual bool ShouldRaise(object sender, TEventArgs e)
        {
            return true;
        }

        private void OnSourceEvent(object sender, TEventArgs e)
        {
            if (!ShouldRaise(sender, e))
            {
                return;
            }

            object target = null;
            if (_targetReference != null)
            {
                target = _targetReference.Target;
                if (target == null)
                {
                    RemoveEventHandler();
                    return;
                }
            }

            _eventHandlerMethod.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { sender, e }, null);
        }

        private void RemoveEventHandler()
        {
            lock (_lock)
            {
                if (!_subscribed)
                {
                    return;
                }

                _subscribed = false;
                if (_sourceReference.TryGetTarget(out var source))
                {
                    _sourceEventInfo.RemoveEventHandler(source, _ourEventHandler);
                }
            }
        }
    }
}
