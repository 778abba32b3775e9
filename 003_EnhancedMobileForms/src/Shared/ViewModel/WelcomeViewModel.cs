/*
 * Offers two actions: pushing the centre search page onto the navigation stack so a centre can be
 * added, or signing the user out through the authentication service.
 */
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;

namespace Enhanced.Mobile.Forms.Shared.ViewModel
{
    public class WelcomeViewModel : IViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IAuthenticationService _authenticationService;

        public WelcomeViewModel(INavigationService navigationService, IAuthenticationService authenticationService)
        {
            _navigationService = navigationService;
            _authenticationService = authenticationService;
        }

        public async Task NavigateToAddCentre()
        {
            await _navigationService.PushAsync<SearchCentresViewModel>();
        }

        public async Task SignOut()
        {
            // default is the same value as CancellationToken.None, so sign-out can't be cancelled
            // from here.
            await _authenticationService.SignOut(default);
        }
    }
}
