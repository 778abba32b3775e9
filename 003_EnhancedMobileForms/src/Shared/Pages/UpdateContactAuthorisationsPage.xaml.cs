/*
 * Code-behind for a page where a contact's authorisations are edited through the bound view model.
 * That view model is stored in BindingContext and read back through the typed ViewModel property.
 * Saving hands the work to the view model, reports the outcome in an alert and then closes the
 * modal. The constructor subscribes to scroll events that show or hide a scroll-to-top button, and
 * Dispose removes that subscription.
 */
using System;
using Acr.UserDialogs;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateContactAuthorisationsPage : ContentPage, IViewModelPage<UpdateContactAuthorisationsViewModel>, IDisposable
    {
        private PopupModel popupDetails;
        public PopupModel PopupDetails
        {
            get => popupDetails;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (Equals(popupDetails, value))
                    return;
                popupDetails = value;
                OnPropertyChanged(nameof(PopupDetails));
            }
        }

        public UpdateContactAuthorisationsPage()
        {
            InitializeComponent();

            // Starts as a model of four empty strings; CloseInfoModal only clears its IsOpen flag
            // instead of replacing it.
            PopupDetails = new PopupModel(string.Empty, string.Empty, string.Empty, string.Empty);
            ScrollToTopButton.IsVisible = false;
            ScrollView.Scrolled += ScrollView_Scrolled;
        }

        public UpdateContactAuthorisationsViewModel ViewModel
        {
            // The direct cast throws if BindingContext holds another type and yields null when it
            // is unset.
            get => (UpdateContactAuthorisationsViewModel) BindingContext;
            set
            {
                if (Equals(ViewModel, value))
                    return;
                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        private void CloseInfoModal(object sender, EventArgs e)
        {
            PopupDetails.IsOpen = false;
        }

        private async void BtnSave_OnClicked(object sender, EventArgs e)
        {
            // An exception from the save, the success alert or the pop lands in the catch, which
            // shows the error alert and leaves the page open.
            try
            {
                await ViewModel.UpdateContactAuthorisations();

                await UserDialogs.Instance.AlertAsync(string.Format(AppResources.UpdateContactAuthorisation_Save_SuccessMessage,
                    ViewModel.FamilyServiceContact.Contact.FullName));

                await ViewModel.NavigationService.PopModalAsync(default);
            }
            catch (Exception)
            {
                await UserDialogs.Instance.AlertAsync(AppResources.UpdateContactAuthorisation_Save_ErrorMessage);
            }
        }

        private void ScrollToTop_OnClicked(object sender, EventArgs e)
        {
            ScrollView.ScrollToAsync(0, 0, true);
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // With a ScrollView 1000 units high, the button appears once ScrollY passes 300.
            ScrollToTopButton.IsVisible = e.ScrollY > ScrollView.Height * 0.30;
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor so scrolling no longer updates the
            // button.
            ScrollView.Scrolled -= ScrollView_Scrolled;
        }
    }
}
