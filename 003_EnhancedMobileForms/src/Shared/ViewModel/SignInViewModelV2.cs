/*
 * Drives an embedded web sign-in page and what happens after it. The constructor clears cookies
 * and checks connectivity, and ReloadSignInPage or TryAuthenticateUser loads the sign-in address
 * from the authentication service. The web view's Navigating and Navigated events then steer the
 * flow: on the sign-in callback the authorisation code is exchanged through SignInAsync, and
 * UserHasSignedIn refreshes the user's services and both content-available services together
 * before opening the drawer view. IsLoading, HasError, ErrorMessage, ErrorImage and
 * FailedToGetServices are shared page state, set by SetError, ResetErrors and the sign-in path,
 * and each raises PropertyChanged only when its value changes. Initialise should run before
 * sign-in completes, or no default view or notification target is applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Exceptions;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Converters;
using Enhanced.Mobile.Forms.Shared.Parameters;
using IdentityModel.Client;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel
{
    /// <summary>
    /// Bound to a sign-in page whose web view feeds the two navigation commands; every state change
    /// reaches the page through PropertyChanged.
    /// </summary>
    public class SignInViewModelV2 : IViewModel<SignInViewModelParameters>, INotifyPropertyChanged
    {
        private readonly IMenuNavigationService _menuNavigationService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IEnrolContentAvailableService _enrolContentAvailableService;
        private readonly IObvitroContentAvailableService _obvitroContentAvailableService;
        private readonly IUserService _userService;
        private readonly ISavedCredentialService _savedCredentialService;
        private readonly IAccountStorageService _accountStorageService;
        private readonly IXamarinFormsDevice _device;
        private readonly IMvxMessagePublisher _mvxMessagePublisher;
        private readonly IExceptionService _exceptionService;
        private readonly IConfiguration _configuration;
        private readonly INavigationService _navigationService;
        private readonly IAnalyticsReporter _analyticsReporter;
        /// <summary>
        /// Set by Initialise and null until then, in which case UserHasSignedIn works as if there
        /// were no default view and no notification target.
        /// </summary>
        private SignInViewModelParameters _signInViewModelParameters;

        private string _signInUrl;
        private bool _isLoading;
        private bool _hasError;
        private string _errorMessage;
        private ImageSource _errorImage;
        /// <summary>
        /// Set only in UserHasSignedIn, when the services could not be fetched and no landing view
        /// applies; SetError and ResetErrors leave it unchanged.
        /// </summary>
        private bool _failedToGetServices;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Navigating is given CancellationToken.None, so the sign-in exchange and refreshes it
        /// starts can't be cancelled from the page.
        /// </summary>
        public ICommand NavigatingCommand => new Command<INavigatingEventArgs>(async args =>
        {
            await Navigating(args, CancellationToken.None);
        });

        /// <summary>
        /// Unpacks the event args so Navigated receives the success flag and URL directly.
        /// </summary>
        public ICommand NavigatedCommand => new Command<NavigatedEventArgs>(args =>
        {
            Navigated(args.Successful, args.Url, args);
        });

        /// <summary>
        /// Bound as the web view's address; the ordinal comparison means only an exact match skips
        /// the notification.
        /// </summary>
        public string SignInUrl
        {
            get => _signInUrl;
            private set
            {
                if (string.Equals(_signInUrl, value, StringComparison.Ordinal)) return;
                _signInUrl = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SignInUrl)));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        public bool HasError
        {
            get => _hasError;
            set
            {
                if (_hasError == value) return;
                _hasError = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasError)));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal)) return;
                _errorMessage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ErrorMessage)));
            }
        }

        /// <summary>
        /// The static Equals handles null on either side, so setting null over null raises nothing.
        /// </summary>
        public ImageSource ErrorImage
        {
            get => _errorImage;
            set
            {
                if (Equals(_errorImage, value)) return;
                _errorImage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ErrorImage)));
            }
        }

        public bool FailedToGetServices
        {
            get => _failedToGetServices;
            set
            {
                if (_failedToGetServices == value) return;
                _failedToGetServices = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FailedToGetServices)));
            }
        }

        /// <summary>
        /// cookiesService is used only in this constructor and not kept, so cookies are cleared
        /// once per view model, before any sign-in page loads.
        /// </summary>
        public SignInViewModelV2(IMenuNavigationService menuNavigationService,
            IAuthenticationService authenticationService,
            IEnrolContentAvailableService enrolContentAvailableService,
            IObvitroContentAvailableService obvitroContentAvailableService,
            IUserService userService,
            ISavedCredentialService savedCredentialService,
            IAccountStorageService accountStorageService,
            IXamarinFormsDevice device,
            IMvxMessagePublisher mvxMessagePublisher,
            ICookiesService cookiesService,
            IExceptionService exceptionService,
            IConfiguration configuration,
            IAnalyticsReporter analyticsReporter)
        {
            _menuNavigationService = menuNavigationService;
            _authenticationService = authenticationService;
            _enrolContentAvailableService = enrolContentAvailableService;
            _obvitroContentAvailableService = obvitroContentAvailableService;
            _userService = userService;
            _savedCredentialService = savedCredentialService;
            _accountStorageService = accountStorageService;
            _device = device;
            _mvxMessagePublisher = mvxMessagePublisher;
            _exceptionService = exceptionService;
            _configuration = configuration;
            _analyticsReporter = analyticsReporter;

            // The page starts in its loading state, and IsLoading stays true until Navigated or an
            // error path clears it.
            IsLoading = true;
            HasError = false;

            cookiesService.ClearCookies();

            // With no connection at construction, the no-internet error shows at once and loading
            // stops; ReloadSignInPage clears it again.
            if (!ClientHasInternet())
            {
                SetError(true);
            }
        }

        /// <summary>
        /// Only stores the parameters and starts no loading, so SignInUrl stays unset until
        /// ReloadSignInPage or TryAuthenticateUser supplies it.
        /// </summary>
        public void Initialise(SignInViewModelParameters parameters)
        {
            _signInViewModelParameters = parameters;
        }

        /// <summary>
        /// On success IsLoading stays true, so the spinner lasts until the web view reports
        /// Navigated.
        /// </summary>
        public async Task ReloadSignInPage()
        {
            IsLoading = true;
            ResetErrors();
            var url = await _authenticationService.GetSignInUrl();
            
            // A null Uri gives a null SignInUrl, which the check below handles like an empty one.
            SignInUrl = url?.AbsoluteUri;

            if (string.IsNullOrEmpty(SignInUrl))
            {
                // Connectivity is checked after the one-second pause, so a missing connection
                // shows the no-internet error and otherwise the generic one is shown.
                await Task.Delay(TimeSpan.FromSeconds(1));
                SetError(!ClientHasInternet());

                IsLoading = false;
            }
        }

        /// <summary>
        /// Clears only the error display; IsLoading and FailedToGetServices keep their values.
        /// </summary>
        private void ResetErrors()
        {
            HasError = false;
            ErrorImage = null;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Returns true when the authentication service signs the user in without the web page,
        /// even if UserHasSignedIn then shows an error, because that method reports its own
        /// failures; otherwise it prepares the web sign-in and returns false.
        /// </summary>
        public async Task<bool> TryAuthenticateUser()
        {
            if (await _authenticationService.TryAuthenticateUser())
            {
                await UserHasSignedIn(CancellationToken.None);
                return true;
            }

            // A null or blank address shows the generic error without a connectivity check, and
            // SignInUrl keeps its earlier value.
            var signInUrl = (await _authenticationService.GetSignInUrl())?.AbsoluteUri ?? string.Empty;
            if (string.IsNullOrWhiteSpace(signInUrl))
            {
                SetError(false);
            }
            else
            {
                SignInUrl = signInUrl;
            }

            return false;
        }

        /// <summary>
        /// Runs after each page load: it stops the spinner and shows a connectivity-based error for
        /// a failed load. A load of the error callback address is reported and then the error
        /// display is cleared, so the web view's own page stays visible.
        /// </summary>
        private async void Navigated(bool successful, string url, NavigatedEventArgs args)
        {
            IsLoading = false;
            if (!successful)
            {
                if (!ClientHasInternet())
                {
                    SetError(true);
                }
                else
                {
                    SetError(false);
                }
                return;
            }

            // Prefix match, ignoring case, so the error callback address followed by any query
            // string still counts.
            if (url.StartsWith(_authenticationService.ErrorCallbackUrl.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
            {
                await ProcessLoginErrorPage(url, CancellationToken.None);
            }

            ResetErrors();
        }

        /// <summary>
        /// Reports a SignInException with device details attached; nothing from this method is
        /// shown to the user.
        /// </summary>
        private async Task ProcessLoginErrorPage(string url, CancellationToken token)
        {
            var deviceIdentifier = await _device.GetDeviceIdentifier(token);
            var exception = new SignInException("Error logging in");
            var properties = new Dictionary<string, string>
            {
                { "DeviceIdentifier", deviceIdentifier.ToString() },
                { "Manufacturer", DeviceInfo.Manufacturer },
                { "Model", DeviceInfo.Model },
                { "VersionString", DeviceInfo.VersionString }
            };
            // The callback URL is parsed for its query; for example, a query of ?errorId=42 adds
            // ErrorId = 42 to the reported properties.
            var callbackUri = new Uri(url);
            var parsedQuery = HttpUtility.ParseQueryString(callbackUri.Query);
            if (parsedQuery.HasKeys())
            {
                // Only an errorId key, in any case, is copied; other query keys are ignored.
                if (parsedQuery.AllKeys.Any(k => string.Equals(k, "errorId", StringComparison.OrdinalIgnoreCase)))
                {
                    properties.Add("ErrorId", parsedQuery.Get("errorId"));
                }
            }
            _exceptionService.HandleException(exception, $"Device Identifier: {deviceIdentifier}", properties);
        }

        private bool ClientHasInternet()
        {
            return _device.HasInternetAccess;
        }

        /// <summary>
        /// Shows an error and stops the spinner: true picks the no-internet text and image, false
        /// the generic ones.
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
        /// Runs before each web view navigation. Listed external addresses are cancelled and opened
        /// in the system browser, addresses that don't match the sign-in callback load normally
        /// with the spinner on, and the callback ends the sign-in.
        /// </summary>
        private async Task Navigating(INavigatingEventArgs args, CancellationToken cancellationToken)
        {
            if (_configuration.ExternalBrowserUris.Contains(args.Url))
            {
                // Every listed external address is reported as this same event, whichever one was
                // tapped.
                _analyticsReporter.ReportEvent(AnalyticsEventNames.TermsAndConditionsTapped);
                args.Cancel();
#pragma warning disable 4014
                Browser.OpenAsync(args.Url, BrowserLaunchMode.SystemPreferred);
#pragma warning restore 4014
                return;
            }

            // Set before the callback check, so ordinary page loads also show the spinner until
            // Navigated clears it.
            IsLoading = true;

            //We decode the URL first.
            if (!WebUtility.UrlDecode(args.Url).StartsWith(_authenticationService.GetSignInCallbackUrl().AbsoluteUri))
            {
                return;
            }

            // AuthorizeResponse reads the code from the raw URL; the decoded form was used only
            // for the prefix check.
            var response = new AuthorizeResponse(args.Url);
            // A callback without a code is reported and shown as the generic error, and
            // SignInAsync is never called.
            if (string.IsNullOrWhiteSpace(response.Code))
            {
                await _exceptionService.HandleExceptionAsync(new Exception("No authorisation code provided for login"));
                SetError(false);
            }
            else
            {
                try
                {
                    var isLoggedIn = await _authenticationService.SignInAsync(response.Code, cancellationToken);
                    if (isLoggedIn)
                    {

                        // IsAuthenticated is nullable, and only an explicit true leads on to
                        // UserHasSignedIn. A null or false value after a successful SignInAsync
                        // shows no error.
                        if (_authenticationService.IsAuthenticated != null && _authenticationService.IsAuthenticated.Value)
                        {
                            try
                            {
                                await UserHasSignedIn(cancellationToken);
                            }
                            catch (Exception exception)
                            {
                                // UserHasSignedIn handles refresh failures itself, so this catches
                                // failures in navigation or publishing. The session is signed out
                                // and the error is reported and shown, as nothing above observes it.
                                await _authenticationService.SignOut(cancellationToken);
                                await _exceptionService.HandleExceptionAsync(exception);
                                SetError(false);
                            }
                        }
                    }
                    else
                    {
                        SetError(false);
                    }
                }
                finally
                {
                    // Clears the spinner on every path.
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Refreshes the user's data, chooses the landing view, navigates to it, and then forwards
        /// any notification target.
        /// </summary>
        private async Task UserHasSignedIn(CancellationToken cancellationToken)
        {
            // One delay task, started here, is shared by both content services, so its second runs
            // alongside the refreshes rather than after them.
            var delayTask = Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
            try
            {
                // The three refreshes run concurrently; if any one fails, the generic error is
                // shown and no navigation happens.
                await Task.WhenAll(
                    _userService.RefreshServices(cancellationToken),
                    _enrolContentAvailableService.RefreshAsync(delayTask, cancellationToken),
                    _obvitroContentAvailableService.RefreshAsync(delayTask, cancellationToken));
            }
            catch (Exception)
            {
                SetError(false);
                return;
            }

            var defaultViewModel = _signInViewModelParameters?.DefaultViewModel;
            // A notification target needs child ids plus a daily journal, observation or roll id;
            // casual booking fields alone don't count.
            var comeFromNotification = _signInViewModelParameters?.ChildIds != null &&
                                       (_signInViewModelParameters.DailyJournalId != null ||
                                        _signInViewModelParameters.ObservationId != null ||
                                        _signInViewModelParameters.RollId != null);

            if (comeFromNotification) defaultViewModel = null; //We're coming from notification so let this take precedent
            
            if (defaultViewModel == null)
            {
                // With LinkToCentres on, any family service gives Home, no services after a failed
                // fetch give null, and no services after a successful fetch give Welcome; with it
                // off the result is Home. For example, with the toggle on, zero services and
                // FailedToGetServices false, the result is Welcome.
                defaultViewModel = _configuration.FeatureToggles.LinkToCentres ? 
                    _userService.FamilyServices.Any() ? "Home" : 
                        _userService.FailedToGetServices ? null : 
                            "Welcome" :
                    "Home";

                // Null here means the services couldn't be fetched, so the services error is shown
                // and the user stays on the sign-in page.
                if (defaultViewModel == null)
                {
                    HasError = true;
                    FailedToGetServices = true;
                    IsLoading = false;
                    ErrorMessage = AppResources.GetServices_ErrorMessage;
                    ErrorImage = ImageSource.FromFile("mission_impossible_error");
                    return;
                }
            }
            
            // The notification message is sent only after the drawer navigation has been awaited,
            // and it is flagged as a background notification.
            await _menuNavigationService.NavigateToDrawerView(defaultViewModel);
            if (comeFromNotification)
            {
                _mvxMessagePublisher.PublishNotificationMessage(this,
                    childIds: _signInViewModelParameters.ChildIds,
                    dailyJournalId: _signInViewModelParameters.DailyJournalId,
                    observationId: _signInViewModelParameters.ObservationId,
                    rollId: _signInViewModelParameters.RollId,
                    casualBookingYear: _signInViewModelParameters.CasualBookingYear,
                    casualBookingMonth: _signInViewModelParameters.CasualBookingMonth,
                    casualBookingDay: _signInViewModelParameters.CasualBookingDay,
                    backgroundNotification: true);
            }
        }

        /// <summary>
        /// A stored account username wins and is returned with an empty password. Only when it is
        /// null or blank are both values loaded from the saved-credential service.
        /// </summary>
        public async Task<(string username, string password)> GetSavedCredentials()
        {
            var username = await _accountStorageService.GetUsername();
            if (!string.IsNullOrWhiteSpace(username))
            {
                return (username, string.Empty);
            }
            else
            {
                _savedCredentialService.Load(out username, out var password);
                return (username, password);
            }
        }

        /// <summary>
        /// Signs out by sending the drawer to its SignOut entry, not by calling the authentication
        /// service directly.
        /// </summary>
        public async Task SignOut()
        {
            await _menuNavigationService.NavigateToDrawerView("SignOut");
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
