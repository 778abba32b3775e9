// Stand-in for Telerik's RadPopup: a popup attached to a view through the RadPopup.Popup attached
// property. It takes the binding context of that view; when IsOpen turns true it is laid over the
// page that holds the view (a dimming layer in OutsideBackgroundColor under the content), and it is
// taken off again when IsOpen turns false. A tap outside a non-modal popup closes it.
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
        private ContentPage _hostPage;
        private View _pageContent;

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
            Close();
            _placementTarget.BindingContextChanged -= OnTargetBindingContextChanged;
            _placementTarget = null;
        }

        private void OnTargetBindingContextChanged(object sender, System.EventArgs e)
        {
            if (_hostPage == null)
            {
                SetInheritedBindingContext(this, _placementTarget.BindingContext);
            }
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
            if (IsOpen)
            {
                Open();
            }
            else
            {
                Close();
            }
        }

        private void Open()
        {
            if (_hostPage != null || _placementTarget == null)
            {
                return;
            }

            var page = _placementTarget.Parent;
            while (page != null && !(page is ContentPage))
            {
                page = page.Parent;
            }

            if (!(page is ContentPage contentPage))
            {
                return;
            }

            _hostPage = contentPage;
            _pageContent = contentPage.Content;
            var overlay = new Grid();
            contentPage.Content = overlay;
            overlay.Children.Add(_pageContent);
            overlay.Children.Add(this);
            IsVisible = true;
        }

        private void Close()
        {
            IsVisible = false;
            var page = _hostPage;
            if (page == null)
            {
                return;
            }

            var overlay = (Grid)page.Content;
            var pageContent = _pageContent;
            _hostPage = null;
            _pageContent = null;
            overlay.Children.Remove(this);
            overlay.Children.Remove(pageContent);
            page.Content = pageContent;
            SetInheritedBindingContext(this, _placementTarget?.BindingContext);
        }
    }
}
