/*
 * Shows a grid of image thumbnails, or an empty-state message when there are none. The setup
 * builds the grid, binds the adapter's items and item clicks to the view model, and binds which of
 * the two views is visible. The adapter is attached to the list only after the bindings are
 * applied.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Widget;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ImagesCollectionView")]
    public class ImagesCollectionView : BaseFragment<ImagesCollectionViewModel>
    {
        /// <summary>
        /// Looks the view up on every access, so it can only be read once View exists, which is
        /// inside AdditionalSetup and later.
        /// </summary>
        private RecyclerView RecyclerView => View.FindViewById<RecyclerView>(Resource.Id.fragment_recyclerview);
        private TextView NoItemsTextView => View.FindViewById<TextView>(Resource.Id.fragment_notopic_textview);
        private LinearLayout NoItemsLayout => View.FindViewById<LinearLayout>(Resource.Id.fragment_notopic_linearlayout);
        protected override int FragmentId => Resource.Layout.obvitro_images_collection_view_fragment;
        public override bool HasAccessToMenu => true;

        private ImagesCollectionAdapter _adapter;

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            // The column count follows the orientation at setup time: 3 columns in portrait and 5
            // otherwise, including landscape.
            var spanCount = Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait ? 3 : 5;
            var gridLayoutManager = new GridLayoutManager(Activity, spanCount);
            RecyclerView.SetLayoutManager(gridLayoutManager);

            // Built with the fragment's BindingContext so that the item views the adapter creates
            // can bind to their own item view models.
            _adapter = new ImagesCollectionAdapter(BindingContext);

            var set = this.CreateBindingSet<ImagesCollectionView, ImagesCollectionViewModel>();
            set.Bind(_adapter).For(a => a.ItemsSource).To(vm => vm.ImageViewModels);
            // Tapping a thumbnail runs ShowImageCommand with the clicked item view model.
            set.Bind(_adapter).For(a => a.ItemClick).To(vm => vm.ShowImageCommand);

            // Both visibility bindings read HasItems. This one passes true as the converter
            // parameter and the empty-state binding passes none, so the same value is converted
            // differently for the list and for the message.
            set.Bind(RecyclerView).For(rv => rv.Visibility).To(vm => vm.HasItems).WithConversion(new BoolVisibilityConverter(), true);
            set.Bind(NoItemsTextView).To(vm => vm.NoItemsText);
            set.Bind(NoItemsLayout).For(tv => tv.Visibility).To(vm => vm.HasItems).WithConversion(new BoolVisibilityConverter());
            set.Apply();

            RecyclerView.SetAdapter(_adapter);
        }
    }
}
