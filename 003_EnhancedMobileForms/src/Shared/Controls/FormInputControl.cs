/*
 * Looks the field's property up by name with reflection on the binding context, and shows an error
 * only if its value is an IValidatableProperty. WatchProperty is the one place that subscribes and
 * resubscribes. It runs when PropertyName or the binding context changes, and when the context
 * raises PropertyChanged for that name or for all properties, so replacing the property object
 * moves the subscription to the new one. ShowError then reads IsValid and ErrorMessage each time
 * the property object itself raises PropertyChanged.
 */
using System.ComponentModel;
using System.Reflection;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// One field of a form: HeaderText above the input Control, and under it the error of the
    /// binding context's property named PropertyName while that property (an IValidatableProperty)
    /// is not valid. A property that is not validatable shows no error.
    /// </summary>
    public class FormInputControl : ContentView
    {
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(FormInputControl));

        public static readonly BindableProperty PropertyNameProperty =
            BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(FormInputControl),
                propertyChanged: (bindable, oldValue, newValue) => ((FormInputControl)bindable).WatchProperty());

        public static readonly BindableProperty ControlProperty =
            BindableProperty.Create(nameof(Control), typeof(View), typeof(FormInputControl),
                propertyChanged: (bindable, oldValue, newValue) => ((FormInputControl)bindable)._controlHost.Content = (View)newValue);

        private readonly ContentView _controlHost = new ContentView();
        private readonly Label _errorLabel = new Label { IsVisible = false };
        private INotifyPropertyChanged _watchedContext;
        /// <summary>
        /// Both watched references are kept so they can be unsubscribed later; otherwise a replaced
        /// context or property would keep calling back into this control.
        /// </summary>
        private IValidatableProperty _watchedProperty;

        public FormInputControl()
        {
            var headerLabel = new Label();
            headerLabel.SetBinding(Label.TextProperty, new Binding(nameof(HeaderText), source: this));
            headerLabel.SetBinding(VisualElement.StyleProperty, new Binding("LabelRegular", source: GlobalResources.Current));
            _errorLabel.SetBinding(VisualElement.StyleProperty, new Binding("LabelRegular", source: GlobalResources.Current));
            _errorLabel.SetBinding(Label.TextColorProperty, new Binding("Danger", source: GlobalResources.Current));

            var stack = new StackLayout { Spacing = 4 };
            stack.Children.Add(headerLabel);
            stack.Children.Add(_controlHost);
            stack.Children.Add(_errorLabel);
            Content = stack;
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        public View Control
        {
            get => (View)GetValue(ControlProperty);
            set => SetValue(ControlProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            WatchProperty();
        }

        // Follows the binding context (which may swap the property object) and the property itself.
        private void WatchProperty()
        {
            // Unsubscribing before subscribing again keeps repeated calls from attaching a handler
            // twice, which would run ShowError more than once per change.
            if (_watchedContext != null)
            {
                _watchedContext.PropertyChanged -= OnContextPropertyChanged;
            }

            _watchedContext = BindingContext as INotifyPropertyChanged;
            if (_watchedContext != null)
            {
                _watchedContext.PropertyChanged += OnContextPropertyChanged;
            }

            if (_watchedProperty is INotifyPropertyChanged oldProperty)
            {
                oldProperty.PropertyChanged -= OnValidatablePropertyChanged;
            }

            // An empty PropertyName, a null context or a missing property of that name all give
            // null, which hides the error.
            var property = string.IsNullOrEmpty(PropertyName) ? null : BindingContext?.GetType().GetRuntimeProperty(PropertyName);
            _watchedProperty = property?.GetValue(BindingContext) as IValidatableProperty;
            if (_watchedProperty is INotifyPropertyChanged newProperty)
            {
                newProperty.PropertyChanged += OnValidatablePropertyChanged;
            }

            ShowError();
        }

        private void OnContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name means all properties may have changed, so that case reads the
            // property again too.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == PropertyName)
            {
                WatchProperty();
            }
        }

        private void OnValidatablePropertyChanged(object sender, PropertyChangedEventArgs e) => ShowError();

        private void ShowError()
        {
            // The label is visible only for an invalid validatable property, and its text is
            // cleared otherwise; for example, a valid property leaves the label hidden with null
            // text.
            _errorLabel.IsVisible = _watchedProperty != null && !_watchedProperty.IsValid;
            _errorLabel.Text = _errorLabel.IsVisible ? _watchedProperty.ErrorMessage : null;
        }
    }
}
