/*
 * Shows one observation as a vertical list of table sections, some of which contain image pagers.
 * The adapter and its binding are rebuilt on every resume. The saved image pager position is
 * handed to the new adapter before binding, then saved again and the child fragments cleaned up on
 * pause. OnPause uses the adapter created in the matching OnResume, so the two must stay paired.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ObservationView")]
    public class ObservationView : BaseFragment<ObservationViewModel>
    {
        private BaseAdapter _adapter;
        protected override int FragmentId => Resource.Layout.obvitro_observation_view_fragment;
        public override bool HasAccessToMenu => false;
        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.fragment_recyclerview);

        /// <summary>
        /// Only the layout manager is set up once. The adapter is left to OnResume.
        /// </summary>
        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);
        }

        public override void OnResume()
        {
            base.OnResume();

            // A fresh adapter is built on every resume instead of keeping the one from the last
            // resume. This follows the cleanup of child fragments that OnPause does.
            _adapter = new BaseAdapter(this);
            if (CurrentPageIndex.HasValue)
            {
                // Carries the pager position saved on the last pause, so an image pager in the
                // list reopens on the same image.
                _adapter.CachedPagerIndex = CurrentPageIndex;
            }

            var tableSectionViewModelsConverter = new BaseAdapter.BaseAdapterConverter();
            var set = this.CreateBindingSet<ObservationView, ObservationViewModel>();
            set.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(tableSectionViewModelsConverter);
            set.Apply();

            RecyclerView.SetAdapter(_adapter);
        }

        /// <summary>
        /// Empty because the binding set is applied in OnResume for each new adapter.
        /// </summary>
        protected override void ApplyBindingSet()
        {
        }

        public override void OnPause()
        {
            base.OnPause();

            // The index is saved before the child fragments are cleaned up, while the pager they
            // belong to is still present.
            SaveImagePagerIndex(_adapter);
            ChildFragmentManager.CleanUp();
        }
    }
}
