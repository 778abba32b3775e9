/*
 * A settable bag holding a view model name, child IDs and nullable IDs plus year, month and day
 * parts, all null until a caller sets them.
 */
using System.Collections.Generic;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Parameters
{
    public class SignInViewModelParameters : IViewModelParameters
    {
        public string DefaultViewModel { get; set; }

        public IEnumerable<int> ChildIds { get; set; }

        public int? DailyJournalId { get; set; }

        public int? ObservationId { get; set; }

        public int? RollId { get; set; }

        public int? CasualBookingYear { get; set; }

        public int? CasualBookingMonth { get; set; }

        public int? CasualBookingDay { get; set; }
    }
}
