/*
 * Adapts the IMvxMessagePublisher contract to MvvmCross: the constructor receives the messenger,
 * and each call packs its arguments into one HandleNotificationMessage and publishes it to that
 * messenger's subscribers.
 */
using System.Collections.Generic;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Messages;
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;

namespace Enhanced.Mobile.Infrastructure
{
    /// <summary>
    /// Lets the Forms part, which has no MvvmCross, publish the app's messages on the messenger.
    /// </summary>
    [UsedImplicitly]
    internal sealed class MvxMessagePublisher : IMvxMessagePublisher
    {
        private readonly IMvxMessenger _messenger;

        public MvxMessagePublisher(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        /// <summary>
        /// Every argument goes to the message unchanged and in the same order; null ids and date
        /// parts pass straight through, and backgroundNotification is true when a caller leaves it
        /// out.
        /// </summary>
        public void PublishNotificationMessage(
            object sender,
            IEnumerable<int> childIds,
            int? dailyJournalId,
            int? observationId,
            int? rollId,
            int? casualBookingYear,
            int? casualBookingMonth,
            int? casualBookingDay,
            bool backgroundNotification = true)
        {
            _messenger.Publish(new HandleNotificationMessage(sender, childIds, dailyJournalId, observationId, rollId,
                casualBookingYear, casualBookingMonth, casualBookingDay, backgroundNotification));
        }
    }
}
