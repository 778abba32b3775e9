// Stand-in for Android's Activity: a context with a window (decor, optional custom title, content), the intent
// it was started with, and the lifecycle the stand-in's ActivityStack drives (OnCreate, OnStart, OnResume,
// OnPause, OnStop, OnDestroy, OnNewIntent, saved state), back and key handling, and permission requests.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        internal enum LifeState
        {
            Initialized,
            Created,
            Started,
            Resumed,
            Paused,
            Stopped,
            Destroyed,
        }

        internal LifeState State;

        public Activity() : base(null)
        {
        }

        internal void AttachTo(Intent intent)
        {
            Attach(DeviceContext.Instance);
            Intent = intent;
            Window = new Window(this);
        }

        public Intent Intent { get; set; }

        public Window Window { get; private set; }

        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);

        public LayoutInflater LayoutInflater => (LayoutInflater)GetSystemService(LayoutInflaterService);

        public Application Application => Application.Current;

        /// <summary>
        /// Only stored here; on Android, setting the title also updates the window's title.
        /// </summary>
        public string Title { get; set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed => State == LifeState.Destroyed;

        /// <summary>True for the activity at the bottom of the task.</summary>
        public bool IsTaskRoot => ActivityStack.IsRoot(this);

        public override void StartActivity(Intent intent) => ActivityStack.Start(intent, this);

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }

            IsFinishing = true;
            ActivityStack.OnFinish(this);
        }

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

        public virtual void SetContentView(View view) => Window.SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => Window.SetContentView(view, @params);

        public View FindViewById(int id) => Window.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)Window.FindViewById(id);

        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);

        public void RunOnUiThread(Action action)
        {
            if (MainLoop.IsMainThread)
            {
                action();
            }
            else
            {
                MainLoop.Post(action);
            }
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        /// <summary>Asks the user (AndroidDevice.AnswerPermissionRequests answers); the result arrives on the main loop.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            MainLoop.Post(() => OnRequestPermissionsResult(requestCode, permissions, AndroidDevice.Answer(permissions)));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnStart()
        {
            Application.Dispatch(c => c.OnActivityStarted(this));
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
            Application.Dispatch(c => c.OnActivityResumed(this));
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
            Application.Dispatch(c => c.OnActivityPaused(this));
        }

        protected virtual void OnStop()
        {
            Application.Dispatch(c => c.OnActivityStopped(this));
        }

        protected virtual void OnDestroy()
        {
            Application.Dispatch(c => c.OnActivityDestroyed(this));
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// Android's default also saves the view hierarchy and fragment state; here it only
        /// notifies lifecycle callbacks, so the bundle stays empty unless an override fills it.
        /// </summary>
        protected virtual void OnSaveInstanceState(Bundle outState)
        {
            Application.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        /// <summary>By default back finishes the activity.</summary>
        public virtual void OnBackPressed() => Finish();

        /// <summary>Back starts tracking on key down and acts on key up, as on Android.</summary>
        public virtual bool OnKeyDown([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                e.StartTracking();
                return true;
            }

            return false;
        }

        public virtual bool OnKeyUp([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && e.IsTracking && !e.IsCanceled)
            {
                OnBackPressed();
                return true;
            }

            return false;
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            State = LifeState.Created;
            OnCreate(savedInstanceState);
            // Here OnRestoreInstanceState runs right after OnCreate, while Android calls it after
            // OnStart.
            if (savedInstanceState != null)
            {
                OnRestoreInstanceState(savedInstanceState);
            }
        }

        internal void PerformStart()
        {
            State = LifeState.Started;
            OnStart();
        }

        internal void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        internal void PerformResume()
        {
            State = LifeState.Resumed;
            OnResume();
            OnPostResume();
            Window.ScheduleTraversal();
        }

        internal void PerformPause()
        {
            State = LifeState.Paused;
            OnPause();
        }

        internal Bundle PerformSaveInstanceState()
        {
            var outState = new Bundle();
            OnSaveInstanceState(outState);
            return outState;
        }

        internal void PerformStop()
        {
            State = LifeState.Stopped;
            OnStop();
        }

        internal void PerformDestroy()
        {
            State = LifeState.Destroyed;
            OnDestroy();
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        public override string ToString() => GetType().Name + "@" + Handle.ToString("x");
    }
}
