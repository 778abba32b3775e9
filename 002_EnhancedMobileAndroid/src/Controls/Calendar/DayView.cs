/*
 * Draws one calendar day cell and keeps it in step with a DayViewModel. The view owns a binding
 * context. Initialise binds the date text through DayStringConverter and the cell's click to
 * SelectedCommand. Setting DataContext swaps weak subscriptions to BackgroundColor, IsToday and
 * Opacity, then applies their current values at once. The handlers read the view model again
 * instead of using their event arguments, and Dispose releases the subscriptions.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.ValueConverters;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace Enhanced.Mobile.Android.Controls.Calendar
{
    public class DayView : LinearLayout, IMvxBindingContextOwner
    {
        private static  readonly DayStringConverter DayStringConverter = new DayStringConverter();
        
        private IDisposable _backgroundColorSubscription;
        private IDisposable _isTodaySubscription;
        private IDisposable _opacitySubscription;
        
        public DayView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Created in the constructor so BindingContext exists before Initialise or the
            // DataContext setter use it.
            this.CreateBindingContext();
        }
        
        public void Initialise()
        {
            var bindingSet = this.CreateBindingSet<DayView, DayViewModel>();
            bindingSet.Bind(DateText).For(tv => tv.Text).To(vm => vm.Date).WithConversion(DayStringConverter, null);
            bindingSet.Bind(this).For(nameof(Click)).To(vm => vm.SelectedCommand);
            bindingSet.Apply();
        }

        /// <summary>
        /// Looked up on each access, so the layout's child views must be in place before Initialise
        /// runs or a DataContext is set.
        /// </summary>
        TextView DateText => FindViewById<TextView>(Resource.Id.dateText);
        
        LinearLayout StatusBar => FindViewById<LinearLayout>(Resource.Id.statusBar);
        
        public IMvxBindingContext BindingContext { get; set; }
	    
        public object DataContext
        {
            get => BindingContext.DataContext;
            set
            {
                BindingContext.DataContext = value;
			    
                // The old subscriptions go first, so a view reused for another day stops reacting
                // to the previous view model.
                _backgroundColorSubscription?.Dispose();
                _backgroundColorSubscription = null;
                _isTodaySubscription?.Dispose();
                _isTodaySubscription = null;
            
                _opacitySubscription?.Dispose();
                _opacitySubscription = null;
            
                // Any other value, null included, leaves the view with no subscriptions and with
                // its last colours and opacity.
                if (BindingContext.DataContext is DayViewModel viewModel)
                {
                    // BackgroundColor and IsToday share one handler because together they decide
                    // which view carries the colour.
                    _backgroundColorSubscription = viewModel.WeakSubscribe(() => viewModel.BackgroundColor, DayViewModelOnBackgroundColorOrIsTodayPropertyChanged);
                    _isTodaySubscription = viewModel.WeakSubscribe(() => viewModel.IsToday, DayViewModelOnBackgroundColorOrIsTodayPropertyChanged);
                    
                    // Update on start
                    DayViewModelOnBackgroundColorOrIsTodayPropertyChanged(null, null);
                
                    _opacitySubscription = viewModel.WeakSubscribe(() => viewModel.Opacity, DayViewModelOnOpacityPropertyChanged);
                    
                    DayViewModelOnOpacityPropertyChanged(null, null);
                }
            }
        }

        void DayViewModelOnBackgroundColorOrIsTodayPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Reads only the view model, which is why the setter can call it with a null sender
            // and null arguments.
            var viewModel = (DayViewModel) DataContext;
            var color = viewModel.BackgroundColor;
            var androidColor = color.ToAndroid();
            var isToday = viewModel.IsToday;
            
            // On today's cell the whole cell takes the colour and the status bar turns
            // transparent; on other days only the status bar takes it, and the cell gets the
            // background drawable resource.
            using (var backgroundDrawable = new ColorDrawable(androidColor))
            {
                (isToday ? this as View : StatusBar).Background = backgroundDrawable;
            }
            
            if (isToday == false)
            {
                using (var selector = ContextCompat.GetDrawable(global::Android.App.Application.Context, Resource.Drawable.background))
                {
                    Background = selector;
                }
            }
            else
            {
                StatusBar.SetBackgroundColor(Color.Transparent);
            }
            
            // Dark text is used only on today's cell when its colour is CasualBooking or Full; a
            // Full day that is not today keeps white text.
            var isDark = isToday && (color == Colors.CasualBooking || color == Colors.Full) ;
            var textColor = new Color(ContextCompat.GetColor(global::Android.App.Application.Context, isDark ? Resource.Color.primary_dark : Resource.Color.white));
            DateText.SetTextColor(textColor);
        }

        void DayViewModelOnOpacityPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Opacity fades the date text and the status bar but not the cell's own background.
            var opacity = ((DayViewModel) DataContext).Opacity;
            DateText.Alpha = opacity;
            StatusBar.Alpha = opacity;
        }

        protected override void Dispose(bool disposing)
        {
		    // The subscriptions are released only when disposing is true, and then no handler runs
		    // on this view again.
		    if (disposing)
            {
                _backgroundColorSubscription?.Dispose();
                _backgroundColorSubscription = null;
                _isTodaySubscription?.Dispose();
                _isTodaySubscription = null;
                _opacitySubscription?.Dispose();
                _opacitySubscription = null;
            }
            
            base.Dispose(disposing);
        }
    }
}
