/*
 * Lists contacts and passes the user's choice to the view model, which opens the billing form
 * either for a tapped contact or, through the button, with no contact. The view model lives in
 * BindingContext, so the XAML bindings follow it.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enhanced.Mobile.Forms.Shared.Converters;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectBillingContactPage : ContentPage, IViewModelPage<SelectBillingContactViewModel>
    {
        public SelectBillingContactPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Equal values return early, so rebinding and the change notification happen only on a
        /// real change.
        /// </summary>
        public SelectBillingContactViewModel ViewModel { get => (SelectBillingContactViewModel)BindingContext; set { if (object.Equals(ViewModel, value)) return; BindingContext = value; OnPropertyChanged(nameof(ViewModel)); } }

        private async void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item, which this
            // type check skips.
            if (e.SelectedItem is ContactDto item)
                await ViewModel.NavigateToContactBillingForm(item);

            ((Xamarin.Forms.ListView)sender).SelectedItem = null;
        }

        private async void UseNewButton_OnClicked(object sender, EventArgs e)
        {
            await ViewModel.NavigateToContactBillingForm();
        }
    }
}
