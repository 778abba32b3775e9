/*
 * Code-behind for a Xamarin.Forms page that exposes its BindingContext as a typed view model and,
 * on a tap, asks that view model to show the terms and conditions.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeesAndChargesPage : ContentPage, IViewModelPage<FeesAndChargesViewModel>
    {
        public FeesAndChargesPage()
        {
            InitializeComponent();
        }
        
        public FeesAndChargesViewModel ViewModel
        {
            // A direct cast, so a BindingContext of another type throws when read.
            get => (FeesAndChargesViewModel)this.BindingContext;

            set
            {
                // Skips reassignment and the change notification when the same view model is set
                // again.
                if (Equals(ViewModel, value))
                    return;

                BindingContext = value;

                // With no argument, the property name is filled in by the caller-member attribute
                // as "ViewModel".
                OnPropertyChanged();
            }
        }
        
        private async void NextButton_OnClicked(object sender, EventArgs e)
        {
        }
        
        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            await this.ViewModel.ViewTermsConditions();
        }
    }
}
