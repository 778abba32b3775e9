/*
 * Shows the daily journal as sections in a vertical RecyclerView driven by a BaseAdapter bound to
 * TableSectionViewModels. The adapter and its binding are rebuilt on every resume, taking over any
 * saved pager index, and on pause the pager index is saved from that adapter and the child
 * fragments are cleaned up.
 */
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.BindingContext;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Enhanced.Mobile.ViewModels.Obvitro;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.Android.Views.Base;
using Android.App;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
	[Register("enhanced.mobile.android.views.obvitro.DailyJournalView")]
	public class DailyJournalView : BaseFragment<DailyJournalViewModel>
	{
		BaseAdapter _adapter;

		protected override int FragmentId => Resource.Layout.DailyJournalsView;

		public override bool HasAccessToMenu => false;

		RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.recyclerView);

		protected override void AdditionalSetup(Bundle savedInstanceState)
		{
			var layoutManager = new LinearLayoutManager(Activity);
			RecyclerView.SetLayoutManager(layoutManager);
		}

		public override void OnResume()
		{
			base.OnResume();

			_adapter = new BaseAdapter(this);

			// A pager index saved on an earlier pause is handed to the new adapter, so it starts
			// from that index rather than from its default.
			if (CurrentPageIndex != null)
				_adapter.CachedPagerIndex = CurrentPageIndex;

			var converter = new BaseAdapter.BaseAdapterConverter();

			var set = this.CreateBindingSet<DailyJournalView, DailyJournalViewModel>();
            set.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter, null);
            set.Apply();

			RecyclerView.SetAdapter(_adapter);
		}

		public override void OnPause()
		{
			base.OnPause();

			// OnResume assigns _adapter every time it runs, and Android runs OnResume before each
			// OnPause, so the adapter saved from here is the one currently shown.
			SaveImagePagerIndex(_adapter);

			ChildFragmentManager.CleanUp();
		}
	}
}
