/*
 * Casual booking restrictions, with NoRestriction at zero as the default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum CasualBookingTimeRestrictionType
    {
        NoRestriction = 0,
        DisallowBookingOnOrBeforeSessionDay = 1,
        DisallowBookingHoursBeforeSessionTime = 2,
    }
}
