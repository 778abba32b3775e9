/*
 * Code-behind for a page that edits a billing contact, with its view model held as the binding
 * context. A "next" button asks the view model to navigate on; a false result opens a validation
 * popup described by PopupDetails, and an exception shows an alert instead. A scroll-to-top button
 * appears only once the scroll view has moved far enough down. Dispose detaches the scroll handler
 * the constructor attached.
 */
using System;
using Xamarin.Forms;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Telerik.XamarinForms.Primitives;
using Acr.UserDialogs;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using System.Diagnostics.CodeAnalysis;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
    public partial class EditBillingContactPage : ContentPage, IViewModelPage<EditBillingContactViewModel>, IDisposable
    {
        /// <summary>
        /// Backing field for the popup state; the page's popup handlers change this one instance's
        /// properties rather than replacing it.
        /// </summary>
        private PopupModel _popupDetails;
        public PopupModel PopupDetails
        {
            get { return _popupDetails; }
            set
            {
                if (object.Equals(_popupDetails, value))
                {
                    return;
                }

                _popupDetails = value;
                OnPropertyChanged(nameof(PopupDetails));
            }
        }

        public EditBillingContactPage()
        {
            InitializeComponent();
            // Starts with an empty popup, so PopupDetails is never null when ShowValidationError
            // or CloseInfoModal use it.
            PopupDetails = new PopupModel(string.Empty, string.Empty, string.Empty, string.Empty);
            ScrollToTopButton.IsVisible = false;
            ScrollView.Scrolled += ScrollView_Scrolled;
        }

        /// <summary>
        /// Stored in BindingContext itself, so setting it rebinds the page and the getter casts
        /// whatever context is current.
        /// </summary>
        public EditBillingContactViewModel ViewModel
        {
            get { return (EditBillingContactViewModel)this.BindingContext; }
            set
            {
                if (object.Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        private void ScrollToTop_OnClicked(object sender, EventArgs e)
        {
            ScrollView.ScrollToAsync(0, 0, true);
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Shown past 30% of the viewport height: with a 600-unit-high view, scrolling beyond
            // 180 reveals the button.
            ScrollToTopButton.IsVisible = e.ScrollY > ScrollView.Height * 0.3;
        }

        public void Dispose()
        {
            // Undoes the constructor's subscription.
            ScrollView.Scrolled -= ScrollView_Scrolled;
        }

        async void Button_OnClicked(object sender, EventArgs e)
        {
            try
            {
                var result = await ViewModel.NavigateToNextPage();

                if (!result)
                {
                    ShowValidationError();
                }
            }
            catch (Exception err)
            {           
                // Any failure during navigation ends here with a fixed localised alert.
                await UserDialogs.Instance.AlertAsync(AppResources.EditBillingContact_Next_ErrorMesage);
            }
        }

        private void ShowValidationError()
        {
            // Title and text are set only for an invalid form; otherwise the popup keeps whatever
            // title and text it held before.
            if (!ViewModel.IsFormValid)
            {
                PopupDetails.Title = AppResources.EditBillingContact_FormValidationErrorTitle;
                PopupDetails.Text = AppResources.EditBillingContact_FormValidationErrorText;
            }

            PopupDetails.ButtonText = AppResources.EditBillingContact_FormValidationButtonText;
            PopupDetails.Icon = FontAwesomeSolidCodes.Current.Exclamation_circle;
            PopupDetails.IsOpen = true;
        }

        private void CloseInfoModal(object sender, EventArgs e)
        {
            PopupDetails.IsOpen = false;
        }
    }
}
