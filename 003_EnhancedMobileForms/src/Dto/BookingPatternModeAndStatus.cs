/*
 * Holds two enums, booking pattern mode and status. Each starts at zero and numbers the rest in
 * declaration order.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum BookingPatternMode
    {
        Casual = 0,
        Weekly = 1,
        Fortnightly = 2
    }

    public enum BookingPatternStatus
    {
        Placed = 0,
        WaitListTopPriority,
        WaitListNormalPriority,
        WaitListLowPriority
    }
}
