/*
 * Lists an observation's child items as table sections, with pull-to-refresh. The view model's
 * section view models pass through the adapter's converter into the adapter's typed item source. A
 * swipe runs the refresh command, and the spinner follows the view model's Refreshing value. The
 * fragment itself is the swipe listener.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ObservationChildrenView")]
    public class ObservationChildrenView : BaseFragment<ObservationChildrenViewModel>, SwipeRefreshLayout.IOnRefreshListener
    {
        private BaseAdapter _adapter;
        protected override int FragmentId => Resource.Layout.obvitro_observation_children_view_fragment;
        public override bool HasAccessToMenu => false;
        private SwipeRefreshLayout RefreshLayout => View.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.fragment_recyclerview);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);

            // The adapter is given the fragment so it has it to hand when it builds rows.
            _adapter = new BaseAdapter(this);

            var tableSectionViewModelsConverter = new BaseAdapter.BaseAdapterConverter();
            var set = this.CreateBindingSet<ObservationChildrenView, ObservationChildrenViewModel>();
            set.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(tableSectionViewModelsConverter);
            // The spinner's state comes from the view model, so it stops only when the view model
            // sets Refreshing back to false.
            set.Bind(RefreshLayout).For(rl => rl.Refreshing).To(vm => vm.Refreshing);
            set.Apply();

            RecyclerView.SetAdapter(_adapter);
            RefreshLayout.SetOnRefreshListener(this);
        }

        /// <summary>
        /// Empty on purpose. All bindings for this view are made in AdditionalSetup.
        /// </summary>
        protected override void ApplyBindingSet()
        {
        }

        public void OnRefresh()
        {
            // A swipe starts the refresh, and the adapter receives the results through the
            // TableSectionViewModels binding.
            ViewModel.RefreshCommand.Execute();
        }
    }
}
