// Stand-in for Telerik's CalendarViewMode: whether RadCalendar shows a whole month or one week.
namespace Telerik.XamarinForms.Input
{
    public enum CalendarViewMode
    {
        Month,
        Week
    }
}
