/*
 * Lists the parent's family-and-service pairs taken from the user service. When one is tapped, it
 * pushes the bookings calendar with that pair as the parameter that BookingsViewModel.Initialise
 * reads.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Bookings
{
    /// <summary>
    /// The parent's families at their services, to choose whose bookings to see.
    /// </summary>
    public class CentreListingViewModel : IViewModel
    {
        private readonly INavigationService _navigationService;

        public CentreListingViewModel(IUserService userService, INavigationService navigationService)
        {
            _navigationService = navigationService;

            // Read once when the view model is built and never reassigned.
            Centres = userService.FamilyServices;
            NavigateToCalendarCommand = new Command<FamilyServiceModel>(async centre =>
                await _navigationService.PushAsync<BookingsViewModel, SelectedFamilyServiceParameter>(new SelectedFamilyServiceParameter(centre)));
        }

        public IList<FamilyServiceModel> Centres { get; }

        public ICommand NavigateToCalendarCommand { get; }
    }
}
