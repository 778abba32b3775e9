/*
 * Lays out a month grid: a header row of weekday names, then one WeekView per WeekViewModel
 * stacked in a cell container. The constructor creates the binding context and binds
 * WeekViewModels. Each time that property receives a collection, a WeekView is created and added
 * for every week in it. Initialise fills the seven header labels. The week views created are
 * tracked so that Dispose can dispose them.
 */
using System;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.ViewModels.Enrol;
using Java.Lang;
using MvvmCross.Binding.BindingContext;

namespace Enhanced.Mobile.Android.Controls.Calendar
{
	public class MonthView : LinearLayout, IMvxBindingContextOwner
	{
		LinearLayout HeaderRow => FindViewById<LinearLayout>(Resource.Id.headerRow);

		LinearLayout CellContainer => FindViewById<LinearLayout>(Resource.Id.cellContainer);
        
        public IMvxBindingContext BindingContext { get; set; }
	    
        public object DataContext
        {
            get => BindingContext.DataContext;
            
            set => BindingContext.DataContext = value;
        }
        
        private ObservableCollection<WeekViewModel> _weekViewModels;
        
        private readonly System.Collections.Generic.List<WeekView> _weekViews = new System.Collections.Generic.List<WeekView>();
        
        public ObservableCollection<WeekViewModel> WeekViewModels
        {
            get => _weekViewModels;
            set
            {
                _weekViewModels = value;

                if (_weekViewModels == null)
                    return;
                
                foreach (var weekViewModel in _weekViewModels)
                {
                    var weekView = new WeekView(Context){DataContext = weekViewModel};
                    weekView.Orientation = global::Android.Widget.Orientation.Horizontal;

                    CellContainer.AddView(weekView);
                    _weekViews.Add(weekView);
                    
                    // Layout parameters are set after AddView, which gives the week view the
                    // container's default parameters; a height of 0 with weight 1 splits the
                    // container's space evenly among the weeks.
                    weekView.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
                    weekView.LayoutParameters.Height = 0;
                    ((LayoutParams) weekView.LayoutParameters).Weight = 1;
                }
            }
        }
		
		public MonthView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.CreateBindingContext();
			
			var bindingSet = this.CreateBindingSet<MonthView, MonthViewModel>();
			bindingSet.Bind(this).For(s => s.WeekViewModels).To(vm => vm.WeekViewModels);
			bindingSet.Apply();
		}
		
		public void Initialise()
		{
			var today = DateTime.Today;
			// DayOfWeek counts from Sunday as 0, so stepping back that many days lands on this
			// week's Sunday; on a Wednesday (3) it goes back three days, and in English the header
			// reads SUN to SAT.
			var weekDay = (int)today.DayOfWeek;
			var firstDayOfWeek = today.AddDays(-weekDay);
			
			// HeaderRow must have at least seven TextView children, one for each day.
			for (var index = 0; index < 7; index++)
			{
				((TextView) HeaderRow.GetChildAt(index)).Text = firstDayOfWeek.ToString("ddd").ToUpper();
				firstDayOfWeek = firstDayOfWeek.AddDays(1);
			}
		}

        protected override void Dispose(bool disposing)
        {
		    // Only the week views created by the WeekViewModels setter are disposed here.
		    if (disposing)
			    foreach (var weekView in _weekViews)
				    weekView.Dispose();
            
            base.Dispose(disposing);
        }
	}
}
