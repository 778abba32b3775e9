// Android's part, and no more: starts the app's SplashScreenActivity as the launcher would, runs the
// main loop, and prints each activity, fragment and Forms page that comes up with its view model.
// Everything else is the app's own code, running on the Android stand-in (stubs/Android).
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Enhanced.Mobile.Android;
using MvvmCross.Platforms.Android.Views;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;
using Fragment = Android.Support.V4.App.Fragment;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            ((Application)Application.Context).RegisterActivityLifecycleCallbacks(new Printer());

            // The intent carries MAIN and LAUNCHER as a launcher's would, and its class is set
            // explicitly, so no intent filter has to resolve it.
            var launch = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
            ActivityStack.Launch(launch.SetClass(Application.Context, typeof(SplashScreenActivity)));

            using var stop = new CancellationTokenSource();
            // Setting e.Cancel keeps the process alive, so the loop ends through the token and the
            // using statement still disposes the source.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Cancel(); };
            Console.WriteLine("Running; Ctrl+C stops.");
            // Blocks this thread until stop is cancelled.
            MainLoop.Run(stop.Token);
        }

        /// <summary>
        /// Gives an empty string for views that are not MvvmCross views or whose view model is not
        /// set yet, so the printed line ends after the type name.
        /// </summary>
        private static string ViewModelOf(object view) =>
            view is IMvxAndroidView mvxView && mvxView.ViewModel != null ? $" with {mvxView.ViewModel.GetType().Name}" : string.Empty;

        private sealed class Printer : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            /// <summary>
            /// Fragment callbacks are registered per activity, as each one is created, and only a
            /// FragmentActivity has a support fragment manager; passing true also reports fragments
            /// nested inside other fragments.
            /// </summary>
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
            {
                if (activity is FragmentActivity fragmentActivity)
                {
                    fragmentActivity.SupportFragmentManager.RegisterFragmentLifecycleCallbacks(new FragmentPrinter(), true);
                }
            }

            /// <summary>
            /// Printing on resume rather than create means the view model is normally bound by
            /// then, and an activity that comes back to the front is printed again.
            /// </summary>
            public void OnActivityResumed(Activity activity) => Console.WriteLine($"activity {activity.GetType().Name}{ViewModelOf(activity)}");

            public void OnActivityStarted(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
            public void OnActivityDestroyed(Activity activity) { }
        }

        private sealed class FragmentPrinter : FragmentManager.FragmentLifecycleCallbacks
        {
            /// <summary>
            /// A FormsPageFragment is printed as its Forms page and that page's binding context
            /// instead of the fragment type; a null BindingContext leaves the name after "bound to"
            /// empty.
            /// </summary>
            public override void OnFragmentResumed(FragmentManager fm, Fragment f) =>
                Console.WriteLine(f is FormsPageFragment forms
                    ? $"  page {forms.Page.GetType().Name} bound to {forms.Page.BindingContext?.GetType().Name}"
                    : $"  fragment {f.GetType().Name}{ViewModelOf(f)}");
        }
    }
}
