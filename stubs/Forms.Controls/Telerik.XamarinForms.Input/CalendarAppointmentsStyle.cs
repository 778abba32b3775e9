// Stand-in for Telerik's CalendarAppointmentsStyle: how RadCalendar marks appointments in a day
// cell (as shapes of ShapeSize and ShapeType, lined up in ShapesOrientation at the given location).
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public enum AppointmentDisplayMode
    {
        Shape
    }

    public enum AppointmentShapeType
    {
        Ellipse
    }

    public enum AllDayIndicatorLocation
    {
        Right
    }

    public enum ShapesVerticalLocation
    {
        Bottom
    }

    public class CalendarAppointmentsStyle
    {
        public AppointmentDisplayMode DisplayMode { get; set; }

        public AppointmentShapeType ShapeType { get; set; }

        public Size ShapeSize { get; set; } = new Size(5, 5);

        public StackOrientation ShapesOrientation { get; set; }

        public LayoutAlignment ShapesHorizontalLocation { get; set; }

        public ShapesVerticalLocation ShapesVerticalLocation { get; set; }

        public Thickness Padding { get; set; }

        public AppointmentDisplayMode AllDayShapesDisplayMode { get; set; }

        public AppointmentShapeType AllDayShapeType { get; set; }

        public AllDayIndicatorLocation AllDayIndicatorLocation { get; set; }
    }
}
