/*
 * Xamarin.Forms page that keeps its view model as its BindingContext, so the XAML bindings and the
 * ViewModel property share one object; the button click hands off to the view model's LinkCentre.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Centres
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCentrePage : ContentPage, IViewModelPage<AddCentreViewModel>
    {
        public AddCentrePage()
        {
            InitializeComponent();
        }

        public AddCentreViewModel ViewModel
        {
            // The explicit cast throws if BindingContext holds any other type.
            get { return (AddCentreViewModel) BindingContext; }
            set
            {
                // Skipping an equal value avoids rebinding and a redundant change notification.
                if (Equals(ViewModel, value)) return;
                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // Requires ViewModel to be set before the button is clicked.
            await ViewModel.LinkCentre();
        }
    }
}
