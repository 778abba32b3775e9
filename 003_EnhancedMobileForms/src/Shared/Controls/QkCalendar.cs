using Telerik.XamarinForms.Input;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// The bookings calendar: Telerik's calendar, styled by the page that shows it.
    /// </summary>
    public class QkCalendar : RadCalendar
    {
    }
}
