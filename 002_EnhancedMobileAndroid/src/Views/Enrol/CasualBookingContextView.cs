/*
 * Fragment that shows the casual booking context as a RecyclerView list inside a pull-to-refresh
 * layout. AdditionalSetup gives the list a vertical linear layout and binds a BaseAdapter's
 * TypedItemsSource to the view model's table sections through the adapter's converter. It also
 * binds the refresh spinner to the view model's Refreshing flag. A swipe gesture calls OnRefresh,
 * which runs the view model's RefreshCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross.Binding.BindingContext;
using static Android.Support.V4.Widget.SwipeRefreshLayout;

namespace Enhanced.Mobile.Android.Views.Enrol
{
    [Register("enhanced.mobile.android.views.enrol.CasualBookingContextView")]
    public class CasualBookingContextView : BaseFragment<CasualBookingContextViewModel>, IOnRefreshListener
    {
        private BaseAdapter _adapter;

        protected override int FragmentId => Resource.Layout.Page_RefresherDocument;

        public override bool HasAccessToMenu => true;

        /// <summary>
        /// Both lookups go through View, so they are valid only after the fragment's view has been
        /// created.
        /// </summary>
        private SwipeRefreshLayout RefreshLayout => View.FindViewById<SwipeRefreshLayout>(Resource.Id.Page_SwipeRefresh);

        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.Page_RecyclerView);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);

            var converter = new BaseAdapter.BaseAdapterConverter();
            _adapter = new BaseAdapter(this);

            var byTableSectionBindingSet = this.CreateBindingSet<Enhanced.Mobile.Android.Views.Enrol.CasualBookingContextView, CasualBookingContextViewModel>();
            byTableSectionBindingSet.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter, null);
            byTableSectionBindingSet.Bind(RefreshLayout).For(rl => rl.Refreshing).To(vm => vm.Refreshing);
            byTableSectionBindingSet.Apply();

            RecyclerView.SetAdapter(_adapter);
            // Registers this fragment as the swipe listener, and OnRefresh below is the callback
            // it receives.
            RefreshLayout.SetOnRefreshListener(this);
        }

        public void OnRefresh()
        {
            // Assumes ViewModel and its RefreshCommand are non-null when the user swipes.
            ViewModel.RefreshCommand.Execute(null);
        }
    }
}
