/*
 * Fragment that hosts a month-by-month calendar control bound to CalendarViewModel's month list
 * and month-selected command. While resumed, it follows the view model's Refreshing flag to show
 * or hide the control's loading state, and it listens for HandleChangeDayMessage to jump to the
 * matching month. It also runs the view model's tick command every hour from a timer, and from
 * system time, time-zone and midnight broadcasts. OnResume acquires the subscriptions, timer and
 * receiver and OnPause releases them, so OnPause relies on a matching earlier OnResume. The
 * visible month index is saved to CurrentPageIndex on pause and restored in AdditionalSetup.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Enhanced.Mobile.Android.Controls.Calendar;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.ViewModels.Enrol;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.WeakSubscription;

namespace Enhanced.Mobile.Android.Views.Enrol
{
    [Register("enhanced.mobile.android.views.enrol.CalendarView")]
    public class CalendarView : BaseFragment<CalendarViewModel>
    {
        protected override int FragmentId => Resource.Layout.Page_Calendar;

        public override bool HasAccessToMenu => false;

        /// <summary>
        /// Looked up through View on every access, so it yields null once the view is gone; most
        /// callers below dereference it directly and need the view to exist.
        /// </summary>
        private Controls.Calendar.CalendarView Calendar => View?.FindViewById<Controls.Calendar.CalendarView>(Resource.Id.bookingCalendar);

        /// <summary>
        /// Created in OnResume and disposed and nulled in OnPause, so each resume/pause pair holds
        /// exactly one live subscription.
        /// </summary>
        private IDisposable _calendarViewModelOnRefreshingPropertyChangedSubscription;
        private IDisposable _handleChangeDayMessageSubscription;

        /// <summary>
        /// System.Timers.Timer without a synchronizing object raises Elapsed on a thread-pool
        /// thread, not the UI thread.
        /// </summary>
        private Timer _timer;
        private TimeChangeReceiver _timeChangeReceiver;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Calendar is looked up through View, so it is disposed here only while the view
                // still exists.
                Calendar?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// CurrentPageIndex is null when nothing has been saved yet, so the calendar then starts at
        /// month index 0.
        /// </summary>
        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            // Re-set the current month index
            Calendar.CurrentMonthIndex = CurrentPageIndex ?? 0;
        }

        public override void OnPause()
        {
            base.OnPause();

            // Remember the current page index between launches
            CurrentPageIndex = Calendar.CurrentMonthIndex;

            _handleChangeDayMessageSubscription.Dispose();
            _handleChangeDayMessageSubscription = null;

            _calendarViewModelOnRefreshingPropertyChangedSubscription.Dispose();
            _calendarViewModelOnRefreshingPropertyChangedSubscription = null;

            DeleteTimer();

            // One unregister call removes the receiver for all three filters it was registered
            // with in OnResume.
            Context.UnregisterReceiver(_timeChangeReceiver);
            _timeChangeReceiver.Dispose();
            _timeChangeReceiver = null;
        }

        public override void OnResume()
        {
            base.OnResume();

            _calendarViewModelOnRefreshingPropertyChangedSubscription = ViewModel.WeakSubscribe(() => ViewModel.Refreshing,
                                                                                                CalendarViewModelOnRefreshingPropertyChanged);

            _handleChangeDayMessageSubscription = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<HandleChangeDayMessage>(OnHandleChangeDayMessage);

            // A manual call with null sender and args brings the loading state in line with the
            // current Refreshing value before any change event arrives.
            CalendarViewModelOnRefreshingPropertyChanged(null, null);

            CreateTimer();

            // One receiver instance is shared by all three filters below, and it calls Tick for
            // each relevant broadcast.
            _timeChangeReceiver = new TimeChangeReceiver(Tick);

            // Register the broadcast receivers
            Context.RegisterReceiver(_timeChangeReceiver, new IntentFilter(Intent.ActionTimeChanged));
            Context.RegisterReceiver(_timeChangeReceiver, new IntentFilter(Intent.ActionTimezoneChanged));
            Context.RegisterReceiver(_timeChangeReceiver, new IntentFilter(Intent.ActionTimeTick));
        }

        private void OnHandleChangeDayMessage(HandleChangeDayMessage handleChangeDayMessage)
        {
            var date = handleChangeDayMessage.MonthDate;

            // Null-conditionals make the message a no-op when there is no view model or month
            // list, and when no month's MonthDate equals the message date the calendar stays where
            // it is.
            var matchingMonthViewModel = ViewModel?.MonthViewModels?.FirstOrDefault(mvm => mvm.MonthDate == date);
            if (matchingMonthViewModel != null)
            {
                var index = ViewModel.MonthViewModels.IndexOf(matchingMonthViewModel);
                Calendar.SetCurrentMonthIndex(index);
            }
        }

        private void CalendarViewModelOnRefreshingPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (ViewModel.Refreshing)
            {
                // Passes true only when a real property change raised this (a sender or args is
                // present), and false for the initial manual call from OnResume.
                Calendar.StartLoading((sender != null) || (eventArgs != null));
            }
            else
            {
                Calendar.StopLoading();
            }
        }

        protected override void ApplyBindingSet()
        {
            base.ApplyBindingSet();

            var bindingSet = this.CreateBindingSet<CalendarView, CalendarViewModel>();

            bindingSet
                .Bind(Calendar)
                .For(s => s.MonthSelectedCommand)
                .To(vm => vm.MonthSelectedCommand);

            bindingSet
                .Bind(Calendar)
                .For(s => s.MonthViewModels)
                .To(vm => vm.MonthViewModels);

            bindingSet.Apply();
        }

        /// <summary>
        /// Called from the timer thread and from broadcasts, and it does nothing if the view model
        /// or its TickCommand is null.
        /// </summary>
        public void Tick()
        {
            ViewModel?.TickCommand?.Execute(null);
        }

        private void CreateTimer()
        {
            // 60 minutes × 60 seconds × 1000 ms = 3,600,000 ms, which is one hour.
            var oneHour = 3600000d;
            _timer = new Timer(oneHour);
            // AutoReset defaults to true, so Elapsed fires every hour until the timer is stopped.
            _timer.Elapsed += (sender, args) =>
            {
                Tick();
            };
            _timer.Start();
        }

        private void DeleteTimer()
        {
            _timer.Stop();
            // The field is cleared so CreateTimer builds a fresh timer on the next resume.
            _timer.Close();
            _timer = null;
        }
    }

    /// <summary>
    /// Broadcast receiver that turns time-related system broadcasts into a single callback.
    /// </summary>
    internal class TimeChangeReceiver : BroadcastReceiver
    {
        private readonly System.Action _onChange;

        public TimeChangeReceiver(System.Action onChange)
        {
            _onChange = onChange;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case Intent.ActionTimeTick:
                    // ActionTimeTick arrives every minute, and this check calls back only when
                    // local time reads 00:00, so a tick at 23:59 is ignored and the next one at
                    // 00:00 fires once for the new day.
                    var calendar = Java.Util.Calendar.Instance;
                    if (calendar.Get(Java.Util.CalendarField.HourOfDay) == 0 && calendar.Get(Java.Util.CalendarField.Minute) == 0)
                    {
                        _onChange();
                    }
                    break;
                // Clock or time-zone changes may move the current day, so both call back at once.
                case Intent.ActionTimeChanged:
                case Intent.ActionTimezoneChanged:
                    _onChange();
                    break;
            }
        }
    }
}
