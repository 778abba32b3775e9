// Stand-in for Xamarin.Essentials' Android Platform.Init: keeps the activity that started the app as the
// current activity (the stand-in Android device of Mono.Android).
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }
    }
}
