/*
 * Xamarin.Forms page whose view model lives in its BindingContext; a refresh button asks that view
 * model to reload the payment details website.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SavePaymentDetailsPage : ContentPage, IViewModelPage<SavePaymentDetailsViewModel>
	{
		public SavePaymentDetailsPage()
		{
			InitializeComponent();
		}

		public SavePaymentDetailsViewModel ViewModel
		{
			get => (SavePaymentDetailsViewModel) BindingContext;
			set
			{
				// Setting the same view model again changes nothing and raises no change notice.
				if (Equals(ViewModel, value)) return;

				BindingContext = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Does nothing while no view model is set.
		/// </summary>
		void RefreshButton_Clicked(object sender, EventArgs e) => ViewModel?.ReloadPaymentDetailsWebsite();
	}
}
