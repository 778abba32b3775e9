/*
 * Launch activity that starts MvvmCross setup, shows the splash layout and hands control to the
 * app start once setup reports back. OnCreate initializes App Center, setup, Xamarin.Essentials,
 * Xamarin.Forms and dialogs. It finishes early when launched again on top of an existing task, and
 * it publishes a message when the intent carries notification extras. The activity is the setup
 * monitor only while resumed, so InitializationComplete starts the app only in the foreground.
 * RunAppStart turns notification extras and shortcut data into sign-in parameters.
 */
using Android.App;
using Android.OS;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Views;
using Android.Content;
using Enhanced.Mobile.Android.Infrastructure;
using System.Threading.Tasks;
using Xamarin.Forms;
using MvvmCross.ViewModels;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Enhanced.Mobile.Forms.DependencyInjection;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Messages;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android;
using Xamarin.Essentials;
using Application = Android.App.Application;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using Android.Support.V4.App;
using System;

// ReSharper disable once CheckNamespace
namespace Enhanced.Mobile.Android
{
	[Activity(NoHistory = true, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, Label = "My Family Lounge"
        , MainLauncher = true, Icon="@drawable/Icon", Theme = "@style/Enhanced.Theme.Splash"
        , Name = "au.com.alrilia.myfamilylounge.SplashScreenActivity", Exported = true)]
	[IntentFilter(new[] { SplashScreenActivity.EnhancedClickAction }, Categories = new[] { Intent.CategoryDefault })]
	[MetaData("android.app.shortcuts", Resource = "@xml/shortcuts")]
	public class SplashScreenActivity : MvxAppCompatActivity<MvxNullViewModel>
		, IMvxSetupMonitor
	{
		// Custom action accepted by the intent filter above; OnCreate treats it like a launcher
		// start when deciding whether to finish early.
		public const string EnhancedClickAction = "ENHANCED_CLICK_ACTION";
		// Zero means no layout: the protected constructor defaults to it, and OnCreate then sets
		// no content view.
		private const int NoContent = 0;
		private readonly int _resourceId;

		// Passes the splash layout, so the launched activity shows content; subclasses can use the
		// protected constructor to leave it out.
		public SplashScreenActivity() : this(Resource.Layout.SplashScreen)
		{
			AdbLog.Info("{0} public constructor", nameof(SplashScreenActivity));
		}

		static SplashScreenActivity()
		{
			AdbLog.Info("{0} static constructor", nameof(SplashScreenActivity));
		}

		protected SplashScreenActivity(int resourceId = NoContent)
		{
			AdbLog.Info("{0} protected constructor", nameof(SplashScreenActivity));
            _resourceId = resourceId;
			// Registering in the constructor makes the Setup type known before OnCreate asks the
			// setup singleton to initialize.
			this.RegisterSetup();
		}

		protected virtual void RequestWindowFeatures()
		{
			this.SupportRequestWindowFeature((int)WindowFeatures.NoTitle);
		}

		protected void RegisterSetup()
		{
			this.RegisterSetupType<Setup>();
		}

		bool _isResumed;

		protected override void OnCreate(Bundle bundle)
		{
            // See https://stackoverflow.com/questions/56060401/app-center-analytics-not-showing-on-portal
            // ReSharper disable once RedundantArgumentDefaultValue
            AppCenter.Start("YOUR_APP_CENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            AdbLog.Info("{0}.{1}", nameof(SplashScreenActivity), nameof(OnCreate));

			// Window features must be requested before content is added, which is why this comes
			// before base.OnCreate and SetContentView.
			this.RequestWindowFeatures();
			// Passing this activity as the monitor makes the setup singleton call
			// InitializationComplete when setup finishes.
			MvxAndroidSetupSingleton.EnsureSingletonAvailable(this.ApplicationContext)
                .InitializeAndMonitor(this);

			base.OnCreate(bundle);

			Xamarin.Essentials.Platform.Init(this, bundle); // add this line to your code, it may also be called: bundle
            Xamarin.Forms.Forms.Init(this, bundle);
            // The Forms pages are embedded, so the app's resources (App.xaml) come from an App made here.
            Xamarin.Forms.Application.Current = new Enhanced.Mobile.Forms.App();
            ContainerSetup.Configure();

            UserDialogs.Init(this);

            // A launcher start is an ACTION_MAIN intent with the launcher category.
            var startedFromLauncher = this.Intent.HasCategory(Intent.CategoryLauncher)
                                      && this.Intent.Action == Intent.ActionMain;
            // When this is not the task root, the app is already running beneath it, so a launcher
            // or custom-action launch just closes the splash. Execution continues after Finish, so
            // the notification handling below still runs.
            if (!this.IsTaskRoot && (startedFromLauncher || this.Intent.Action == EnhancedClickAction))
            {
                AdbLog.Info("Finishing {0}.{1} early", nameof(SplashScreenActivity), nameof(OnCreate));

                Finish();
            }
            else
            {
                if (this._resourceId != NoContent)
                {
                    AdbLog.Info("Setting content view for {0}.{1}", nameof(SplashScreenActivity), nameof(OnCreate));
                    // Create your application here
                    var view = LayoutInflater.Inflate(_resourceId, null);
                    SetContentView(view);
                }
            }

            try
            {
                // Resolved only for logging; a failure is reported to App Center instead of
                // stopping startup.
                var currentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                AdbLog.Info("{0} is {1}", nameof(currentTopActivity), currentTopActivity);
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }

            // https://stackoverflow.com/questions/57062897/handling-firebase-notifications-when-activity-is-killed
            try
            {
                // Extras come from a nested remoteNotificationExtras bundle when present,
                // otherwise from the intent's own extras. Nothing is published when parsing fails
                // or when none of the observation, daily journal or roll ids is set. For example,
                // a casual booking date alone publishes nothing here.
                if (!HelperMethods.ParseRemoteNotificationExtras(
                    this.Intent.GetBundleExtra("remoteNotificationExtras") ?? this.Intent.Extras,
                    out var childIds
                    , out var observationId
                    , out var dailyJournalId
                    , out var rollId
                    , out var casualBookingYear
                    , out var casualBookingMonth
                    , out var casualBookingDay)
                    || !(observationId.HasValue || dailyJournalId.HasValue || rollId.HasValue))
                {
                    return;
                }

                var message = new HandleNotificationMessage(
                    this,
                    childIds,
                    dailyJournalId,
                    observationId,
                    rollId,
                    casualBookingYear,
                    casualBookingMonth,
                    casualBookingDay,
                    true);

                Mvx.IoCProvider.Resolve<IMvxMessenger>()
                    .Publish(message);
            }
            catch(Exception exc)
            {
                // Any exception from parsing, building or publishing is reported, and OnCreate
                // still completes.
                Crashes.TrackError(exc);
            }
		}

        protected override void OnResume()
		{
            AdbLog.Info("{0}.{1}", nameof(SplashScreenActivity), nameof(OnResume));
            base.OnResume();

			// Set before monitoring again, so an InitializationComplete call made during
			// InitializeAndMonitor already sees the activity as resumed.
			_isResumed = true;
			MvxAndroidSetupSingleton.EnsureSingletonAvailable(this.ApplicationContext)
				.InitializeAndMonitor(this);
		}

		protected override void OnPause()
		{
            AdbLog.Info("{0}.{1}", nameof(SplashScreenActivity), nameof(OnPause));
            _isResumed = false;
			// Cancelling stops InitializationComplete from reaching a paused activity; OnResume
			// registers the monitor again.
			MvxAndroidSetupSingleton.EnsureSingletonAvailable(this.ApplicationContext)
				.CancelMonitor(this);
			base.OnPause();
		}

		public virtual Task InitializationComplete()
		{
            AdbLog.Info("{0}.{1}", nameof(SplashScreenActivity), nameof(InitializationComplete));

			// If setup finishes while the activity is paused, this returns without starting the
			// app.
			if (!_isResumed)
			{
				return Task.CompletedTask;
			}

			RunAppStart();
			return Task.CompletedTask;
		}

		protected virtual void RunAppStart()
		{
            AdbLog.Info("{0}.{1}", nameof(SplashScreenActivity), nameof(RunAppStart));
            var parameters = new SignInViewModelParameters();
            try
            {
                // Unlike OnCreate, any successful parse is copied, including one that carries only
                // casual booking date parts.
                if (HelperMethods.ParseRemoteNotificationExtras(
                    this.Intent.GetBundleExtra("remoteNotificationExtras") ?? this.Intent.Extras,
                    out var childIds
                    , out var observationId
                    , out var dailyJournalId
                    , out var rollId
                    , out var casualBookingYear
                    , out var casualBookingMonth
                    , out var casualBookingDay))
                {
                    parameters.ChildIds = childIds;
                    parameters.ObservationId = observationId;
                    parameters.DailyJournalId = dailyJournalId;
                    parameters.RollId = rollId;
                    parameters.CasualBookingYear = casualBookingYear;
                    parameters.CasualBookingMonth = casualBookingMonth;
                    parameters.CasualBookingDay = casualBookingDay;
                }

                // Launcher shortcuts put a PersistableBundle under shortcut, and its type string
                // becomes DefaultViewModel. When the key is missing or holds no bundle,
                // DefaultViewModel stays unset.
                if ((Intent?.Extras?.Get("shortcut") as PersistableBundle) is PersistableBundle shortcutBundle)
                {
                    var name = (string)shortcutBundle.Get("type");
                    parameters.DefaultViewModel = name;
                }
            }
            catch (Exception exception)
            {
                // The exception service call is not awaited, and app start proceeds with whatever
                // parameters were filled before the failure.
                Mvx.IoCProvider.Resolve<IExceptionService>()
                    .HandleExceptionAsync(exception);
            }
            var appStart = Mvx.IoCProvider.Resolve<IMvxAppStart>();
			appStart.Start(parameters);
		}

        // Only logs and calls base. Because Intent is not replaced here, RunAppStart keeps reading
        // the intent that created the activity.
        protected override void OnNewIntent(Intent intent)
        {
            // Fires, eg when a second instance of the notification appears while the app is running (added to the
            // task stack but isn't focus) and the user clicks the notification
            AdbLog.Info("{0}.{1}(intent: {2})", nameof(SplashScreenActivity), nameof(OnNewIntent), intent);
            base.OnNewIntent(intent);
        }
    }
}
