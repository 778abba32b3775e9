/*
 * Contract for publishing one notification message that names a sender and the children it
 * concerns.
 */
using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    public interface IMvxMessagePublisher
    {
        /// <summary>
        /// Every other id is nullable, the casual booking date arrives split into year, month and
        /// day, and backgroundNotification defaults to true.
        /// </summary>
        void PublishNotificationMessage(
            object sender,
            IEnumerable<int> childIds,
            int? dailyJournalId,
            int? observationId,
            int? rollId,
            int? casualBookingYear,
            int? casualBookingMonth,
            int? casualBookingDay,
            bool backgroundNotification = true);
    }
}
