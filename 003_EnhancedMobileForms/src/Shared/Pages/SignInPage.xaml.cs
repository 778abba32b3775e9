/*
 * Hosts a sign-in web view and fills its login form with credentials saved by the view model.
 * After each navigation, Browser_Navigated uses IsSignInOrigin to check that the page belongs to
 * the sign-in site. It then fetches the saved credentials and runs a fill-in script through
 * RunScript, which chooses a script call per platform. Appearing and the button both call
 * TryAuthenticateUser, and the button reloads the sign-in page when that fails. The handlers read
 * _viewModel, which is filled only by the ViewModel setter.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Web;

namespace Enhanced.Mobile.Forms.Shared.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : IViewModelPage<SignInViewModelV2>
    {
        private SignInViewModelV2 _viewModel;

        public SignInPage()
        {
            InitializeComponent();
        }

        private async void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Credentials are injected only into pages on the sign-in site, never into other pages
            // the browser reaches.
            if (!IsSignInOrigin(e.Url))
            {
                return;
            }

            var (username, password) = await _viewModel.GetSavedCredentials();

            // Without a saved username there is nothing to fill, and the password is not checked
            // on its own.
            if (string.IsNullOrWhiteSpace(username))
            {
                return;
            }

            // The script makes up to four attempts at 100 ms intervals, about 300 ms in all, and
            // fills only an empty login field so it does not overwrite user input. The values are
            // JavaScript-encoded so quotes in them cannot end the string literals.
            var body = $@"
                function trySetCredentials(numTriesLeft) {{
                    var loginField = document.getElementById('logonIdentifier');
                    if (loginField && !loginField.value) {{
                        loginField.value = '{HttpUtility.JavaScriptStringEncode(username)}';

                        // Only set password field if username field is found
                        var passwordField = document.getElementById('password');
                        if (passwordField && passwordField.type === 'password') {{
                            passwordField.value = '{HttpUtility.JavaScriptStringEncode(password)}';
                        }}
                        return;
                    }}

                    if (numTriesLeft > 0) {{
                        setTimeout(function() {{
                            trySetCredentials(numTriesLeft - 1);
                        }}, 100);
                    }}

                    return false;
                }}

                trySetCredentials(3);
                ";

            await RunScript(body);
        }

        private bool IsSignInOrigin(string url)
        {
            // Only scheme, host and port are compared, ignoring case, so any path or query
            // matches. A null view model or an unparsable URL yields false.
            return Uri.TryCreate(_viewModel?.SignInUrl, UriKind.Absolute, out var signInUri)
                   && Uri.TryCreate(url, UriKind.Absolute, out var pageUri)
                   && Uri.Compare(signInUri, pageUri, UriComponents.SchemeAndServer, UriFormat.Unescaped,
                       StringComparison.OrdinalIgnoreCase) == 0;
        }

        private async System.Threading.Tasks.Task RunScript(string script)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                await Browser.EvaluateJavaScriptAsync(script);
            }
            else
            {
                // This is what seems to work for iOS, EvaluateJavaScriptAsync calls the event handler recursively
                Browser.Eval(script);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await ViewModel.TryAuthenticateUser();
        }

        public SignInViewModelV2 ViewModel
        {
            get => (SignInViewModelV2) BindingContext;
            set
            {
                // Skipping an equal value avoids rebinding and a redundant change notification.
                if (Equals(_viewModel, value)) return;
                BindingContext = _viewModel = value;
                OnPropertyChanged();
            }
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            if (await ViewModel.TryAuthenticateUser())
            {
                return;
            }

            // Login didn't work. Reload the sign in page
            await _viewModel.ReloadSignInPage();

            // The source is replaced only when a URL is known, but the reload runs either way.
            if (!string.IsNullOrEmpty(_viewModel.SignInUrl))
            {
                Browser.Source = _viewModel.SignInUrl;
            }
            
            Browser.Reload();
        }

        private async void Button_SignOut(object sender, EventArgs e)
        {
            _viewModel.SignOut();
        }
    }
}
