/*
 * Extends Roll with booking settings: whether waitlist and casual bookings are enabled,
 * casual-booking limits and notice periods, and flags for overriding the service's casual and
 * permanent settings. The casual-booking fields repeat those on ApiService, but here both notice
 * periods are nullable, whereas ApiService declares them as required ints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ApiRoll : Roll
    {
        #region Properties

        [Required] public virtual bool IsWaitlistBookingEnabled { get; set; }
        [Required] public virtual bool IsCasualBookingEnabled { get; set; }
        public virtual int? CasualBookingCancellationNoticePeriod { get; set; }
        [Required] public virtual CasualBookingTimeRestrictionType CasualBookingTimeRestrictionType { get; set; }
        /// <summary>
        /// The cut-off time and the days, hours and minutes counts are separately nullable, so any
        /// of them can be absent on its own.
        /// </summary>
        public virtual TimeSpan? CasualBookingDisallowedAfterTime { get; set; }
        public virtual int? CasualBookingDisallowedDaysBefore { get; set; }
        public virtual int? CasualBookingDisallowedHoursBefore { get; set; }
        public virtual int? CasualBookingDisallowedMinutesBefore { get; set; }
        public virtual int? CasualBookingFutureWeeksLimit { get; set; }
        [Required] public virtual bool OverrideServiceCasualBookingSettings { get; set; }
        [Required] public virtual bool OverrideServicePermanentBookingSettings { get; set; }
        public virtual int? PermanentBookingCancellationNoticePeriod { get; set; }
        public virtual List<BookingPattern> BookingPatterns { get; set; }

        #endregion
    }
}
