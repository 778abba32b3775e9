/*
 * Xamarin.Forms page that exposes its BindingContext as a typed TermsAndConditionsViewModel, so
 * assigning ViewModel rebinds the XAML and raises a change notification.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : ContentPage, IViewModelPage<TermsAndConditionsViewModel>
    {
        public TermsAndConditionsPage()
        {
            InitializeComponent();
        }

        public TermsAndConditionsViewModel ViewModel
        {
            // A BindingContext of another type throws InvalidCastException here, while null
            // returns null.
            get => (TermsAndConditionsViewModel)BindingContext;
            set
            {
                // An equal value returns early, skipping the rebind and the notification.
                if (Equals(ViewModel, value)) return;
                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }
    }
}
