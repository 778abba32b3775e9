/*
 * Shows image view models as a RecyclerView grid of square cells. The adapter inflates the image
 * layout for its single view type and gives each holder its own binding context. The holder sets
 * up its bindings once, in its constructor, so binding a position only swaps the holder's
 * DataContext. The bitmap, the image visibility and the progress bar then follow the current
 * item's ImageUri. Tapping an image runs the adapter's ItemClick command with that item's view
 * model.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using ImageView = Android.Widget.ImageView;

namespace Enhanced.Mobile.Android.Controls.Adapters
{
    internal class ImagesCollectionAdapter : MvxRecyclerAdapter
    {
        public ImagesCollectionAdapter(IMvxBindingContext bindingContext) : base((IMvxAndroidBindingContext) bindingContext)
        {
        }
        
        public override int GetItemViewType(int position) => 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = BindingContext.BindingInflate(Resource.Layout.ImageLayout, parent, false);
            // A separate binding context per holder keeps each cell's bindings apart while reusing
            // the adapter's inflater holder.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            
            // ItemClick is read here once, so a holder keeps the command that was set when it was
            // created.
            return new ImagesViewHolder(view, context) {ClickCommand = ItemClick};
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((holder as ImagesViewHolder).DataContext) = ItemsSource.ElementAt(position);
        }

        public override int ItemCount => ItemsSource.Count();
        
        private sealed class ImagesViewHolder : MvxRecyclerViewHolder
        {
            /// <summary>
            /// Static, so every holder shares one small-size bitmap converter and one visibility
            /// converter.
            /// </summary>
            private static readonly UriToBitmapConverter UriToBitmapConverter = new UriToBitmapConverter(ImageViewModel.ConverterSize.Small);
            private static readonly NullableVisibilityConverter NullableVisibilityConverter = new NullableVisibilityConverter();
            
            private ImageView Image { get; }
            private ProgressBar ProgressBar { get; }
            public System.Windows.Input.ICommand ClickCommand { get; set; }
            
            public ImagesViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
            {
                // Cells are square, a third of the screen width in portrait and a fifth otherwise;
                // on a 1080-pixel-wide portrait screen each cell is 360 × 360.
                int size = view.Context.Resources.DisplayMetrics.WidthPixels / (view.Context.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait ? 3 : 5);
                    
                view.LayoutParameters.Width = size;
                view.LayoutParameters.Height = size;

                Image = view.FindViewById<ImageView>(Resource.Id.imageView);
                ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
                
                Image.SetScaleType(ImageView.ScaleType.FitCenter);
                // DataContext is the item set in OnBindViewHolder, so the command receives the
                // tapped view model.
                Image.Click += (s, o) => ClickCommand.Execute(DataContext);

                var bindingSet = this.CreateBindingSet<ImagesViewHolder, ImageViewModel>();
                bindingSet.Bind(Image)
                          .For("Bitmap")
                          .To(vm => vm.ImageUri)
                          .WithConversion(UriToBitmapConverter, Image);
                // The image and the progress bar both take their visibility from ImageUri through
                // the same converter, the image with parameter true and the bar with null.
                bindingSet.Bind(Image)
                          .For(imageView => imageView.Visibility)
                          .To(vm => vm.ImageUri)
                          .WithConversion(NullableVisibilityConverter, true);
                bindingSet.Bind(ProgressBar)
                          .For(pb => pb.Visibility)
                          .To(vm => vm.ImageUri)
                          .WithConversion(NullableVisibilityConverter, null);
                bindingSet.Apply();
            }
        }
    }
}
