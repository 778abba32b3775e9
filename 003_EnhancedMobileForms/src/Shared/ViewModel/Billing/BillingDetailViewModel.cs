/*
 * One slide of the billing listing. The constructor copies ids and names from a
 * FamilyServiceModel, then LoadAsync fetches the family's payment details and the centre's
 * direct-debit config and exposes flags derived from them. The commands retry the load, start the
 * set-up flow by handing this slide to the billing contact selection, or open the update page for
 * the existing gateway account. IsLoading, HasError and ErrorMessage describe this slide alone.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Dto.Centres;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    /// <summary>
    /// One slide of the billing listing: a family's direct-debit details at one centre, with the
    /// way to set them up or to update them.
    /// </summary>
    public class BillingDetailViewModel : IFamilyServiceSlideModel, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;

        private string _familyName;
        private string _serviceName;
        private GetPaymentDetailsDto _paymentDetails;
        private GetDirectDebitConfigResponseDto _directDebitConfig;
        private bool _isLoading;
        private bool _hasError;
        private string _errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public BillingDetailViewModel(FamilyServiceModel familyService, IParentsService parentsService, INavigationService navigationService)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;

            // These ids are fixed for the slide's life. The listing finds slides by FamilyId and
            // ServiceId when it refreshes them.
            ProviderId = familyService.Service.ProviderId;
            ServiceId = familyService.Service.ServiceId;
            ServiceZalneVelId = familyService.Service.ServiceQikKidsId;
            FamilyId = familyService.Family.FamilyId;
            FamilyZalneVelId = familyService.Family.FamilyQikKidsId;
            IsEnterprise = familyService.Service.IsEnterprise;
            FamilyName = familyService.Family.Name;
            ServiceName = familyService.Service.ServiceName;

            TryAgainCommand = new Command(async () => await LoadAsync());
            // The slide itself goes into the parameters, rather than copies of its values.
            SetUpDirectDebitCommand = new Command(async () =>
                await _navigationService.PushAsync<SelectBillingContactViewModel, SelectBillingContactParameters>(new SelectBillingContactParameters(this)));
            // PaymentGatewayAccountId is read from PaymentDetails when the command runs, not when
            // the command is built.
            UpdatePaymentDetailsCommand = new Command(async () =>
                await _navigationService.PushAsync<UpdatePaymentDetailsViewModel, UpdatePaymentDetailsParameter>(
                    new UpdatePaymentDetailsParameter(PaymentDetails.PaymentGatewayAccountId, ProviderId, ServiceId, FamilyId, IsEnterprise)));
        }

        public int ProviderId { get; }

        public Guid ServiceId { get; }

        public int ServiceZalneVelId { get; }

        public Guid FamilyId { get; }

        public int FamilyZalneVelId { get; }

        public bool IsEnterprise { get; }

        public string FamilyName
        {
            get => _familyName;
            set
            {
                if (string.Equals(_familyName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _familyName = value;
                OnPropertyChanged();
            }
        }

        public string ServiceName
        {
            get => _serviceName;
            set
            {
                if (string.Equals(_serviceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _serviceName = value;
                OnPropertyChanged();
            }
        }

        public GetPaymentDetailsDto PaymentDetails
        {
            get => _paymentDetails;
            private set
            {
                if (Equals(_paymentDetails, value))
                {
                    return;
                }

                // Changing the details also raises change notices for the three properties
                // computed from them, so bindings on those refresh as well.
                _paymentDetails = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasPaymentDetails));
                OnPropertyChanged(nameof(CanSetUpDirectDebit));
                OnPropertyChanged(nameof(NotSetUpMessage));
            }
        }

        public GetDirectDebitConfigResponseDto DirectDebitConfig
        {
            get => _directDebitConfig;
            private set
            {
                if (Equals(_directDebitConfig, value))
                {
                    return;
                }

                // The new config feeds CanSetUpDirectDebit and NotSetUpMessage. HasPaymentDetails
                // does not depend on it, so no notice is raised for that property.
                _directDebitConfig = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CanSetUpDirectDebit));
                OnPropertyChanged(nameof(NotSetUpMessage));
            }
        }

        /// <summary>
        /// Worked cases: before any load all three flags are off. Loaded details with nothing set
        /// up and DirectDebitEnabled true give CanSetUpDirectDebit. The same details with it false
        /// or the config null give NotSetUpMessage instead.
        /// </summary>
        public bool HasPaymentDetails => PaymentDetails?.HasPaymentDetails == true;

        /// <summary>
        /// Direct debit can be set up only where the centre offers it and none is set up yet.
        /// </summary>
        public bool CanSetUpDirectDebit => PaymentDetails != null && !HasPaymentDetails && DirectDebitConfig?.DirectDebitEnabled == true;

        /// <summary>
        /// Shown when there are no details and the centre does not offer direct debit; null
        /// otherwise.
        /// </summary>
        public string NotSetUpMessage => PaymentDetails != null && !HasPaymentDetails && !CanSetUpDirectDebit
            ? AppResources.PaymentDetails_NotSetup
            : null;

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

        public ICommand TryAgainCommand { get; }

        public ICommand SetUpDirectDebitCommand { get; }

        public ICommand UpdatePaymentDetailsCommand { get; }

        /// <summary>
        /// Reads the family's details and the centre's direct-debit set-up. GetPaymentDetails
        /// answers null on any failure, which shows the error.
        /// </summary>
        public async Task LoadAsync()
        {
            try
            {
                IsLoading = true;
                // HasError is cleared before the calls, so a retry hides the earlier error while
                // it runs. ErrorMessage keeps its old text.
                HasError = false;

                var paymentDetails = await _parentsService.GetPaymentDetails(ProviderId, ServiceId, FamilyId, ServiceZalneVelId,
                    FamilyZalneVelId, IsEnterprise, CancellationToken.None);

                // On a null answer the config is not fetched, and any earlier PaymentDetails stay
                // in place.
                if (paymentDetails == null)
                {
                    SetError();
                    return;
                }

                // The config is set before the details, so the derived properties see the new
                // config when PaymentDetails changes. If this call throws, the newly fetched
                // details are dropped and the error is shown.
                DirectDebitConfig = await _parentsService.GetDirectDebitConfig(ProviderId, ServiceId);
                PaymentDetails = paymentDetails;
            }
            catch (Exception)
            {
                SetError();
            }
            finally
            {
                // This runs on every path, including the early return on null details.
                IsLoading = false;
            }
        }

        private void SetError()
        {
            // The message is set before the flag, so a view that shows ErrorMessage when HasError
            // turns true finds the text already in place.
            ErrorMessage = AppResources.PaymentDetails_RetrieveErrorTryAgain;
            HasError = true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
