/*
 * Immutable messenger message carrying a provider id and a service id, both fixed at construction,
 * for subscribers that handle casual booking roll selection.
 */
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;

namespace Enhanced.Mobile.Messages
{
    public class HandleNavigateToCasualBookingRollSelection : MvxMessage
    {
        public HandleNavigateToCasualBookingRollSelection(object sender, int providerId, int serviceId) : base(sender)
        {
            ProviderId = providerId;
            ServiceId = serviceId;
        }

        public int ProviderId { get; }

        public int ServiceId { get; }
    }
}
