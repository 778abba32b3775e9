// Stand-in for MvvmCross's current top activity (written from this app's calls): the activity the user sees,
// kept from the application's activity lifecycle callbacks: the last one created or resumed that has not
// been destroyed.
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        /// <summary>
        /// Null while no activity is alive.
        /// </summary>
        Activity Activity { get; }
    }

    public sealed class MvxAndroidCurrentTopActivity : Java.Lang.Object, IMvxAndroidCurrentTopActivity, Application.IActivityLifecycleCallbacks
    {
        public static readonly MvxAndroidCurrentTopActivity Instance = new MvxAndroidCurrentTopActivity();

        private readonly List<Activity> _alive = new List<Activity>();
        private Application _application;

        private MvxAndroidCurrentTopActivity()
        {
        }

        public Activity Activity
        {
            get
            {
                lock (_alive)
                {
                    return _alive.Count == 0 ? null : _alive[_alive.Count - 1];
                }
            }
        }

        /// <summary>
        /// The activities alive, the top one last.
        /// </summary>
        public IReadOnlyList<Activity> Alive
        {
            get
            {
                lock (_alive)
                {
                    return _alive.ToArray();
                }
            }
        }

        /// <summary>
        /// Starts following the activities of <paramref name="application"/> (once).
        /// </summary>
        internal void Monitor(Application application)
        {
            if (application == null || ReferenceEquals(_application, application))
            {
                return;
            }

            _application?.UnregisterActivityLifecycleCallbacks(this);
            _application = application;
            application.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            MoveToTop(activity);
        }

        public void OnActivityResumed(Activity activity)
        {
            MoveToTop(activity);
        }

        public void OnActivityDestroyed(Activity activity)
        {
            lock (_alive)
            {
                _alive.Remove(activity);
            }
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        private void MoveToTop(Activity activity)
        {
            lock (_alive)
            {
                _alive.Remove(activity);
                _alive.Add(activity);
            }
        }
    }
}
