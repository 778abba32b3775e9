/*
 * Fragment that shows the change-day-status view model's table sections as a vertical RecyclerView
 * list. AdditionalSetup sets a linear layout manager, then binds a BaseAdapter's TypedItemsSource
 * to TableSectionViewModels through the adapter's converter, and finally attaches the adapter to
 * the list.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Enrol
{
    [Register("enhanced.mobile.android.views.enrol.ChangeDayStatusView")]
    public class ChangeDayStatusView : BaseFragment<ChangeDayStatusViewModel>
    {
        private BaseAdapter _adapter;

        protected override int FragmentId => Resource.Layout.Page_Document;

        public override bool HasAccessToMenu => false;

        /// <summary>
        /// Looked up through View on each access, so it is usable only once the fragment's view
        /// exists.
        /// </summary>
        private global::Android.Support.V7.Widget.RecyclerView RecyclerView => View.FindViewById<global::Android.Support.V7.Widget.RecyclerView>(Resource.Id.Page_RecyclerView);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            var layoutManager = new global::Android.Support.V7.Widget.LinearLayoutManager(Activity);
            RecyclerView.SetLayoutManager(layoutManager);

            var converter = new BaseAdapter.BaseAdapterConverter();
            _adapter = new BaseAdapter(this);

            var byTableSectionBindingSet = this.CreateBindingSet<ChangeDayStatusView, ChangeDayStatusViewModel>();
            // The converter is applied to TableSectionViewModels before they reach the adapter's
            // TypedItemsSource.
            byTableSectionBindingSet.Bind(_adapter).For(a => a.TypedItemsSource).To(vm => vm.TableSectionViewModels).WithConversion(converter, null);
            byTableSectionBindingSet.Apply();

            RecyclerView.SetAdapter(_adapter);
        }
    }
}
