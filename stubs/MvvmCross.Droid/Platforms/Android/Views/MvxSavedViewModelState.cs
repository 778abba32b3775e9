// Stand-in for MvvmCross's saving of view model state with a view's instance state (written from this app's
// calls): what the view model writes in SaveStateToBundle is kept in the Android bundle, and given back to
// ReloadFromBundle when the view is created again from that bundle.
using System.Linq;
using Android.OS;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    internal static class MvxSavedViewModelState
    {
        private const string Key = "MvxSavedViewModelState";

        public static void Save(IMvxViewModel viewModel, Bundle outState)
        {
            if (viewModel == null || outState == null)
            {
                return;
            }

            var state = new MvxBundle();
            viewModel.SaveState(state);
            var saved = new Bundle();
            foreach (var entry in state.Data)
            {
                saved.PutString(entry.Key, entry.Value);
            }

            outState.PutBundle(Key, saved);
        }

        public static void Reload(IMvxViewModel viewModel, Bundle savedInstanceState)
        {
            var saved = savedInstanceState?.GetBundle(Key);
            if (viewModel == null || saved == null)
            {
                return;
            }

            viewModel.ReloadState(new MvxBundle(saved.KeySet().ToDictionary(k => k, k => saved.GetString(k))));
        }
    }
}
