namespace Enhanced.Mobile.Models
{
    /// <summary>
    /// What a calendar day means for one child on one roll.
    /// </summary>
    public enum DayStatus
    {
        NotAvailable = 0,
        Available = 1,
        Full = 2,
        CasualBooking = 3,
        PermanentBooking = 4,
        Absence = 5
    }
}
