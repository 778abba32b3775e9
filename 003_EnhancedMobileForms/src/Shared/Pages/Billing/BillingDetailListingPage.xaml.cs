/*
 * Shows a billing detail listing and refreshes its payment details after an update message. The
 * constructor's subscription stores the sender's parameters, and the next OnAppearing passes them
 * to the view model's refresh, then clears them.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Billing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillingDetailListingPage : ContentPage, IViewModelPage<BillingDetailListingViewModel>
	{
		/// <summary>
		/// Holds only the latest message's parameters; null means no refresh is pending.
		/// </summary>
		UpdatePaymentDetailsParameter _refreshParameters;

		public BillingDetailListingPage()
		{
			InitializeComponent();

			MessagingCenter.Subscribe<Shared.ViewModel.Billing.UpdatePaymentDetailsViewModel>(this, MessengerKeys.PaymentMethodDetailsUpdated, async (sender) =>
			{
				_refreshParameters = sender.PaymentDetailsParameters;
			});
		}

		public BillingDetailListingViewModel ViewModel
		{
			get => (BillingDetailListingViewModel)BindingContext;
			set
			{
				// If it is the same view model, the page skips the rebind and sends no change
				// notification.
				if (object.Equals(ViewModel, value)) return;
				BindingContext = value;
				OnPropertyChanged();
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if(_refreshParameters != null)
			{
				ViewModel?.RefreshPaymentDetails(_refreshParameters.FamilyId, _refreshParameters.ServiceId, _refreshParameters.GatewayAccountId, _refreshParameters.ProviderIsEnterprise);
				// Clearing stops later appearances from refreshing again without a new message.
				_refreshParameters = null;
			}
		}
	}
}
