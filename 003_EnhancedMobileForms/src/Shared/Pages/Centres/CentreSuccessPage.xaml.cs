/*
 * Code-behind for a success page: its close button, add-another button and image tap each await a
 * navigation method on the view model held in BindingContext.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Centres
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CentreSuccessPage : ContentPage, IViewModelPage<CentreSuccessViewModel>
	{
		public CentreSuccessPage()
		{
			InitializeComponent();
		}

		public CentreSuccessViewModel ViewModel
		{
			get => (CentreSuccessViewModel)BindingContext;
			set
			{
				// Reassigning the same instance returns early, so there is no redundant rebinding
				// or change notification.
				if (Equals(ViewModel, value))
				{
					return;
				}

				BindingContext = value;
				// The caller name fills in "ViewModel" as the changed property.
				OnPropertyChanged();
			}
		}

		private async void CloseButton_OnClicked(object sender, EventArgs e)
		{
            await ViewModel.GoHome();
		}

		private async void AddAnotherCentreButton_OnClicked(object sender, EventArgs e)
		{
            await ViewModel.AddAnotherCentre();
		}

		/// <summary>
		/// The image tap does the same as the add-another button.
		/// </summary>
		private async void PrimaryImage_TapGestureRecognizer_OnTapped(object sender, EventArgs e)
		{
            await ViewModel.AddAnotherCentre();
		}
	}
}
