/*
 * Open, public-holiday or closed state of a roll, with fixed integer codes.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum RollOpenStatus
    {
        Open = 0,
        PublicHoliday = 1,
        Closed = 2
    }
}
