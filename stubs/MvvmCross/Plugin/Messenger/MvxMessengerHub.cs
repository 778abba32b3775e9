// Stand-in for MvvmCross's messenger (written from this app's calls): subscriptions by message
// type, weakly held by default, delivered on the publishing thread or through the main-thread
// dispatcher.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions =
            new Dictionary<Type, Dictionary<Guid, Subscription>>();

        /// <summary>
        /// Unlike MvvmCross's messenger, which takes an optional tag that publishing can filter on,
        /// this stub has no tags, so every subscriber to a message type gets every message of that
        /// type.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, false);
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, true);
        }

        public void Publish<TMessage>(TMessage message)
            where TMessage : MvxMessage
        {
            List<Subscription> subscriptions;
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(message.GetType(), out var byId))
                {
                    return;
                }

                // Subscriptions whose weakly held action has been collected are dropped here.
                foreach (var dead in byId.Where(s => !s.Value.IsAlive).Select(s => s.Key).ToList())
                {
                    byId.Remove(dead);
                }

                subscriptions = byId.Values.ToList();
            }

            foreach (var subscription in subscriptions)
            {
                subscription.Deliver(message);
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, bool onMainThread)
            where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            var subscription = new Subscription(
                reference == MvxReference.Weak ? (object)new WeakReference(deliveryAction) : deliveryAction,
                d => ((Action<TMessage>)d.Action)((TMessage)d.Message),
                onMainThread);

            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var byId))
                {
                    byId = new Dictionary<Guid, Subscription>();
                    _subscriptions.Add(typeof(TMessage), byId);
                }

                byId.Add(id, subscription);
            }

            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), deliveryAction);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_lock)
            {
                if (_subscriptions.TryGetValue(messageType, out var byId))
                {
                    byId.Remove(id);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly object _action;
            private readonly Action<(object Action, object Message)> _invoke;
            private readonly bool _onMainThread;

            public Subscription(object action, Action<(object Action, object Message)> invoke, bool onMainThread)
            {
                _action = action;
                _invoke = invoke;
                _onMainThread = onMainThread;
            }

            public bool IsAlive => !(_action is WeakReference weakReference) || weakReference.IsAlive;

            public void Deliver(MvxMessage message)
            {
                var action = _action is WeakReference weakReference ? weakReference.Target : _action;
                if (action == null)
                {
                    return;
                }

                if (_onMainThread)
                {
                    MvxMainThreadDispatcher.Current.ExecuteOnMainThreadAsync(() => _invoke((action, message)));
                }
                else
                {
                    _invoke((action, message));
                }
            }
        }
    }
}
