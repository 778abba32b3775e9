using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    /// <summary>
    /// Page to display the payment website inside the application
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePaymentDetailsPage : ContentPage, IViewModelPage<UpdatePaymentDetailsViewModel>
    {
        public UpdatePaymentDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The bindable view model.</value>
        public UpdatePaymentDetailsViewModel ViewModel
        {
            // The cast throws if BindingContext holds another type; an unset context yields null.
            get => (UpdatePaymentDetailsViewModel)BindingContext;
            set
            {
                // Assigning the same view model again returns early, so bindings are not reset and
                // no change notification is raised.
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
