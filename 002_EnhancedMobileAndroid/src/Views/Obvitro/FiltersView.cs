/*
 * Shows filter sections in a vertical RecyclerView with pull-to-refresh. The adapter is created
 * and bound once in AdditionalSetup. A swipe calls OnRefresh, which runs the view model's
 * RefreshCommand, and the Refreshing binding lets the view model show and clear the refresh
 * indicator.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using Java.Lang;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
	[Register("enhanced.mobile.android.views.obvitro.FiltersView")]
	public class FiltersView : BaseFragment<FiltersViewModel>, SwipeRefreshLayout.IOnRefreshListener
	{
		protected override int FragmentId => Resource.Layout.FiltersView;

		public override bool HasAccessToMenu => true;

		SwipeRefreshLayout RefreshLayout => View.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout);
		RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.recyclerView);
		BaseAdapter _adapter;

		protected override void AdditionalSetup(Bundle savedInstanceState)
		{
			var layoutManager = new LinearLayoutManager(Activity);
			RecyclerView.SetLayoutManager(layoutManager);

			_adapter = new BaseAdapter(this);
            var converter = new BaseAdapter.BaseAdapterConverter();

			var set = this.CreateBindingSet<FiltersView, FiltersViewModel>();
            set.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter, null);
            // Binding Refreshing keeps the SwipeRefreshLayout spinner in step with the view model,
            // so a spinner started by a swipe stops only when Refreshing turns false.
            set.Bind(RefreshLayout).For(rl => rl.Refreshing).To(vm => vm.Refreshing);
            set.Apply();

			RecyclerView.SetAdapter(_adapter);

			RefreshLayout.SetOnRefreshListener(this);
		}

		public void OnRefresh()
		{
			// SwipeRefreshLayout calls this method because the fragment registers itself as the
			// listener at the end of AdditionalSetup.
			ViewModel.RefreshCommand.Execute(null);
		}
	}
}
