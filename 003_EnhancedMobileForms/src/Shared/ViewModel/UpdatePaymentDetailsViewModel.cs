/*
 * Hosts a web page for editing direct debit payment details. PrepareAsync asks the payment service
 * for a redirect address for the gateway account set in Initialise, passing a fixed completion
 * address as the return target, so Initialise must run first. The web view's navigation events
 * drive the rest: when navigation to the completion address starts while an edit is in progress,
 * the change is saved, the page is popped and a message is sent. Every service call runs through
 * InvokeWebActionAsync, which toggles IsLoading and turns any failure into an alert followed by
 * popping the page.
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
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Converters;
using Enhanced.Mobile.Forms.Shared.Parameters.Billing;
using Xamarin.Forms;
using UserDialogs = Acr.UserDialogs.UserDialogs;

namespace Enhanced.Mobile.Forms.Shared.ViewModel
{
    /// <summary>
    /// A failed page load and a failed service call both end the same way: the error is reported,
    /// an alert is shown and this page is popped.
    /// </summary>
    public class UpdatePaymentDetailsViewModel : IViewModel<UpdatePaymentDetailsParameter>, IPrepareViewModel, INotifyPropertyChanged
    {
        private readonly IPaymentDetailsService _paymentDetailsService;
        private readonly INavigationService _navigationService;
        private readonly IAnalyticsReporter _analyticsReporter;
        /// <summary>
        /// Set once by Initialise and sent with both the redirect request and the save.
        /// </summary>
        private int _gatewayAccountId;
        /// <summary>
        /// Given to the payment service as the return address and matched by prefix in OnNavigating
        /// to detect that the hosted edit has finished.
        /// </summary>
        private const string PaymentCompletedUrl = "https://www.zalnevel.com.au";
        private const string EditPaymentDetailsErrorMessage = "There was an error editing payment details. Try again later.";
        private const string DebitsuccessConnectionErrorMessage = "There was an error connecting to Debitsuccess. Contact your Service.";
        private string _redirectUrl;
        private bool _isLoading;
        /// <summary>
        /// Set true by Initialise and false before the save starts, so the completion address
        /// triggers at most one save per Initialise.
        /// </summary>
        private bool _editInProgress;

        public int GatewayAccountId
        {
            get => _gatewayAccountId;
            private set
            {
                if (_gatewayAccountId == value) return;
                _gatewayAccountId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GatewayAccountId)));
            }
        }

        public string RedirectUrl
        {
            get => _redirectUrl;
            set
            {
                if (string.Equals(_redirectUrl, value, StringComparison.Ordinal)) return;
                _redirectUrl = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RedirectUrl)));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        public bool EditInProgress
        {
            get => _editInProgress;
            private set
            {
                if (_editInProgress == value) return;
                _editInProgress = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EditInProgress)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand NavigatingCommand { get; }

        public ICommand NavigatedCommand { get; }

        public UpdatePaymentDetailsViewModel(IPaymentDetailsService paymentDetailsService, INavigationService navigationService, IAnalyticsReporter analyticsReporter)
        {
            _paymentDetailsService = paymentDetailsService;
            _navigationService = navigationService;
            _analyticsReporter = analyticsReporter;
            // Both commands are created once and take object, so the handlers check the argument
            // type themselves.
            NavigatingCommand = new Command(OnNavigating);
            NavigatedCommand = new Command(OnNavigated);
        }

        public void Initialise(UpdatePaymentDetailsParameter parameters)
        {
            GatewayAccountId = parameters.GatewayAccountId;
            EditInProgress = true;
        }

        /// <summary>
        /// Reports that preparation can always run.
        /// </summary>
        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            await InvokeWebActionAsync(async cancellationToken =>
            {
                // If the service returns null, reading RedirectUrl throws inside the action and
                // shows the generic edit error.
                RedirectUrl = (await _paymentDetailsService.GetDirectDebitRequestUrlAsync(GatewayAccountId, PaymentCompletedUrl, cancellationToken)).RedirectUrl;
            });
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        /// <summary>
        /// A successful load, or an argument of another type, only stops the spinner; a failed load
        /// adds its URL as analytics context before the alert and pop.
        /// </summary>
        private async void OnNavigated(object obj)
        {
            IsLoading = false;
            if (obj is NavigatedEventArgs navigatedEventArgs && !navigatedEventArgs.Successful)
            {
                _analyticsReporter.WithContext("Navigated URL", navigatedEventArgs.Url);
                await HandleErrorAsync(EditPaymentDetailsErrorMessage);
            }
        }

        private async void OnNavigating(object obj)
        {
            // The spinner turns on for every navigation, not just the one to the completion
            // address.
            IsLoading = true;
            // A later event to the completion address, such as a redirect, is not saved again.
            if (obj is NavigatingEventArgs navigatingEventArgs &&
                navigatingEventArgs.Url.StartsWith(PaymentCompletedUrl) && EditInProgress)
            {
                await UpdatePaymentMethodDetailsAsync();
            }
        }

        private async Task UpdatePaymentMethodDetailsAsync()
        {
            // Cleared before the first await, so a navigating event that arrives during the save
            // sees false and skips.
            EditInProgress = false;
            await InvokeWebActionAsync(async cancellationToken =>
            {
                await _paymentDetailsService.UpdatePaymentMethodDetailsAsync(GatewayAccountId, cancellationToken);
                await _navigationService.PopAsync(CancellationToken.None);
                // Only a save that went through is reported and announced.
                _analyticsReporter.ReportEvent(AnalyticsEventNames.DirectDebitPaymentDetailsUpdated);
                // This view model is the sender, and listeners subscribe under
                // MessengerKeys.PaymentMethodDetailsUpdated.
                MessagingCenter.Send(this, MessengerKeys.PaymentMethodDetailsUpdated);
            });
        }

        /// <summary>
        /// Every action gets CancellationToken.None. An Unauthorized status gets the connection
        /// message and any other exception gets the generic edit message. IsLoading is cleared in
        /// finally, after any alert and pop.
        /// </summary>
        private async Task InvokeWebActionAsync(Func<CancellationToken, Task> webAction)
        {
            try
            {
                IsLoading = true;
                await webAction(CancellationToken.None);
            }
            catch (HttpServiceException httpServiceException) when (
                httpServiceException.HttpStatusCode == HttpStatusCode.Unauthorized)
            {
                await HandleErrorAsync(DebitsuccessConnectionErrorMessage);
            }
            catch (Exception)
            {
                await HandleErrorAsync(EditPaymentDetailsErrorMessage);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Reports the message as a crash, waits for the user to dismiss the alert, then pops the
        /// page, so each error path leaves this screen.
        /// </summary>
        private async Task HandleErrorAsync(string errorMessage)
        {
            _analyticsReporter.ReportCrash(errorMessage);
            await UserDialogs.Instance.AlertAsync(errorMessage);
            await _navigationService.PopAsync(CancellationToken.None);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
