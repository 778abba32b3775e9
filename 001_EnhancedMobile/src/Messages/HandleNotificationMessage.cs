/*
 * Immutable messenger message bundling the identifiers a notification refers to: child ids, plus
 * an optional journal, observation, roll and casual booking date. Each optional value may be null
 * independently of the others.
 */
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using System.Linq;

namespace Enhanced.Mobile.Messages
{
    [UsedImplicitly]
    public sealed class HandleNotificationMessage : MvxMessage
    {
        public HandleNotificationMessage(object sender, IEnumerable<int> childIds, int? dailyJournalId,
            int? observationId, int? rollId, int? casualBookingYear, int? casualBookingMonth, int? casualBookingDay, bool backgroundNotification = true) : base(sender)
        {
            // ToList takes a snapshot, so later changes to the caller's sequence do not show here;
            // a null childIds throws.
            ChildIds = childIds.ToList().AsReadOnly();
            DailyJournalId = dailyJournalId;
            ObservationId = observationId;
            RollId = rollId;
            CasualBookingYear = casualBookingYear;
            CasualBookingMonth = casualBookingMonth;
            CasualBookingDay = casualBookingDay;
            BackgroundNotification = backgroundNotification;
        }

        public IReadOnlyCollection<int> ChildIds { get; }

        public int? DailyJournalId { get; }

        public int? ObservationId { get; }

        public int? RollId { get; }

        /// <summary>
        /// The booking date arrives as three separate nullable parts.
        /// </summary>
        public int? CasualBookingYear { get; }

        public int? CasualBookingMonth { get; }

        public int? CasualBookingDay { get; }

        /// <summary>
        /// True when the constructor argument is omitted.
        /// </summary>
        public bool BackgroundNotification { get; }
    }
}
