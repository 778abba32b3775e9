// Stand-in for Telerik's RadBorder: a content view with a border colour, thickness and corner
// radius; the border thickness insets the content (nothing is drawn here).
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadBorder), Color.Default);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadBorder), default(Thickness),
                propertyChanged: (bindable, oldValue, newValue) => ((RadBorder)bindable).InvalidateLayout());

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(RadBorder), default(CornerRadius));

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var border = BorderThickness;
            base.LayoutChildren(x + border.Left, y + border.Top,
                width - border.HorizontalThickness, height - border.VerticalThickness);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var border = BorderThickness;
            var size = base.OnMeasure(widthConstraint - border.HorizontalThickness, heightConstraint - border.VerticalThickness);
            var extra = new Size(border.HorizontalThickness, border.VerticalThickness);
            return new SizeRequest(size.Request + extra, size.Minimum + extra);
        }
    }
}
