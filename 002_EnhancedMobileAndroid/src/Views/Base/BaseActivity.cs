/*
 * Base for MvvmCross AppCompat activities: it inflates the subclass's layout when the activity is
 * created, and it applies the subclass's bindings once, on the first resume rather than on every
 * resume.
 */
using Android.Content.PM;
using Android.OS;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using Microsoft.AppCenter.Analytics;

namespace Enhanced.Mobile.Android.Views.Base
{
    public abstract class BaseActivity<T> : MvxAppCompatActivity<T> where T : BaseViewModel
    {
        private bool _bindingSet;

        protected abstract int LayoutId { get; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(LayoutId);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_bindingSet)
            {
                try
                {
                    ApplyBindingSet();
                }
                finally
                {
                    // Set in finally, so if ApplyBindingSet throws, it is still never retried on
                    // later resumes.
                    _bindingSet = true;
                }
            }
        }

        protected abstract void ApplyBindingSet();
    }
}
