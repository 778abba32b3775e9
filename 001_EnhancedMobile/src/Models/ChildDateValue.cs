/*
 * Mutable per-child day entry holding a day status, a permanent-booking flag, and regular and
 * casual fee type and variant.
 */
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Models
{
    public sealed class ChildDateValue
    {
        public DayStatus DayStatus { get; set; }

        public bool PermanentBooking { get; set; }

        public int? FeeTypeId { get; set; }

        public FeeVariant? FeeVariant { get; set; }

        public int? CasualFeeTypeId { get; set; }

        public FeeVariant CasualFeeVariant { get; set; }
    }
}
