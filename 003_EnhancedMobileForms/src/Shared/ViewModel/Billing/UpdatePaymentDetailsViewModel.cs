/*
 * Opens a direct-debit page for editing existing payment details and closes it when navigation
 * reaches a completion or redirect URL. Initialise stores the parameters and sets EditInProgress.
 * PrepareAsync then requests the update URL and exposes it as RedirectUrl. OnNavigating intercepts
 * the enterprise completion URL, saving the payment method at most once, as well as the configured
 * success and failure URLs, while OnNavigated reports failed loads. Service calls go through
 * InvokeWebActionAsync, and each error path alerts the user and pops the page via
 * HandleErrorAsync.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Exceptions;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Converters;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    public class UpdatePaymentDetailsViewModel :
        IViewModel<UpdatePaymentDetailsParameter>,
        IPrepareViewModel,
        INotifyPropertyChanged
    {
        private readonly IPaymentDetailsService _paymentDetailsService;
        private readonly INavigationService _navigationService;
        private readonly IAnalyticsReporter _analyticsReporter;
        private readonly IParentsService _parentsService;
        private readonly IConfiguration _configuration;
        private readonly IDialogService _dialogService;
        private UpdatePaymentDetailsParameter _paymentDetailsParameters;

        /// <summary>
        /// Success redirect for enterprise providers, used in place of the configured one;
        /// OnNavigating matches it by prefix.
        /// </summary>
        internal static Uri EnterprisePaymentCompletedUrl = new Uri("https://www.zalnevel.com.au");
        /// <summary>
        /// Message for any failure except an unauthorised service response, including failed page
        /// loads and the failure redirect.
        /// </summary>
        internal const string EditPaymentDetailsErrorMessage =
            "There was an error editing payment details. Try again later.";
        /// <summary>
        /// Shown only when a service call fails with HTTP 401.
        /// </summary>
        internal const string DebitsuccessConnectionErrorMessage =
            "There was an error connecting to Debitsuccess. Contact your Service.";

        private string _redirectUrl;
        private bool _isLoading;
        private bool _editInProgress;

        /// <summary>
        /// Shares its field with _paymentDetailsParameters, which PrepareAsync also reads directly.
        /// </summary>
        public UpdatePaymentDetailsParameter PaymentDetailsParameters
        {
            get => _paymentDetailsParameters;
            private set
            {
                if (Equals(_paymentDetailsParameters, value))
                {
                    return;
                }

                _paymentDetailsParameters = value;
                OnPropertyChanged();
            }
        }

        public string RedirectUrl
        {
            get => _redirectUrl;
            set
            {
                if (string.Equals(_redirectUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                _redirectUrl = value;
                OnPropertyChanged();
            }
        }

        public ICommand NavigatingCommand { get; }
        public ICommand NavigatedCommand { get; }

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

        /// <summary>
        /// True from Initialise until the enterprise update starts, so
        /// UpdateEnterprisePaymentMethodDetailsAsync runs at most once per Initialise.
        /// </summary>
        public bool EditInProgress
        {
            get => _editInProgress;
            private set
            {
                if (_editInProgress == value)
                {
                    return;
                }

                _editInProgress = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public UpdatePaymentDetailsViewModel(IPaymentDetailsService paymentDetailsService,
            INavigationService navigationService, IAnalyticsReporter analyticsReporter,
            IParentsService parentsService, IConfiguration configuration, IDialogService dialogService)
        {
            _paymentDetailsService = paymentDetailsService;
            _navigationService = navigationService;
            _analyticsReporter = analyticsReporter;
            _parentsService = parentsService;
            _configuration = configuration;
            _dialogService = dialogService;
            // Both commands are created once here and take an untyped argument, which the handlers
            // type-check.
            NavigatingCommand = new Command(OnNavigating);
            NavigatedCommand = new Command(OnNavigated);
        }

        public void Initialise(UpdatePaymentDetailsParameter parameters)
        {
            PaymentDetailsParameters = parameters;
            EditInProgress = true;
        }

        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            await InvokeWebActionAsync(async cancellationToken =>
            {
                // Parsed from configuration on each prepare and replaced for an enterprise
                // provider; the failure URL always comes from configuration.
                var successRedirectUrl = new Uri(_configuration.DirectDebitConfiguration.SuccessRedirectUrl);

                if (_paymentDetailsParameters.ProviderIsEnterprise)
                {
                    successRedirectUrl = EnterprisePaymentCompletedUrl;
                }

                // Sends the IDs, the gateway account ID and the enterprise flag together with both
                // redirect URIs to the parents service.
                var requestUrl = await _parentsService.GetUpdateDirectDebitRequestUrl(
                    PaymentDetailsParameters.ProviderId,
                    PaymentDetailsParameters.ServiceId,
                    PaymentDetailsParameters.FamilyId,
                    PaymentDetailsParameters.GatewayAccountId,
                    PaymentDetailsParameters.ProviderIsEnterprise,
                    successRedirectUrl,
                    new Uri(_configuration.DirectDebitConfiguration.FailureRedirectUrl),
                    cancellationToken);

                // AbsoluteUri gives the normalised string; the setter raises a change only when it
                // differs under ordinal comparison.
                RedirectUrl = requestUrl.AbsoluteUri;
            });
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {

        }

        private async void OnNavigated(object obj)
        {
            // Each navigated event clears loading, including one whose argument is not
            // NavigatedEventArgs.
            IsLoading = false;

            if (obj is NavigatedEventArgs navigatedEvent)
            {
                if (!navigatedEvent.Successful)
                {
                    // Adds the failed URL as analytics context before HandleErrorAsync sends its
                    // crash report.
                    _analyticsReporter.WithContext("Navigated URL", navigatedEvent.Url);

                    await HandleErrorAsync(EditPaymentDetailsErrorMessage);
                }
            }
        }

        private async void OnNavigating(object obj)
        {
            // Set before the type check, so even an ignored event shows loading until OnNavigated
            // clears it.
            IsLoading = true;

            if (!(obj is NavigatingEventArgs navigatingEvent))
            {
                return;
            }

            /* Enterprise services have no success redirect surface, so they are redirected
             to EnterprisePaymentCompletedUrl, which is caught here to get the user back into the app */

            if (navigatingEvent.Url.StartsWith(EnterprisePaymentCompletedUrl.AbsoluteUri))
            {
                // Prefix match, so any path or query under the completion URL is caught too. A
                // later event to it, such as a redirect, is not saved again.
                navigatingEvent.Cancel();
                if (EditInProgress)
                {
                    // Guarded by EditInProgress, so a repeat event to the completion URL is only
                    // cancelled.
                    await UpdateEnterprisePaymentMethodDetailsAsync();
                }
            }
            else if (string.Equals(navigatingEvent.Url, _configuration.DirectDebitConfiguration.SuccessRedirectUrl))
            {
                // This is an exact, case-sensitive match against the raw configured string, unlike
                // the prefix test above. Cancel runs before any await, so it applies while the
                // event is still being raised.
                navigatingEvent.Cancel();
                await NavigateToBillingDetailListingPage();
            }
            else if (string.Equals(navigatingEvent.Url, _configuration.DirectDebitConfiguration.FailureRedirectUrl))
            {
                // The failure redirect ends the flow the same way as a service error: a crash
                // report, an alert, then a pop.
                navigatingEvent.Cancel();
                await HandleErrorAsync(EditPaymentDetailsErrorMessage);
            }
        }

        private async Task UpdateEnterprisePaymentMethodDetailsAsync()
        {
            // Cleared before the call, so a failed update is not retried by a later completion
            // event.
            EditInProgress = false;

            await InvokeWebActionAsync(async cancellationToken =>
            {
                await _paymentDetailsService.UpdatePaymentMethodDetailsAsync(
                    PaymentDetailsParameters.GatewayAccountId, cancellationToken);

                // If the update throws, this is skipped, and the catch in InvokeWebActionAsync
                // pops the page instead.
                await NavigateToBillingDetailListingPage();
                // Only an update that went through is reported.
                _analyticsReporter.ReportEvent(AnalyticsEventNames.DirectDebitPaymentDetailsUpdated);
            });
        }

        /// <summary>
        /// Runs a service call with loading shown and no cancellation. An HttpServiceException with
        /// status 401 gets the Debitsuccess message and any other exception the generic one; both
        /// leave the page via HandleErrorAsync.
        /// </summary>
        private async Task InvokeWebActionAsync(Func<CancellationToken, Task> webAction)
        {
            try
            {
                IsLoading = true;
                await webAction(CancellationToken.None);
            }
            catch (HttpServiceException exception) when (exception.HttpStatusCode == HttpStatusCode.Unauthorized)
            {
                // The when filter is tested before the general catch, so only a 401 reaches this
                // branch.
                await HandleErrorAsync(DebitsuccessConnectionErrorMessage);
            }
            catch (Exception)
            {
                await HandleErrorAsync(EditPaymentDetailsErrorMessage);
            }
            finally
            {
                // Cleared on every path, including after an error has already popped the page.
                IsLoading = false;
            }
        }

        private async Task HandleErrorAsync(string errorMessage)
        {
            // Reports the message as a crash, shows it in an alert, then leaves the page.
            _analyticsReporter.ReportCrash(errorMessage);

            await _dialogService.AlertAsync(errorMessage);

            await NavigateToBillingDetailListingPage();
        }

        private async Task NavigateToBillingDetailListingPage()
        {
            // Pops, then sends the message. It goes out after success and after every error path,
            // so subscribers hear it even when nothing was saved; they must match this sender type
            // and the name PaymentMethodDetailsUpdated.
            await _navigationService.PopAsync(CancellationToken.None);
            MessagingCenter.Send(this, nameof(PaymentDetailsUpdatedEvent.PaymentMethodDetailsUpdated));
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
