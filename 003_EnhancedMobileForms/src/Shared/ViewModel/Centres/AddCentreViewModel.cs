/*
 * Holds one centre the parent picked, keyed by integer provider and service ids, and lets them
 * call or email it. LinkCentre links the family to the centre. A successful link reloads the
 * user's services through the user service, then pushes the success screen with the same centre
 * detail. A failed call and a centre that couldn't be matched each end in their own alert, and the
 * parent stays on this screen.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Centres
{
    /// <summary>
    /// Shows the chosen centre and links the parent's family to it.
    /// </summary>
    public class AddCentreViewModel : IViewModel<AddCentreParameters>, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly IUserService _userService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IXamarinFormsDevice _device;

        private CentreDetail<(int ProviderId, int ServiceId)> _centreDetail;
        private bool _isLoading;

        public event PropertyChangedEventHandler PropertyChanged;

        public AddCentreViewModel(IParentsService parentsService, IUserService userService, INavigationService navigationService, IDialogService dialogService, IXamarinFormsDevice device)
        {
            _parentsService = parentsService;
            _userService = userService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _device = device;

            // The number has its spaces removed and the email address is trimmed before the tel:
            // or mailto: Uri is built.
            OpenPhoneCommand = new Command<string>(phoneNumber => _device.OpenUri(new Uri($"tel:{phoneNumber.Replace(" ", string.Empty)}")));
            OpenEmailCommand = new Command<string>(email => _device.OpenUri(new Uri($"mailto:{email.Trim()}")));
        }

        public CentreDetail<(int ProviderId, int ServiceId)> CentreDetail
        {
            get => _centreDetail;
            private set
            {
                if (Equals(_centreDetail, value))
                {
                    return;
                }

                _centreDetail = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public ICommand OpenPhoneCommand { get; }

        public ICommand OpenEmailCommand { get; }

        public void Initialise(AddCentreParameters parameters)
        {
            CentreDetail = parameters.CentreDetail;
        }

        /// <summary>
        /// Links the family to the centre, reloads the parent's services so the centre shows
        /// everywhere, and opens the success screen. A centre that could not be matched to the
        /// parent, or a failed call, is told in an alert.
        /// </summary>
        public async Task LinkCentre()
        {
            // Declared outside the try so it can be checked after the finally. The only path that
            // leaves the try without assigning it returns from the catch.
            bool linked;
            try
            {
                IsLoading = true;
                linked = await _parentsService.LinkCentre(CentreDetail.Id.ProviderId, CentreDetail.Id.ServiceId);

                if (linked)
                {
                    // Only a true result reloads the services. If this reload throws, the error
                    // alert shows even though the link call already returned true.
                    await _userService.RefreshServices(CancellationToken.None);
                }
            }
            catch (Exception)
            {
                // The finally runs after this awaited alert, so IsLoading stays true while the
                // alert is up.
                await _dialogService.AlertAsync(AppResources.AddCentre_ErrorMessage);
                return;
            }
            finally
            {
                IsLoading = false;
            }

            // False from the service means no match. The alert shows and nothing is pushed.
            if (!linked)
            {
                await _dialogService.AlertAsync(AppResources.AddCentre_CouldntMatchMessage, AppResources.AddCentre_CouldntMatchTitle);
                return;
            }

            await _navigationService.PushAsync<CentreSuccessViewModel, CentreSuccessParameters>(new CentreSuccessParameters(CentreDetail));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
