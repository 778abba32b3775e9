/*
 * Shows a child's roll as a growing list of month view models, starting with the current and next
 * month in the service's time zone. Prepare loads the settings and builds the months, and then
 * Initialize picks the month to open and runs it through MonthSelectedCommand, which appends
 * another month whenever the last one is selected. TickCommand pushes one shared service-local
 * time to every month. The cache service's Refreshing and Refreshed events set and clear the
 * Refreshing flag until ViewDestroy drops the subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Infrastructure;
using Humanizer;
using MvvmCross.Plugin.Messenger;
using MvvmCross.WeakSubscription;
using NodaTime;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    public sealed class CalendarViewModel : CalendarParametersViewModel<CalendarViewModel.CalendarParameters>
    {
        #region Fields

        private readonly IMvxMessenger _messenger;
        private readonly IRollAvailabilityCacheService _rollAvailabilityCacheService;
        private readonly IDisposable _rollAvailabilityCacheServiceRefreshedSubscription;
        private readonly IDisposable _rollAvailabilityCacheServiceRefreshingSubscription;
        private ObservableCollection<MonthViewModel> _monthViewModels;
        private bool _refreshing;

        #endregion

        #region Constructors
        public CalendarViewModel(
            IMvxMessenger messenger,
            IRollAvailabilityCacheService rollAvailabilityCacheService)
        {
            _messenger = messenger;
            _rollAvailabilityCacheService = rollAvailabilityCacheService;
            // Weak subscriptions keep the cache service from holding this view model alive. The
            // returned tokens are kept so that ViewDestroy can end them.
            _rollAvailabilityCacheServiceRefreshedSubscription = _rollAvailabilityCacheService
                .WeakSubscribe(nameof(_rollAvailabilityCacheService.Refreshed), RollAvailabilityCacheServiceOnRefreshed);
            _rollAvailabilityCacheServiceRefreshingSubscription = _rollAvailabilityCacheService
                .WeakSubscribe(nameof(_rollAvailabilityCacheService.Refreshing), RollAvailabilityCacheServiceOnRefreshing);
            MonthSelectedCommand = new DelegateCommand<MonthViewModel>(MonthSelected);
            TickCommand = new DelegateCommand(Tick);
        }

        #endregion

        #region Properties

        public ICommand MonthSelectedCommand { get; }

        public ICommand TickCommand { get; }

        public ObservableCollection<MonthViewModel> MonthViewModels
        {
            get => _monthViewModels;
            private set
            {
                if (Equals(_monthViewModels, value)) return;
                _monthViewModels = value;
                RaisePropertyChanged(() => MonthViewModels);
            }
        }

        public bool Refreshing
        {
            get => _refreshing;
            private set
            {
                if (_refreshing == value) return;
                _refreshing = value;
                RaisePropertyChanged(() => Refreshing);
            }
        }

        #endregion

        #region Methods

        private void RollAvailabilityCacheServiceOnRefreshed(
            object sender,
            EventArgs eventArgs)
        {
            Refreshing = false;
        }

        private void RollAvailabilityCacheServiceOnRefreshing(
            object sender,
            EventArgs eventArgs)
        {
            Refreshing = true;
        }

        /// <summary>
        /// Relies on Prepare having filled MonthViewModels, because MonthViewModels[0] fails on a
        /// missing or empty list. Only the month number is matched, so with SelectedMonth 5 the
        /// first May in the list opens, and a month not in the list falls back to the first entry.
        /// </summary>
        public override Task Initialize()
        {
            var monthViewModel = MonthViewModels[0];

            if (SelectedMonth != null && MonthViewModels.Any(m => m.MonthDate.Month == SelectedMonth.Value))
            {
                monthViewModel = MonthViewModels.First(m => m.MonthDate.Month == SelectedMonth.Value);
            }

            MonthSelectedCommand.Execute(monthViewModel);

            return Task.CompletedTask;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _rollAvailabilityCacheServiceRefreshedSubscription.Dispose();
            _rollAvailabilityCacheServiceRefreshingSubscription.Dispose();

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Throws when the month is not in the collection. Selecting the last month appends the one
        /// after it, so the user can always page one further: with two months, choosing index 1
        /// (count 2) adds a third.
        /// </summary>
        private void MonthSelected(MonthViewModel monthViewModel)
        {
            var monthIndex = MonthViewModels.IndexOf(monthViewModel);

            if (monthIndex == -1)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(monthViewModel),
                    monthViewModel,
                    null);
            }

            if (monthIndex + 1 == MonthViewModels.Count)
            {
                MonthViewModels.Add(GetMonthViewModel(monthViewModel.MonthDate.PlusMonths(1)));
            }

            // The title shows the full month name and the four-digit year in the current culture.
            NavigationItemTitle = monthViewModel.MonthDate.ToString("MMMM yyyy", CultureInfo.CurrentCulture);

            monthViewModel.SelectedCommand?.Execute(null);
        }

        /// <summary>
        /// Reads the clock once and gives that same instant to every month, so the months agree on
        /// the current time within one tick.
        /// </summary>
        private void Tick()
        {
            var serviceZonedDateTime = GetServiceZonedDateTime();

            foreach (var monthViewModel in MonthViewModels)
            {
                monthViewModel.TickCommand.Execute(serviceZonedDateTime);
            }
        }

        public override void Prepare(CalendarParameters calendarParameters)
        {
            base.Prepare(calendarParameters);

            // Clearing must be done after base.Prepare
            _rollAvailabilityCacheService.Clear(ChildId, RollId);

            // The list is anchored on day 1 of the service-zone year and month, so it starts from
            // the service's current month even when the device is in another zone.
            var serviceZonedDateTime = GetServiceZonedDateTime();
            var monthDate = new LocalDate(serviceZonedDateTime.Year, serviceZonedDateTime.Month, 1);

            var monthDateMax = monthDate.PlusMonths(1);

            var monthViewModels = new ObservableCollection<MonthViewModel>();

            // Builds exactly two months, the current one and the next. Both get the same serviceZonedDateTime,
            // so they tick from one shared instant.
            for (var month = monthDate; month <= monthDateMax; month = month.PlusMonths(1))
            {
                monthViewModels.Add(GetMonthViewModel(month, serviceZonedDateTime));
            }

            MonthViewModels = monthViewModels;
        }

        /// <summary>
        /// Months built in Prepare share the caller's instant, while months appended later by
        /// MonthSelected pass none and get a fresh reading. Each month is ticked straight after
        /// Prepare so it starts with the current time instead of waiting for the next TickCommand.
        /// </summary>
        private MonthViewModel GetMonthViewModel(
            LocalDate monthDate,
            ZonedDateTime? serviceZonedDateTime = null)
        {
            var monthViewModel = new MonthViewModel(_messenger, _rollAvailabilityCacheService);
            
            var monthViewModelCalendarParameters = new MonthViewModel.CalendarParameters { MonthDate = monthDate };
            
            // Apply base parameters
            var baseMonthViewModelCalendarParameters = ApplyBaseCalendarParameters(monthViewModelCalendarParameters);
            monthViewModel.Prepare(baseMonthViewModelCalendarParameters);
            monthViewModel.TickCommand.Execute(serviceZonedDateTime != null
                ? serviceZonedDateTime.Value
                : GetServiceZonedDateTime());

            return monthViewModel;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Adds nothing to the base class; it is the concrete parameters type that this view
        /// model's Prepare receives.
        /// </summary>
        public sealed class CalendarParameters : BaseCalendarParameters
        {
        }

        #endregion
    }
}
