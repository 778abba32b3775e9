// Stand-in for Telerik's calendar appointment: an item of RadCalendar.AppointmentsSource, marked on
// every day from StartDate to EndDate with a shape in its Color.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class Appointment
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public Color Color { get; set; }
    }
}
