/*
 * Code-behind for a Xamarin.Forms welcome page that uses its BindingContext as a typed
 * WelcomeViewModel; the add-centre button and the primary image tap both call NavigateToAddCentre,
 * and the other tap calls SignOut.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage: ContentPage, IViewModelPage<WelcomeViewModel>
    {
        public WelcomePage()
        {
            InitializeComponent();
        }
        
        public WelcomeViewModel ViewModel
        {
            // The cast returns null while no context is set, and throws if the context is another
            // type.
            get => (WelcomeViewModel)BindingContext;
            set
            {
                // Skipping an equal value avoids a redundant rebind and change notification.
                if (Equals(ViewModel, value))
                {
                    return;
                }
                BindingContext = value;
                OnPropertyChanged();
            }
        }

        private async void AddCentreButton_OnClicked(object sender, EventArgs e)
        {
            // ViewModel must be assigned before any tap, since the handlers dereference it.
            await ViewModel.NavigateToAddCentre();
        }

        private async void PrimaryImage_TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            await ViewModel.NavigateToAddCentre();
        }

        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            await ViewModel.SignOut();
        }
    }
}
