/*
 * Numbered from zero in declaration order, so Available is the default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum BookingStatus
    {
        Available = 0,
        Absent,
        Booked
    }
}
