using System.Linq;
using Android.App;
using Android.OS;
using Enhanced.Mobile.Android.Views;
using Enhanced.Mobile.Forms.Contracts;
using MvvmCross;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xunit;

namespace Enhanced.Mobile.Tests.Android
{
    public class SignInTests
    {
        public const string Parent = "amelia.citizen@example.com";
        public const string Password = "Acorns#2024";

        /// <summary>
        /// Starts the app and signs the parent in through the gateway's form, unless the app signs
        /// that parent in by itself; another parent is signed out first.
        /// </summary>
        public static HomePage SignInToHome(string userName = Parent, string password = Password)
        {
            TestApp.Start();
            var shown = TestApp.WaitFor(FirstPage, "first page");
            if (shown is HomePage home
                && string.Equals(TestApp.Await(Mvx.IoCProvider.Resolve<IAccountStorageService>().GetUsername()), userName, System.StringComparison.OrdinalIgnoreCase))
            {
                return home;
            }

            Assert.Null(TestApp.SignIn(SignOutFrom(shown), userName, password));
            return TestApp.WaitFor(TestApp.Shown<HomePage>, "home page");
        }

        [Fact]
        public void A_parent_signs_in_to_the_home_tiles_and_a_second_start_needs_no_form()
        {
            var home = SignInToHome();

            Assert.IsType<DrawerView>(ActivityStack.Top);
            var tiles = ((HomeViewModel)home.BindingContext).MenuItems.Select(item => item.MenuTitle);
            Assert.Equal(new[] { "Bookings", "Daily Journals", "Observations", "Images", "Centres", "Contacts" }, tiles);

            TestApp.Start();
            TestApp.WaitFor(TestApp.Shown<HomePage>, "home page without the form");
        }

        /// <summary>Starts the app and, when it signs in by itself, signs out from the home page.</summary>
        public static SignInPage StartSignedOut()
        {
            TestApp.Start();
            return SignOutFrom(TestApp.WaitFor(FirstPage, "first page"));
        }

        private static Xamarin.Forms.Page FirstPage() =>
            (Xamarin.Forms.Page)TestApp.Shown<HomePage>() ?? (Xamarin.Forms.Page)TestApp.Shown<WelcomePage>() ?? SignInForm();

        /// <summary>Signs out from the home or welcome page shown, and gives the sign-in form.</summary>
        private static SignInPage SignOutFrom(Xamarin.Forms.Page shown)
        {
            switch (shown)
            {
                case HomePage home:
                    ((HomeViewModel)home.BindingContext).SignOutCommand.Execute(null);
                    break;
                case WelcomePage welcome:
                    _ = ((WelcomeViewModel)welcome.BindingContext).SignOut();
                    break;
            }

            return SignedOutForm();
        }

        /// <summary>
        /// Waits for the sign-in form, then lets the reads that the closed session still had in
        /// flight end, as they do while a parent types: a sign-in within milliseconds would share
        /// their OData metadata read, which fails without a token, and show the error panel.
        /// </summary>
        private static SignInPage SignedOutForm()
        {
            var form = TestApp.WaitFor(SignInForm, "sign-in form");
            MainLoop.RunFor(System.TimeSpan.FromSeconds(1));
            return form;
        }

        internal static SignInPage SignInForm() =>
            TestApp.Shown<SignInPage>() is SignInPage page && ((SignInViewModelV2)page.BindingContext).SignInUrl != null ? page : null;

        [Fact]
        public void A_wrong_password_keeps_the_sign_in_page_with_the_gateways_error()
        {
            var signIn = StartSignedOut();

            var answer = TestApp.SignIn(signIn, "linh.nguyen@example.com", "wrong");

            Assert.Contains("incorrect", answer);
            Assert.Same(signIn, TestApp.Shown<SignInPage>());
        }
    }
}
