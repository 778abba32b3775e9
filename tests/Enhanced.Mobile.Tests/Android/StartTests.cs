/*
 * Starts the app from a signed-out state and checks that the first page shown is the sign-in page.
 * That page must be bound to SignInViewModelV2 and hosted by the FormsTemplateModalView activity
 * on top of the activity stack.
 */
using Android.App;
using Enhanced.Mobile.Android.XamarinFormsIntegration;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xunit;

namespace Enhanced.Mobile.Tests.Android
{
    public class StartTests
    {
        [Fact]
        public void The_launcher_start_shows_the_sign_in_page_in_the_modal_view()
        {
            SignInTests.StartSignedOut();
            TestApp.Start();

            var page = TestApp.WaitFor(TestApp.Shown<SignInPage>, "sign-in page");
            Assert.IsType<SignInViewModelV2>(page.BindingContext);
            Assert.IsType<FormsTemplateModalView>(ActivityStack.Top);
        }
    }
}
