/*
 * Shows billing details for a centre, holds its typed view model in BindingContext, and hands the
 * Next button tap to that view model's GoNext.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CentreBillingDetailsPage : ContentPage, IViewModelPage<CentreBillingDetailsViewModel>
    {
        public CentreBillingDetailsPage()
        {
            InitializeComponent();
        }
        #region IViewModelPage<CentreBillingDetailsViewModel> (View)

        public CentreBillingDetailsViewModel ViewModel
        {
            get => (CentreBillingDetailsViewModel) BindingContext;
            set
            {
                // Assigning the same instance returns early, so no change notification is raised.
                if (Equals(ViewModel, value))
                    return;

                BindingContext = value;
                // Raises PropertyChanged for ViewModel, the caller's name.
                OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// ViewModel must be set before the button is tapped.
        /// </summary>
        private async void NextButton_OnClicked(object sender, System.EventArgs e)
        {
            await ViewModel.GoNext();
        }
    }
}
