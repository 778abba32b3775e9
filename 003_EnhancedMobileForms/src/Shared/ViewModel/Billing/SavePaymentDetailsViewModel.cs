/*
 * Fetches a direct-debit sign-up page URL for a billing contact and watches navigation events to
 * finish the flow. Initialise stores the parameters. PrepareAsync, or ReloadPaymentDetailsWebsite
 * on retry, then requests the URL from the parents service and publishes it through
 * SubmitPaymentDetailsUrl. NavigatingCommand routes each navigating URL to ProcessNavigatingUrl,
 * which intercepts the configured success and failure redirects and reports a URL ending in the
 * success suffix to analytics. Failures set HasError, ErrorMessage and ErrorImage instead of
 * throwing, and IsLoading brackets each fetch.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Exceptions;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Converters;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    public class SavePaymentDetailsViewModel :
        IViewModel<SavePaymentDetailsParameters>,
        IPrepareViewModel,
        INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly IXamarinFormsDevice _device;
        private readonly IConfiguration _configuration;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IAnalyticsReporter _analyticsReporter;
        private SavePaymentDetailsParameters _paymentDetailsParameters;

        /// <summary>
        /// A navigating URL ending in this suffix raises the payment-details-created analytics
        /// event. The match ignores case and applies only when the URL is neither configured
        /// redirect.
        /// </summary>
        private string _directDebitSuccessSuffix = "/Update/Success";

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _hasError;
        /// <summary>
        /// Each setter here returns early on an equal value, so PropertyChanged fires only on a
        /// real change, and repeated sets from SetError and the finally blocks stay silent.
        /// </summary>
        public bool HasError
        {
            get => _hasError;
            set
            {
                if (_hasError == value)
                {
                    return;
                }

                _hasError = value;
                OnPropertyChanged();
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        private ImageSource _errorImage;
        public ImageSource ErrorImage
        {
            get => _errorImage;
            set
            {
                if (Equals(_errorImage, value))
                {
                    return;
                }

                _errorImage = value;
                OnPropertyChanged();
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        private string _submitPaymentDetailsUrl;
        /// <summary>
        /// The private setter is used only by NavigateToSubmitPaymentDetailsWebsite after a
        /// successful fetch, so an offline or failed attempt leaves the previous URL in place.
        /// </summary>
        public string SubmitPaymentDetailsUrl
        {
            get => _submitPaymentDetailsUrl;
            private set
            {
                if (string.Equals(_submitPaymentDetailsUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                _submitPaymentDetailsUrl = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Forwards each navigating event's args to Navigating, which passes them on to
        /// ProcessNavigatingUrl.
        /// </summary>
        public ICommand NavigatingCommand =>
            new Command<INavigatingEventArgs>(async args => await Navigating(args));

        private Uri _successRedirectUrl;

        /// <summary>
        /// Held as a Uri so comparisons use its AbsoluteUri, the normalised form; for example, a
        /// host-only value gains a trailing slash, and the navigating URL must match that form.
        /// </summary>
        private Uri SuccessRedirectUrl
        {
            get => _successRedirectUrl;
            set
            {
                if (_successRedirectUrl == value)
                {
                    return;
                }

                _successRedirectUrl = value;
                OnPropertyChanged();
            }
        }

        private Uri _failureRedirectUrl;

        private Uri FailureRedirectUrl
        {
            get => _failureRedirectUrl;
            set
            {
                if (_failureRedirectUrl == value)
                {
                    return;
                }

                _failureRedirectUrl = value;
                OnPropertyChanged();
            }
        }

        public SavePaymentDetailsViewModel(
            IParentsService parentsService,
            IXamarinFormsDevice device,
            IConfiguration configuration,
            INavigationService navigationService,
            IDialogService dialogService,
            IAnalyticsReporter analyticsReporter)
        {
            _parentsService = parentsService;
            _device = device;
            _configuration = configuration;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _analyticsReporter = analyticsReporter;

            // The Uri constructor throws when a configured redirect is null or not a valid
            // absolute URI, so this view model cannot be built without both settings.
            SuccessRedirectUrl = new Uri(_configuration.DirectDebitConfiguration.SuccessRedirectUrl);
            FailureRedirectUrl = new Uri(_configuration.DirectDebitConfiguration.FailureRedirectUrl);
        }

        /// <summary>
        /// Must run before PrepareAsync, which reads BillingContact from the stored parameters.
        /// </summary>
        public void Initialise(SavePaymentDetailsParameters parameters)
        {
            _paymentDetailsParameters = parameters;
        }

        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            // Set before the fetch and cleared in finally, so loading ends even if an exception
            // escapes; SetError also clears it early on an error.
            IsLoading = true;
            try
            {
                await NavigateToSubmitPaymentDetailsWebsite();
            }
            finally
            {
                IsLoading = false;
            }
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        /// <summary>
        /// The retry entry point, also used after a failure redirect, clears the old error state
        /// first so the error view hides while the new request runs.
        /// </summary>
        public async Task ReloadPaymentDetailsWebsite()
        {
            try
            {
                IsLoading = true;
                ResetErrors();
                await NavigateToSubmitPaymentDetailsWebsite();
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Hands the args to ProcessNavigatingUrl without awaiting; that method runs synchronously
        /// up to its first await, so args.Cancel() is called before this returns.
        /// </summary>
        private async Task Navigating(INavigatingEventArgs args)
        {
            ProcessNavigatingUrl(args);
        }

        /// <summary>
        /// Checks the success redirect, then the failure redirect, then the suffix, all ignoring
        /// case; a redirect URL that also ends in the suffix is handled only as a redirect.
        /// </summary>
        private async Task ProcessNavigatingUrl(INavigatingEventArgs args)
        {
            if (string.Equals(args.Url, SuccessRedirectUrl.AbsoluteUri,
                StringComparison.OrdinalIgnoreCase))
            {
                // Cancelling stops the redirect target from loading; the app then replaces its
                // root with the billing detail listing.
                args.Cancel();
                await _navigationService.SetRootAsync<BillingDetailListingViewModel>(true, false);
            }
            else if (string.Equals(args.Url, FailureRedirectUrl.AbsoluteUri,
                StringComparison.OrdinalIgnoreCase))
            {
                args.Cancel();
                // After the alert, the page URL is fetched again so the user can retry in place.
                await _dialogService.AlertAsync("There was an error adding payment details. Please try again.", "");
                await ReloadPaymentDetailsWebsite();
            }
            else if (args.Url.EndsWith(_directDebitSuccessSuffix, StringComparison.OrdinalIgnoreCase))
            {
                // This URL is not cancelled, so the page keeps loading and the event is only
                // reported.
                _analyticsReporter.ReportEvent(AnalyticsEventNames.DirectDebitPaymentDetailsCreated);
            }
        }

        private async Task NavigateToSubmitPaymentDetailsWebsite()
        {
            // When offline, this shows the no-internet error and returns without a request,
            // leaving SubmitPaymentDetailsUrl unchanged.
            if (!_device.HasInternetAccess)
            {
                SetError(true);
                return;
            }

            try
            {
                var billingContact = _paymentDetailsParameters.BillingContact;
                // The gateway account is built from the billing contact and then given the raw
                // configured redirect strings, the same ones parsed into SuccessRedirectUrl and
                // FailureRedirectUrl.
                var gatewayAccount = FamilyGatewayAccountDto.FromModel(billingContact);

                gatewayAccount.SuccessRedirect = _configuration.DirectDebitConfiguration.SuccessRedirectUrl;
                gatewayAccount.FailureRedirect = _configuration.DirectDebitConfiguration.FailureRedirectUrl;

                // Provider, service and family IDs all come from the billing contact.
                var directDebitRequestUrl = await _parentsService.GetDirectDebitRequestUrl(
                    billingContact.ProviderId,
                    billingContact.ServiceId,
                    billingContact.FamilyId, gatewayAccount);

                SubmitPaymentDetailsUrl = directDebitRequestUrl.ToString();
            }
            catch (Exception)
            {
                // Any failure in this block, including a service error or a null contact, shows
                // the generic error instead of propagating.
                SetError(false);
            }
        }

        /// <summary>
        /// The flag picks the message and image: true means no internet access, false means any
        /// other failure. IsLoading is cleared here so the error view replaces loading at once.
        /// </summary>
        private void SetError(bool noInterWebs)
        {
            HasError = true;
            IsLoading = false;

            if (noInterWebs)
            {
                ErrorMessage = AppResources.NoInternetErrorMessage;
                ErrorImage = ImageSource.FromFile("error_no_interwebs.png");
            }
            else
            {
                ErrorMessage = AppResources.ErrorMessage;
                ErrorImage = ImageSource.FromFile("error_something_went_wrong.png");
            }
        }

        /// <summary>
        /// Clears the error view, setting the message to empty rather than null.
        /// </summary>
        private void ResetErrors()
        {
            HasError = false;
            ErrorImage = null;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises the event
        /// for itself.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
