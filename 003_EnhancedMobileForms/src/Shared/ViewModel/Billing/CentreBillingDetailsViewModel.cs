/*
 * Shows a centre's details and billing terms during direct-debit set-up. Initialise stores the
 * parameters, PrepareAsync loads the centre and the family's billing terms, and GoNext forwards
 * the same parameters to the fees and charges page. The phone and email commands hand tel: and
 * mailto: links to the device.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    /// <summary>
    /// The centre's details and billing terms shown before the fees and charges of the direct-debit
    /// set-up.
    /// </summary>
    public class CentreBillingDetailsViewModel : IViewModel<CentreBillingDetailsParameters>, IPrepareViewModel, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;
        private readonly IXamarinFormsDevice _device;

        /// <summary>
        /// Set by Initialise and read by both LoadAsync and GoNext, so Initialise must run before
        /// either of them.
        /// </summary>
        private CentreBillingDetailsParameters _parameters;
        /// <summary>
        /// Keyed by the provider and service ids of the centre returned by the service, not by the
        /// ids in the parameters.
        /// </summary>
        private CentreDetail<(int ProviderId, Guid ServiceId)> _centreDetail;
        private string _billingTerms;
        private string _billingFrequency;
        private bool _isLoading;
        private bool _hasError;

        public event PropertyChangedEventHandler PropertyChanged;

        public CentreBillingDetailsViewModel(IParentsService parentsService, INavigationService navigationService, IXamarinFormsDevice device)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;
            _device = device;

            // Retries the whole load, covering both the centre and the billing terms.
            TryAgainCommand = new Command(async () => await LoadAsync());
            // Spaces are removed before dialling; for example, "12 34 56" becomes tel:123456.
            OpenPhoneCommand = new Command<string>(phoneNumber => _device.OpenUri(new Uri($"tel:{phoneNumber.Replace(" ", string.Empty)}")));
            // Leading and trailing whitespace is trimmed from the address before the mailto: link
            // is built.
            OpenEmailCommand = new Command<string>(email => _device.OpenUri(new Uri($"mailto:{email.Trim()}")));
        }

        public CentreDetail<(int ProviderId, Guid ServiceId)> CentreDetail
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

        public string BillingTerms
        {
            get => _billingTerms;
            private set
            {
                if (string.Equals(_billingTerms, value, StringComparison.Ordinal))
                {
                    return;
                }

                _billingTerms = value;
                OnPropertyChanged();
            }
        }

        public string BillingFrequency
        {
            get => _billingFrequency;
            private set
            {
                if (string.Equals(_billingFrequency, value, StringComparison.Ordinal))
                {
                    return;
                }

                _billingFrequency = value;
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

        public ICommand TryAgainCommand { get; }

        public ICommand OpenPhoneCommand { get; }

        public ICommand OpenEmailCommand { get; }

        public void Initialise(CentreBillingDetailsParameters parameters)
        {
            _parameters = parameters;
        }

        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            await LoadAsync();
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        /// <summary>
        /// The parameters are forwarded unchanged; nothing loaded on this page is passed on.
        /// </summary>
        public async Task GoNext()
        {
            await _navigationService.PushAsync<FeesAndChargesViewModel, FeesAndChargesParameters>(
                new FeesAndChargesParameters(_parameters.ProviderId, _parameters.ServiceId, _parameters.ServiceZalneVelId,
                    _parameters.FamilyId, _parameters.DirectDebitConfig, _parameters.BillingContact));
        }

        private async Task LoadAsync()
        {
            try
            {
                IsLoading = true;
                HasError = false;

                // The centre is fetched first. If that call throws, the billing terms are never
                // requested and HasError is set.
                var service = await _parentsService.GetCentre(_parameters.ProviderId, _parameters.ServiceId, CancellationToken.None);
                CentreDetail = new CentreDetail<(int ProviderId, Guid ServiceId)>((service.ProviderId, service.ServiceId), service);

                var billingTerms = await _parentsService.GetBillingTerms(_parameters.ProviderId, _parameters.ServiceId, _parameters.FamilyId);
                // A null answer leaves both the terms and the frequency null, without raising an
                // error.
                BillingTerms = billingTerms?.BillingTerms;
                BillingFrequency = billingTerms?.BillingFrequency;
            }
            catch (Exception)
            {
                // A failure in either call sets HasError. Values from a call that already
                // succeeded stay shown.
                HasError = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
