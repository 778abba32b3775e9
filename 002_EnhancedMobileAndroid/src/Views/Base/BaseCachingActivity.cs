using System;
using System.Collections.Generic;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Enhanced.Mobile.Android.Views.Base
{
    /// <summary>
    /// An activity that hosts the app's screen fragments. It keeps which fragment type, under which
    /// tag, shows each view model type (registered before it is created), so that the presenter can
    /// put a view model's screen into it; and it closes the screen on top.
    /// </summary>
    public abstract class BaseCachingActivity<T> : MvxAppCompatActivity<T>
        where T : BaseViewModel
    {
        private readonly Dictionary<Type, (Type FragmentType, string Tag)> _fragments = new Dictionary<Type, (Type FragmentType, string Tag)>();

        /// <summary>
        /// A later registration for the same view model type replaces the earlier one.
        /// </summary>
        protected void RegisterFragment(Type fragmentType, Type viewModelType, string tag)
        {
            _fragments[viewModelType] = (fragmentType, tag);
        }

        internal bool TryGetRegisteredFragment(Type viewModelType, out Type fragmentType, out string tag)
        {
            var found = _fragments.TryGetValue(viewModelType, out var fragment);
            fragmentType = fragment.FragmentType;
            tag = fragment.Tag;
            return found;
        }

        /// <summary>
        /// Goes back to the screen before: pops the back stack, or, with nothing on it, removes the
        /// fragment the container shows.
        /// </summary>
        protected void CloseCurrentFragment(int containerId)
        {
            if (SupportFragmentManager.PopBackStackImmediate())
            {
                return;
            }

            var fragment = SupportFragmentManager.FindFragmentById(containerId);
            if (fragment != null)
            {
                SupportFragmentManager.BeginTransaction().Remove(fragment).Commit();
            }
        }

        /// <summary>
        /// Closes the screen on top: the last one pushed, or, when none was pushed, this activity.
        /// </summary>
        protected void Close()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                Finish();
            }
        }
    }
}
