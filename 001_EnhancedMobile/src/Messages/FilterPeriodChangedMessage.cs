/*
 * Immutable messenger message that hands a chosen filter period to subscribers; the value is fixed
 * when the message is constructed.
 */
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;

namespace Enhanced.Mobile.Messages
{
    [UsedImplicitly]
    public sealed class FilterPeriodChangedMessage : MvxMessage
    {
        public FilterPeriodChangedMessage(object sender, Models.FilterPeriod filterPeriod) : base(sender)
        {
            FilterPeriod = filterPeriod;
        }

        public Models.FilterPeriod FilterPeriod { get; }
    }
}
