// Stand-in for Telerik's RadPopup: a popup attached to a view through the RadPopup.Popup attached
// property. It takes the binding context of that view; when IsOpen turns true it shows as a layer of
// its own over the page (a dimming layer in OutsideBackgroundColor under the content), as Telerik's
// shows in a window of its own, so the page's views stay where they are, with their bindings; it
// hides again when IsOpen turns false. A tap outside a non-modal popup closes it.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum PlacementMode
    {
        Center
    }

    [ContentProperty(nameof(Content))]
    public class RadPopup : Grid
    {
        public static readonly BindableProperty PopupProperty =
            BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null,
                propertyChanged: OnPopupChanged);

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPopup), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((RadPopup)bindable).UpdateOpenState());

        public static readonly BindableProperty IsModalProperty =
            BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(RadPopup), false);

        public static readonly BindableProperty OutsideBackgroundColorProperty =
            BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(RadPopup), Color.Transparent);

        public static readonly BindableProperty PlacementProperty =
            BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadPopup), PlacementMode.Center);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(RadPopup), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RadPopup)bindable).OnContentChanged((View)oldValue, (View)newValue));

        private readonly BoxView _outside;
        private View _placementTarget;

        public RadPopup()
        {
            IsVisible = false;
            _outside = new BoxView();
            _outside.SetBinding(BackgroundColorProperty, new Binding(nameof(OutsideBackgroundColor), source: this));
            var outsideTap = new TapGestureRecognizer();
            outsideTap.Tapped += (sender, e) =>
            {
                if (!IsModal)
                {
                    IsOpen = false;
                }
            };
            _outside.GestureRecognizers.Add(outsideTap);
            Children.Add(_outside);
        }

        public static RadPopup GetPopup(BindableObject target) => (RadPopup)target.GetValue(PopupProperty);

        public static void SetPopup(BindableObject target, RadPopup popup) => target.SetValue(PopupProperty, popup);

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        public Color OutsideBackgroundColor
        {
            get => (Color)GetValue(OutsideBackgroundColorProperty);
            set => SetValue(OutsideBackgroundColorProperty, value);
        }

        public PlacementMode Placement
        {
            get => (PlacementMode)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        private static void OnPopupChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var target = (View)bindable;
            if (oldValue is RadPopup oldPopup)
            {
                oldPopup.Detach();
            }

            if (newValue is RadPopup popup)
            {
                popup._placementTarget = target;
                target.BindingContextChanged += popup.OnTargetBindingContextChanged;
                SetInheritedBindingContext(popup, target.BindingContext);
                popup.UpdateOpenState();
            }
        }

        private void Detach()
        {
            IsVisible = false;
            _placementTarget.BindingContextChanged -= OnTargetBindingContextChanged;
            _placementTarget = null;
        }

        private void OnTargetBindingContextChanged(object sender, System.EventArgs e)
        {
            SetInheritedBindingContext(this, _placementTarget.BindingContext);
        }

        private void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
            {
                Children.Remove(oldContent);
            }

            if (newContent != null)
            {
                // Laid over the dimming layer; with Center placement the content is centred by its
                // own layout options in the page-sized popup.
                Children.Add(newContent);
            }
        }

        private void UpdateOpenState()
        {
            IsVisible = IsOpen && _placementTarget != null;
        }
    }
}
