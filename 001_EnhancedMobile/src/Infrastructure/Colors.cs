using Xamarin.Forms;

namespace Enhanced.Mobile.Infrastructure
{
    /// <summary>
    /// The calendar's day colours, shared by the day cells and the legend. CasualBooking and Full
    /// are the light ones, which need dark text.
    /// </summary>
    public static class Colors
    {
        public static readonly Color Primary = Enhanced.Mobile.Forms.Resources.Colors.Primary;

        public static readonly Color Available = Primary;

        public static readonly Color PermanentBooking = Color.FromHex("#2C6FB7");

        public static readonly Color CasualBooking = Color.FromHex("#8FC9F0");

        public static readonly Color Absent = Color.FromHex("#E8833A");

        public static readonly Color Full = Color.FromHex("#F4D35E");

        public static readonly Color NotAvailable = Color.FromHex("#9B9B9B");
    }
}
