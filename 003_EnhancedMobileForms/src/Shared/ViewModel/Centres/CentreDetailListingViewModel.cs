/*
 * Fills a list of centre cards in PrepareAsync. With a selected service from Initialise it reads
 * only that centre; otherwise it reads every centre linked to the parent. Each card keeps the
 * centre's provider and service ids with its detail. Initialise must run first, since it sets the
 * selection and whether adding a centre is offered. Taps on a card's phone or email are reported
 * to analytics and then opened on the device, and NavigateToSearchCentres pushes the centre search
 * screen.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Centres
{
    /// <summary>
    /// Cards for the centres the parent is linked to (or only the selected one), with call and
    /// email, and the way to add another centre.
    /// </summary>
    public class CentreDetailListingViewModel : IViewModel<CentreDetailListingParameters>, IPrepareViewModel, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;
        private readonly IXamarinFormsDevice _device;
        private readonly IAnalyticsReporter _analyticsReporter;

        /// <summary>
        /// Null means no single service was chosen. Item1 is passed as the provider id and Item2 as
        /// the service id.
        /// </summary>
        private Tuple<int, Guid> _selectedService;
        private ObservableCollection<CentreDetail<(int ProviderId, Guid ServiceId)>> _centerDetails;
        private bool _canAddCentres;
        private bool _isLoading;
        private bool _hasError;
        private string _errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public CentreDetailListingViewModel(IParentsService parentsService, INavigationService navigationService, IXamarinFormsDevice device, IAnalyticsReporter analyticsReporter)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;
            _device = device;
            _analyticsReporter = analyticsReporter;

            // The only assignment. Later loads clear and refill this same collection, so the view
            // follows the collection's own item changes rather than a property change.
            CenterDetails = new ObservableCollection<CentreDetail<(int ProviderId, Guid ServiceId)>>();
            OpenPhoneCommand = new Command<string>(OpenPhone);
            OpenEmailCommand = new Command<string>(OpenEmail);
        }

        public string PageTitle => AppResources.CentreDetailListing_PageTitle;

        public ObservableCollection<CentreDetail<(int ProviderId, Guid ServiceId)>> CenterDetails
        {
            get => _centerDetails;
            private set
            {
                if (Equals(_centerDetails, value))
                {
                    return;
                }

                _centerDetails = value;
                OnPropertyChanged();
            }
        }

        public bool CanAddCentres
        {
            get => _canAddCentres;
            private set
            {
                if (_canAddCentres == value)
                {
                    return;
                }

                _canAddCentres = value;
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

        public bool HasError
        {
            get => _hasError;
            private set
            {
                if (_hasError == value)
                {
                    return;
                }

                _hasError = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            private set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        public ICommand OpenPhoneCommand { get; }

        public ICommand OpenEmailCommand { get; }

        public void Initialise(CentreDetailListingParameters parameters)
        {
            _selectedService = parameters.SelectedService;
            // Taken as given from the parameters and never changed afterwards.
            CanAddCentres = parameters.AddCentre;
        }

        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            try
            {
                IsLoading = true;
                // Cleared at the start so a retry hides an earlier error while it loads.
                HasError = false;

                // With a selected service only that centre is shown.
                var services = _selectedService != null
                    ? new[] { await _parentsService.GetCentre(_selectedService.Item1, _selectedService.Item2, CancellationToken.None) }
                    : (await _parentsService.GetCentres(CancellationToken.None)).Centres.ToArray();

                // Cleared only after the read succeeded, so on failure the cards from an earlier
                // load stay under the error message. An empty centre list leaves no cards.
                CenterDetails.Clear();
                foreach (var service in services)
                {
                    // Each card is keyed by the centre's (ProviderId, ServiceId) pair.
                    CenterDetails.Add(new CentreDetail<(int ProviderId, Guid ServiceId)>((service.ProviderId, service.ServiceId), service));
                }
            }
            catch (Exception)
            {
                // A failure of either read gives the same message.
                ErrorMessage = AppResources.CentreDetailListing_Error;
                HasError = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Nothing is done here; all loading is in PrepareAsync, which CanPrepare always allows.
        /// </summary>
        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        public async Task NavigateToSearchCentres()
        {
            await _navigationService.PushAsync<SearchCentresViewModel>();
        }

        private void OpenPhone(string phoneNumber)
        {
            // A card without a number does nothing and reports no event.
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return;
            }

            // Reported before opening, so the tap is counted even if OpenUri throws.
            _analyticsReporter.ReportEvent(AnalyticsEventNames.CentreDetailListingsPhoneTapped);
            _device.OpenUri(new Uri($"tel:{phoneNumber.Replace(" ", string.Empty)}"));
        }

        private void OpenEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return;
            }

            _analyticsReporter.ReportEvent(AnalyticsEventNames.CentreDetailListingsEmailTapped);
            // Surrounding white space is trimmed, and the rest of the address is used as given.
            _device.OpenUri(new Uri($"mailto:{email.Trim()}"));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
