/*
 * Builds an image pager. ImagePagerAdapter turns each ImageViewModel into a fragment description
 * and wraps them in an MvvmCross fragment state pager adapter, so every page is an
 * ImageContainerFragment holding that view model. Each fragment forwards image taps to its
 * container's click. Once resumed, it binds the bitmap and the progress bar visibility to the view
 * model's ImageUri. WheelPageTransformer can be set on a ViewPager to rotate pages about their
 * shared edge while scrolling.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using ImageView = Android.Widget.ImageView;

namespace Enhanced.Mobile.Android.Controls.Adapters
{
	class ImagePagerAdapter
	{
		public ImagePagerAdapter(Context context, FragmentManager fm, IEnumerable<ImageViewModel> imageViewModels)
		{
			// Every page gets the tag "ImagePager" and an empty title, and the
			// MvxViewModelInstanceRequest hands the fragment this exact view model instance.
			var viewPagerFragmentsInfo = imageViewModels.Select(ivm => 
				new MvxViewPagerFragmentInfo("ImagePager", 
				                             string.Empty, 
				                             typeof(ImageContainerFragment), 
				                             new MvxViewModelInstanceRequest(ivm)));
			
			Adapter = new MvxFragmentStatePagerAdapter(context, fm, viewPagerFragmentsInfo);
		}

		public MvxFragmentStatePagerAdapter Adapter { get; set; }
		
		/// <summary>
		/// Reports 0 while Adapter is null.
		/// </summary>
		public int Count => Adapter?.Count ?? 0;
	}
	
    class ImageContainerFragment : MvxFragment<ImageViewModel>
	{
	    public int Position { get; set; }

		ImageView _imageView;
	    ProgressBar _progressBar;

	    const string SavedPositionKey = "SavedPositionKey";

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.ImageLayout, null);

		    _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			_imageView = view.FindViewById<ImageView>(Resource.Id.imageView);
			// A tap on the image is passed on as a click of the container the page was inflated
			// into.
			_imageView.Click += (s, o) => container.CallOnClick();

			return view;
		}

		public override void OnResume()
		{
			base.OnResume();

		    // ViewModel is first read here in OnResume, because the converter takes its size from
		    // it; the bitmap converter also gets the ImageView itself as its conversion parameter.
		    var uriToBitmapConverter = new UriToBitmapConverter(ViewModel.Size);
		    var nullableVisibilityConverter = new NullableVisibilityConverter();
		    
		    var bindingSet = this.CreateBindingSet<ImageContainerFragment, ImageViewModel>();
		    bindingSet.Bind(_imageView)
		              .For("Bitmap")
		              .To(vm => vm.ImageUri)
		              .WithConversion(uriToBitmapConverter, _imageView);
		    bindingSet.Bind(_progressBar)
                      .For(pb => pb.Visibility)
                      .To(vm => vm.ImageUri)
                      .WithConversion(nullableVisibilityConverter, null);
		    bindingSet.Apply();
		}

	    public override void OnSaveInstanceState(Bundle outState)
	    {
	        base.OnSaveInstanceState(outState);
	        // This bundle entry keeps Position across recreation, and OnCreate reads it back.
	        outState.PutInt(SavedPositionKey, Position);
	    }
	    
		public override void OnCreate(Bundle savedInstanceState)
		{
		    base.OnCreate(savedInstanceState);
		    if (savedInstanceState != null)
		        Position = savedInstanceState.GetInt(SavedPositionKey);
		}
	}
    
    class WheelPageTransformer: Java.Lang.Object, ViewPager.IPageTransformer
    {
        private const float MaxAngle = 30f;

        public void TransformPage(View view, float position)
        {
            // Positions beyond -1 or 1 are pages wholly off screen, so they are only hidden.
            if (position < -1 || position > 1)
            {
                view.Alpha = 0f;
            }
            else
            {
                view.Alpha = 1f;
                view.PivotY = view.Height / 2;
                // Pages left of centre pivot on their right edge and the rest on their left, so
                // neighbours turn about their shared edge; at position -0.5 the pivot is the right
                // edge and RotationY is 30 × -0.5 = -15 degrees.
                view.PivotX = position < 0 ? view.Width : 0;
                view.RotationY = MaxAngle * position;
            }
        }
    }
}
