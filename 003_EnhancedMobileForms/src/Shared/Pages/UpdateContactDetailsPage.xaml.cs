/*
 * Drives a page for editing contact details: the save button asks the view model to update the
 * contact, then shows either a success alert followed by closing the modal, an in-page popup
 * describing the validation failure, or a localised error alert if the update throws. The view
 * model lives in BindingContext, and the popup state lives in PopupDetails, whose text is filled
 * before IsOpen is set. A scroll handler shows a scroll-to-top button once the view has scrolled
 * far enough, and Dispose detaches that handler.
 */
using System;
using Acr.UserDialogs;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Shared.Models;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateContactDetailsPage : ContentPage, IViewModelPage<Enhanced.Mobile.Forms.Shared.ViewModel.Contacts.UpdateContactDetailsViewModel>, IDisposable
    {
        PopupModel popupDetails;
        public PopupModel PopupDetails
        {
            get => popupDetails;
            set
            {
                // Setting the same model again skips the change notification, so bindings are not
                // refreshed for nothing.
                if (Equals(popupDetails, value))
                    return;

                popupDetails = value;
                OnPropertyChanged();
            }
        }

        public UpdateContactDetailsPage()
        {
            InitializeComponent();
            PopupDetails = new PopupModel(string.Empty, string.Empty, string.Empty, string.Empty);
            ScrollToTopButton.IsVisible = false;
            ScrollView.Scrolled += ScrollView_Scrolled;
        }

        #region ViewModel

        public Enhanced.Mobile.Forms.Shared.ViewModel.Contacts.UpdateContactDetailsViewModel ViewModel
        {
            // The getter casts BindingContext, so reading it while the context holds another type
            // throws InvalidCastException.
            get => (Enhanced.Mobile.Forms.Shared.ViewModel.Contacts.UpdateContactDetailsViewModel)BindingContext;
            set
            {
                if (Equals(ViewModel, value))
                    return;

                BindingContext = value;
                OnPropertyChanged();
            }
        }
        #endregion

        private void ScrollToTop_OnClicked(object sender, EventArgs e)
        {
            ScrollView.ScrollToAsync(0, 0, true);
        }

        void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // The button appears past 30% of the view's height: with a ScrollView 800 units tall
            // it shows once ScrollY exceeds 240 and hides again below that.
            ScrollToTopButton.IsVisible = e.ScrollY > ScrollView.Height * 0.3;
        }

        public void Dispose()
        {
            // Undoes the subscription made in the constructor.
            ScrollView.Scrolled -= ScrollView_Scrolled;
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // A false result means validation failed, while any exception from the update goes
                // to the catch and shows the generic error alert.
                bool updateSucceeded = await ViewModel.UpdateContact();
                if (!updateSucceeded)
                {
                    ShowValidationError();
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(AppResources.UpdateContactDetails_Save_SuccessMesage);
                    // Awaiting the alert first keeps the page open until the user dismisses the
                    // success message.
                    await ViewModel.NavigationService.PopModalAsync(default);
                }
            }
            catch
            {
                await UserDialogs.Instance.AlertAsync(AppResources.UpdateContactDetails_Save_ErrorMesage);
            }
        }

        void ShowValidationError()
        {
            if (!ViewModel.IsPhoneNumberGroupValid)
            {
                PopupDetails.Title = AppResources.UpdateContactDetails_PhoneValidationErrorTitle;
                PopupDetails.Text = AppResources.UpdateContactDetails_PhoneValidationErrorText;
            }

            // This check runs after the phone check, so when both flags are false the whole-form
            // message replaces the phone message.
            if (!ViewModel.IsFormValid)
            {
                PopupDetails.Title = AppResources.UpdateContactDetails_FormValidationErrorTitle;
                PopupDetails.Text = AppResources.UpdateContactDetails_FormValidationErrorText;
            }

            PopupDetails.ButtonText = AppResources.UpdateContactDetails_FormValidationButtonText;
            PopupDetails.Icon = FontAwesomeSolidCodes.Current.Exclamation_circle;
            PopupDetails.IsOpen = true;
        }

        void CloseInfoModal(object sender, EventArgs e)
        {
            PopupDetails.IsOpen = false;
        }
    }
}
