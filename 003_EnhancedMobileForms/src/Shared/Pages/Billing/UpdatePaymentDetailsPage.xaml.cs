/*
 * Code-behind for the payment details page, exposing its view model through the page's
 * BindingContext so XAML bindings resolve against it.
 */
namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
    using Enhanced.Mobile.Forms.Infrastructure;
    using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePaymentDetailsPage : ContentPage, IViewModelPage<UpdatePaymentDetailsViewModel>
    {
        public UpdatePaymentDetailsPage()
        {
            InitializeComponent();
        }

        public UpdatePaymentDetailsViewModel ViewModel
        {
            // Casts BindingContext directly, so a context of another type throws
            // InvalidCastException while a null one returns null.
            get => (UpdatePaymentDetailsViewModel)BindingContext;

            set
            {
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged();
            }
        }
    }
}
