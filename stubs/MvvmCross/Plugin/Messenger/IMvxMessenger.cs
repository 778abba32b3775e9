// Stand-in for MvvmCross's messenger interface (written from this app's calls).
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// How the messenger holds a subscriber's action.
    /// </summary>
    public enum MvxReference
    {
        /// <summary>
        /// Only the returned token keeps the action alive: drop the token and the subscription
        /// ends.
        /// </summary>
        Weak,

        /// <summary>
        /// The messenger keeps the action alive until the token is disposed.
        /// </summary>
        Strong
    }

    public interface IMvxMessenger
    {
        /// <summary>
        /// The action runs on the publishing thread.
        /// </summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        /// <summary>
        /// The action runs through the main-thread dispatcher.
        /// </summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        /// <summary>
        /// Delivers <paramref name="message"/> to every live subscription for its type.
        /// </summary>
        void Publish<TMessage>(TMessage message)
            where TMessage : MvxMessage;
    }
}
