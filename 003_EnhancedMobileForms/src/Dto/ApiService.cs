/*
 * Extends Service with feature flags, casual and permanent booking rules, terms-and-conditions
 * text and the service's rolls. Most booking flags are required value types, so they always hold a
 * value, false or 0 when never set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ApiService : Service
    {
        #region Properties

        [Required] public virtual bool ObvitroEnabled { get; set; }
        [Required] public virtual bool EnrolEnabled { get; set; }
        /// <summary>
        /// Declared as a non-nullable int here but as int? on ApiRoll, so a service always has a
        /// value, 0 by default.
        /// </summary>
        [Required] public virtual int CasualBookingCancellationNoticePeriod { get; set; }
        [Required] public virtual CasualBookingTimeRestrictionType CasualBookingTimeRestrictionType { get; set; }
        public virtual TimeSpan? CasualBookingDisallowedAfterTime { get; set; }
        public virtual int? CasualBookingDisallowedDaysBefore { get; set; }
        public virtual int? CasualBookingDisallowedHoursBefore { get; set; }
        public virtual int? CasualBookingDisallowedMinutesBefore { get; set; }
        public virtual int? CasualBookingFutureWeeksLimit { get; set; }
        [Required] public virtual bool CasualBookingRequiresPermanentBooking { get; set; }
        public virtual string CasualBookingTermsAndConditions { get; set; }
        [Required] public virtual bool AllowIndividualRoomSettings { get; set; }
        [Required] public virtual bool ShowAvailablePlaces { get; set; }
        [Required] public virtual bool PermanentBookingAllowIndividualRoomSettings { get; set; }
        public virtual string PermanentBookingTermsAndConditions { get; set; }
        [Required] public virtual bool PermanentBookingAllowCancellation { get; set; }
        [Required] public virtual int PermanentBookingCancellationNoticePeriod { get; set; }
        /// <summary>
        /// Typed as ApiRoll, so each roll in the list carries its own booking settings and override
        /// flags.
        /// </summary>
        public virtual List<ApiRoll> Rolls { get; set; }

        #endregion
    }
}
