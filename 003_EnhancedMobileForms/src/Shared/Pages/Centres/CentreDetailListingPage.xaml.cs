/*
 * Code-behind for a Xamarin.Forms page showing centre details. The view model lives in
 * BindingContext, a scroll-to-top button appears after scrolling past 30% of the scroll view's
 * height, and the add button hands navigation to the view model. The Scrolled handler attached in
 * the constructor is detached only by Dispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Centres
{
    /// <summary>
    /// Page listing the centre details with contact actions.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CentreDetailListingPage : IViewModelPage<CentreDetailListingViewModel>, IDisposable
    {
        /// <summary>
        /// Creates the <see cref="CentreDetailListingPage"/>.
        /// </summary>
        public CentreDetailListingPage()
        {
            InitializeComponent();
            // The button stays hidden until a Scrolled event reports enough scroll distance.
            ScrollToTopButton.IsVisible = false;
            ScrollView.Scrolled += ScrollView_Scrolled;
        }

        /// <inheritdoc />
        public CentreDetailListingViewModel ViewModel
        {
            get => (CentreDetailListingViewModel) BindingContext;
            set
            {
                // Assigning the same model skips rebinding and the change notification.
                if (Equals(ViewModel, value))
                {
                    return;
                }

                BindingContext = value;
                OnPropertyChanged();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            ScrollView.Scrolled -= ScrollView_Scrolled;
        }

        private void ScrollToTop_OnClicked(object sender, EventArgs e)
        {
            ScrollView.ScrollToAsync(0, 0, true);
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // For example, with a height of 1000 the button shows once ScrollY exceeds 300 and
            // hides again at 300 or less.
            ScrollToTopButton.IsVisible = e.ScrollY > ScrollView.Height * 0.3;
        }

        private void AddCentresButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.NavigateToSearchCentres();
        }
    }
}
