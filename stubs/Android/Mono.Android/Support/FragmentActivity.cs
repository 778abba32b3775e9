// Stand-in for the support library's FragmentActivity and AppCompatActivity: an activity whose
// SupportFragmentManager follows its lifecycle (fragments get created, started, resumed, paused, stopped and
// destroyed with it), whose back key pops the fragment back stack first, and AppCompat's window features.
using System.Collections.Generic;
using Android.OS;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Android.App.Activity
    {
        private readonly FragmentManager _fragmentManager;
        private bool _activityCreatedDispatched;

        public FragmentActivity()
        {
            _fragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager => _fragmentManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _fragmentManager.DispatchCreate();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_activityCreatedDispatched)
            {
                _activityCreatedDispatched = true;
                _fragmentManager.DispatchActivityCreated();
            }

            _fragmentManager.DispatchStart();
        }

        /// <summary>Fragments resume after the activity's own OnResume, as on Android.</summary>
        protected override void OnPostResume()
        {
            base.OnPostResume();
            _fragmentManager.DispatchResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _fragmentManager.DispatchPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
            _fragmentManager.DispatchStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _fragmentManager.DispatchDestroy();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            _fragmentManager.DispatchSaveInstanceState(outState);
        }

        /// <summary>Pops the fragment back stack; only an empty stack finishes the activity.</summary>
        public override void OnBackPressed()
        {
            if (!_fragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
        private readonly HashSet<int> _supportFeatures = new HashSet<int>();

        /// <summary>AppCompat's own window features (NoTitle ...), kept apart from the window's.</summary>
        public bool SupportRequestWindowFeature(int featureId)
        {
            _supportFeatures.Add(featureId);
            return true;
        }

        public ICollection<int> SupportWindowFeatures => _supportFeatures;
    }
}
