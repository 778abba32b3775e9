/*
 * Shows a contact's details, with its ViewModel stored as the page's BindingContext and popup
 * state held in PopupDetails. The constructor starts with an empty popup, hides the scroll-to-top
 * button and subscribes to scroll events. Scrolling then toggles the button, and Dispose removes
 * that subscription.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.ViewModel.Contacts;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : ContentPage, IViewModelPage<ContactDetailsViewModel>, IDisposable
    {
        private PopupModel popupDetails;
        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        /// <value>The ViewModel.</value>
        public ContactDetailsViewModel ViewModel
        {
            get => (ContactDetailsViewModel)BindingContext;
            set
            {
                // Skipping an equal value avoids resetting BindingContext and raising a needless
                // change notification.
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        public PopupModel PopupDetails
        {
            get => popupDetails;
            set
            {
                if (Equals(popupDetails, value))
                {
                    return;
                }

                popupDetails = value;
                OnPropertyChanged(nameof(PopupDetails));
            }
        }

        public ContactDetailsPage()
        {
            InitializeComponent();

            // Starting with an empty popup means CloseInfoModal never dereferences null.
            PopupDetails = new PopupModel(string.Empty, string.Empty, string.Empty, string.Empty);

            ScrollToTopButton.IsVisible = false;
            ScrollView.Scrolled += ScrollView_Scrolled;
        }
        /// <summary>
        /// Closes the current popup in place rather than replacing the model.
        /// </summary>
        private void CloseInfoModal(object sender, EventArgs e) => PopupDetails.IsOpen = false;

        private void ScrollToTop_OnClicked(object sender, EventArgs e) => ScrollView.ScrollToAsync(0, 0, true);

        /// <summary>
        /// With a height of 1000, the button shows only once ScrollY exceeds 300.
        /// </summary>
        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e) => ScrollToTopButton.IsVisible = e.ScrollY > 0.3 * ScrollView.Height;

        public void Dispose()
        {
            // Undoes the constructor's subscription.
            ScrollView.Scrolled -= ScrollView_Scrolled;
        }
    }
}
