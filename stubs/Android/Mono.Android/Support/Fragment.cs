// Stand-in for the support library's Fragment: a piece of an activity with its own lifecycle (OnAttach,
// OnCreate, OnCreateView, OnViewCreated, OnActivityCreated, OnStart, OnResume, OnPause, OnStop,
// OnDestroyView, OnDestroy, OnDetach) driven by its FragmentManager, a child manager, arguments and
// permission requests.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ActivityCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        internal int State = Initializing;
        internal bool Added;
        internal ViewGroup Container;
        private FragmentManager _childFragmentManager;

        public Fragment()
        {
        }

        /// <summary>The activity the fragment is attached to, or null.</summary>
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        /// <summary>As on Android, only while attached.</summary>
        public Resources Resources => (Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.")).Resources;

        public View View { get; internal set; }

        public Bundle Arguments { get; set; }

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager => _childFragmentManager ?? (_childFragmentManager = new FragmentManager(this));

        internal FragmentManager ExistingChildFragmentManager => _childFragmentManager;

        public Fragment ParentFragment => FragmentManager?.ParentFragment;

        /// <summary>The id of the container the fragment was added to (0 when none).</summary>
        public int Id { get; internal set; }

        public string Tag { get; internal set; }

        public bool IsAdded => Activity != null && Added;

        public bool IsDetached { get; internal set; }

        public bool IsHidden { get; internal set; }

        public bool IsRemoving { get; internal set; }

        public bool IsResumed => State == Resumed;

        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;

        public bool RetainInstance { get; set; }

        public virtual bool UserVisibleHint { get; set; } = true;

        public bool HasOptionsMenu { get; private set; }

        /// <summary>
        /// Only records the flag; Android also asks the host to rebuild its options menu when the
        /// fragment is added and not hidden.
        /// </summary>
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context."));

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent)
        {
            (Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to Activity")).StartActivity(intent);
        }

        public void StartActivity(Type type) => StartActivity(new Intent(Activity, type));

        /// <summary>The user's answers (AndroidDevice.AnswerPermissionRequests) reach OnRequestPermissionsResult on the main loop.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            if (Activity == null)
            {
                throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to Activity");
            }

            MainLoop.Post(() => OnRequestPermissionsResult(requestCode, permissions, Android.App.AndroidDevice.Answer(permissions)));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// This and the other lifecycle methods are empty here, so an override that skips the base
        /// call goes unnoticed, while Android throws SuperNotCalledException for it.
        /// </summary>
        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public override string ToString()
        {
            var text = GetType().Name + "{" + Handle.ToString("x");
            if (Id != 0)
            {
                text += " #" + (Android.Content.Res.ResourceStore.GetName("id", Id) ?? "0x" + Id.ToString("x"));
            }

            if (Tag != null)
            {
                text += " " + Tag;
            }

            return text + "}";
        }
    }
}
