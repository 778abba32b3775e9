using System.Linq;
using Android.App;
using Android.OS;
using Enhanced.Mobile.Android;
using Enhanced.Mobile.Android.XamarinFormsIntegration;
using Enhanced.Mobile.Forms.Shared.Pages;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Xunit;

namespace Enhanced.Mobile.Tests.Android
{
    public class StartTests
    {
        [Fact]
        public void The_launcher_start_shows_the_sign_in_page_in_the_modal_view()
        {
            TestApp.Start();

            var page = TestApp.WaitFor(TestApp.Shown<SignInPage>, "sign-in page");
            Assert.IsType<SignInViewModelV2>(page.BindingContext);
            Assert.IsType<FormsTemplateModalView>(ActivityStack.Top);
        }

        [Fact]
        public void A_notification_or_shortcut_start_hands_its_content_to_sign_in()
        {
            var extras = new Bundle();
            extras.PutString("childIds", "4,7");
            extras.PutString("observationId", "12");
            var shortcut = new PersistableBundle();
            shortcut.PutString("type", "Observations");
            var intent = new global::Android.Content.Intent(SplashScreenActivity.EnhancedClickAction);
            intent.PutExtra("remoteNotificationExtras", extras);
            intent.PutExtra("shortcut", shortcut);

            SignInTests.StartSignedOut();
            TestApp.Start(intent);

            var page = TestApp.WaitFor(TestApp.Shown<SignInPage>, "sign-in page");
            var parameters = (SignInViewModelParameters)typeof(SignInViewModelV2)
                .GetField("_signInViewModelParameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(page.BindingContext);
            Assert.Equal(new[] { 4, 7 }, parameters.ChildIds.ToArray());
            Assert.Equal(12, parameters.ObservationId);
            Assert.Equal("Observations", parameters.DefaultViewModel);
        }
    }
}
