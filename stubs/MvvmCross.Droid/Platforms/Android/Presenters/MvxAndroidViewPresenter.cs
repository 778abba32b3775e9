// Stand-in for MvvmCross's Android view presenter (written from this app's calls): shows the view of a view
// model request. The view is the activity or fragment of the view assemblies that declares that view model
// type (MvxAppCompatActivity<T>, MvxFragment<T>), else the one named after it ("XViewModel" -> "XView"). An
// activity is started from the top activity with the request in its intent, so that it shows the request's
// view model instance; a fragment gets the view model and replaces what the top activity's container holds
// (added to the back stack when the request's presentation values say "AddToBackStack" = "True"). Close
// finishes the activity, or removes the fragment, that shows the view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Fragment = Android.Support.V4.App.Fragment;

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : MvxViewPresenter, IMvxAndroidViewPresenter
    {
        public const string AddToBackStackKey = "AddToBackStack";

        private readonly Lazy<Dictionary<Type, Type>> _viewTypes;

        /// <summary>
        /// With no assemblies given, those the running Android setup names (its Setup's own).
        /// </summary>
        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies = null)
        {
            AndroidViewAssemblies = (androidViewAssemblies ?? MvxAndroidSetupSingleton.Current?.Setup.GetViewAssemblies() ?? Enumerable.Empty<Assembly>()).ToList();
            _viewTypes = new Lazy<Dictionary<Type, Type>>(FindViewTypes);
        }

        protected IReadOnlyList<Assembly> AndroidViewAssemblies { get; }

        /// <summary>
        /// The activity on top, or null.
        /// </summary>
        protected virtual Activity CurrentActivity => MvxAndroidCurrentTopActivity.Instance.Activity;

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            var viewType = GetViewType(request.ViewModelType)
                           ?? throw new KeyNotFoundException($"No activity or fragment shows {request.ViewModelType.FullName}.");
            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                return ShowActivity(viewType, request);
            }

            return ShowFragment(viewType, request);
        }

        /// <summary>
        /// The activity or fragment type that shows <paramref name="viewModelType"/>, or null.
        /// </summary>
        public virtual Type GetViewType(Type viewModelType)
        {
            return _viewTypes.Value.TryGetValue(viewModelType, out var viewType) ? viewType : null;
        }

        protected virtual Task<bool> ShowActivity(Type activityType, MvxViewModelRequest request)
        {
            var context = (Context)CurrentActivity ?? global::Android.App.Application.Context;
            var intent = new Intent(context, activityType);
            if (!(context is Activity))
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }

            intent.PutExtra(MvxViewModelRequests.ExtraKey, MvxViewModelRequests.Keep(request));
            context.StartActivity(intent);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowFragment(Type fragmentType, MvxViewModelRequest request)
        {
            var host = CurrentActivity as FragmentActivity
                       ?? throw new InvalidOperationException($"{fragmentType.Name} needs a fragment activity on top to show in, not {CurrentActivity?.GetType().Name ?? "none"}.");
            var fragment = (Fragment)Activator.CreateInstance(fragmentType);
            ((IMvxAndroidView)fragment).ViewModel = MvxViewModelRequests.Load(request);

            var tag = fragmentType.Name;
            var transaction = host.SupportFragmentManager.BeginTransaction()
                                  .Replace(GetFragmentContainerId(host, fragmentType, request), fragment, tag);
            if (request.PresentationValues.TryGetValue(AddToBackStackKey, out var addToBackStack)
                && bool.TryParse(addToBackStack, out var add) && add)
            {
                transaction.AddToBackStack(tag);
            }

            transaction.Commit();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Where a fragment goes in its host: the activity's content.
        /// </summary>
        protected virtual int GetFragmentContainerId(FragmentActivity host, Type fragmentType, MvxViewModelRequest request)
        {
            return global::Android.Resource.Id.Content;
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            foreach (var activity in MvxAndroidCurrentTopActivity.Instance.Alive.Reverse())
            {
                if (activity is IMvxAndroidView view && ReferenceEquals(view.ViewModel, viewModel))
                {
                    activity.Finish();
                    return Task.FromResult(true);
                }

                if (activity is FragmentActivity fragmentActivity && CloseFragment(fragmentActivity.SupportFragmentManager, viewModel))
                {
                    return Task.FromResult(true);
                }
            }

            return Task.FromResult(false);
        }

        private static bool CloseFragment(FragmentManager fragmentManager, IMvxViewModel viewModel)
        {
            foreach (var fragment in fragmentManager.Fragments.Reverse())
            {
                if (fragment is IMvxAndroidView view && ReferenceEquals(view.ViewModel, viewModel))
                {
                    var top = fragmentManager.BackStackEntryCount > 0
                              && fragmentManager.GetBackStackEntryAt(fragmentManager.BackStackEntryCount - 1).Name == fragment.Tag;
                    if (top)
                    {
                        fragmentManager.PopBackStack();
                    }
                    else
                    {
                        fragmentManager.BeginTransaction().Remove(fragment).Commit();
                    }

                    return true;
                }

                if (CloseFragment(fragment.ChildFragmentManager, viewModel))
                {
                    return true;
                }
            }

            return false;
        }

        private Dictionary<Type, Type> FindViewTypes()
        {
            var views = AndroidViewAssemblies
                .SelectMany(SafeTypes)
                .Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(IMvxAndroidView).IsAssignableFrom(t)
                            && (typeof(Activity).IsAssignableFrom(t) || typeof(Fragment).IsAssignableFrom(t)))
                .ToList();

            var byViewModel = new Dictionary<Type, Type>();
            foreach (var group in views.GroupBy(MvxViewModelRequests.ViewModelTypeOf).Where(g => g.Key != null))
            {
                var name = ViewNameOf(group.Key);
                byViewModel[group.Key] = group.FirstOrDefault(t => t.Name == name) ?? group.First();
            }

            // A view that declares no view model type shows the view model named after it.
            var undeclared = views.Where(t => MvxViewModelRequests.ViewModelTypeOf(t) == null).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            if (undeclared.Count > 0)
            {
                foreach (var viewModelType in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes)
                             .Where(t => !t.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(t)))
                {
                    if (!byViewModel.ContainsKey(viewModelType) && undeclared.TryGetValue(ViewNameOf(viewModelType), out var view))
                    {
                        byViewModel[viewModelType] = view;
                    }
                }
            }

            return byViewModel;
        }

        private static string ViewNameOf(Type viewModelType)
        {
            var name = viewModelType.Name;
            return name.EndsWith("ViewModel", StringComparison.Ordinal) ? name.Substring(0, name.Length - "Model".Length) : name;
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
