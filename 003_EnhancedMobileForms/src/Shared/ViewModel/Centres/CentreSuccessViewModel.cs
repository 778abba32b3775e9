using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Centres
{
    /// <summary>
    /// Tells the parent which centre was added; from here they go home or add another.
    /// </summary>
    public class CentreSuccessViewModel : IViewModel<CentreSuccessParameters>
    {
        private readonly INavigationService _navigationService;
        private readonly IMenuNavigationService _menuNavigationService;

        public CentreSuccessViewModel(INavigationService navigationService, IMenuNavigationService menuNavigationService)
        {
            _navigationService = navigationService;
            _menuNavigationService = menuNavigationService;
        }

        /// <summary>
        /// Set once by Initialise, before the page binds it.
        /// </summary>
        public string CentreName { get; private set; }

        public void Initialise(CentreSuccessParameters parameters)
        {
            CentreName = parameters.CentreDetail.Name;
        }

        public Task GoHome()
        {
            _menuNavigationService.NavigateTo("Home");
            return Task.CompletedTask;
        }

        public async Task AddAnotherCentre()
        {
            await _navigationService.PushAsync<SearchCentresViewModel>();
        }
    }
}
