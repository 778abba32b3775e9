/*
 * Code-behind for a bookings calendar page that pushes user actions (a today button, calendar
 * scrolling and a month/week toggle) into its view model. The view model is simply the page's
 * BindingContext, so every handler reads and writes through that property and expects one to be
 * set.
 */
using System;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel.Bookings;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Enhanced.Mobile.Forms.Shared.Pages.Bookings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingsPage : ContentPage, IViewModelPage<BookingsViewModel>
    {
        public BookingsPage()
        {
            InitializeComponent();
        }

        public BookingsViewModel ViewModel
        {
            get => (BookingsViewModel) BindingContext;
            set
            {
                // Skipping an equal value avoids reassigning BindingContext and raising a
                // redundant change notification.
                if (Equals(ViewModel, value))
                    return;

                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        private void TodayButton_OnClicked(object sender, EventArgs e)
        {
            ViewModel.SelectedDate = DateTime.Today.Date;
            // Copying the selection into DisplayDate makes the calendar show today, not just
            // select it.
            ViewModel.DisplayDate  = ViewModel.SelectedDate;
        }

        private void RadCalendar_DisplayDateChanged(object sender, ValueChangedEventArgs<object> e)
        {
            // The cast expects the calendar to report its display date as a DateTime.
            var displayDate = (DateTime)e.NewValue;
            ViewModel.DisplayDate = displayDate;
        }

        private async void ChangeView_Clicked(object sender, EventArgs e)
        {
            // Week switches to Month only from Month; any other mode, Week included, becomes
            // Month.
            ViewModel.CalendarMode = ViewModel.CalendarMode == CalendarViewMode.Month
                ? CalendarViewMode.Week
                : CalendarViewMode.Month;
        }
    }
}
