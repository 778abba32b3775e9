/*
 * A LinearLayout, horizontal by default, that shows one day view per item of a week model. The
 * constructor creates an MvvmCross binding context and binds DayViewModels to the WeekViewModel's
 * DayViewModels. Setting DataContext therefore passes the model to the binding, and the binding
 * then sets the property that inflates the days. Dispose releases the day views it created.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Widget;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Controls.Calendar
{
    public sealed class WeekView
        : LinearLayout,
            IMvxBindingContextOwner
    {
        private readonly global::Android.Views.LayoutInflater _layoutInflater;
        private readonly List<DayView> _dayViews = new List<DayView>();
        private ObservableCollection<DayViewModel> _dayViewModels;

        public WeekView(Context context) : base(context)
        {
            _layoutInflater = (global::Android.Views.LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            // The binding context must exist before a binding set can be created and applied
            // against it.
            this.CreateBindingContext();
            var set = this.CreateBindingSet<WeekView, WeekViewModel>();
            set.Bind(this).For(s => s.DayViewModels).To(vm => vm.DayViewModels);
            set.Apply();
        }

        public ObservableCollection<DayViewModel> DayViewModels
        {
            get => _dayViewModels;
            set
            {
                _dayViewModels = value;
                // A null collection is stored and adds no day views.
                if (_dayViewModels == null)
                {
                    return;
                }

                foreach (var dayViewModel in _dayViewModels)
                {
                    // Inflated without attaching and then added with AddView, so the view takes
                    // this layout's parameters.
                    var dayView = (DayView)_layoutInflater.Inflate(Resource.Layout.CalendarDayView, this, false);
                    dayView.Initialise();
                    dayView.DataContext = dayViewModel;
                    AddView(dayView);
                    _dayViews.Add(dayView);
                }
            }
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            // Both accessors go through BindingContext, which the constructor has already set.
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var dayView in _dayViews)
                {
                    dayView.Dispose();
                }
                _layoutInflater.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
