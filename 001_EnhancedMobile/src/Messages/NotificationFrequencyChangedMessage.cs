/*
 * Immutable messenger message that tells subscribers which notification frequency is now chosen;
 * the value is passed to the constructor and cannot change afterwards.
 */
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;

namespace Enhanced.Mobile.Messages
{
    [UsedImplicitly]
    public sealed class NotificationFrequencyChangedMessage : MvxMessage
    {
        public NotificationFrequencyChangedMessage(object sender, Models.NotificationFrequency notificationFrequency) :
            base(sender)
        {
            NotificationFrequency = notificationFrequency;
        }

        public Models.NotificationFrequency NotificationFrequency { get; }
    }
}
