/*
 * Drives one month page of the enrolment calendar. Prepare builds a WeekViewModel for each week
 * starting from the week containing MonthDate, and hands each one the month and the inherited
 * settings. SelectedAsync asks the roll availability cache for the visible Sunday-to-Saturday
 * range. TickCommand passes the service time on to every week row.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Infrastructure;
using NodaTime;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Binding;
using MvvmCross.Binding.Extensions;
using IRollAvailabilityCacheService = Enhanced.Mobile.Contracts.IRollAvailabilityCacheService;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    public sealed class MonthViewModel : CalendarParametersViewModel<MonthViewModel.CalendarParameters>
    {
        /// <summary>
        /// The messenger and cache are not used directly here; they are passed on to each
        /// WeekViewModel.
        /// </summary>
        private readonly IMvxMessenger _messenger;
        private readonly IRollAvailabilityCacheService _rollAvailabilityCacheService;
        private LocalDate _monthDate;
        private ObservableCollection<WeekViewModel> _weekViewModels;

        public MonthViewModel(
            IMvxMessenger messenger,
            IRollAvailabilityCacheService rollAvailabilityCacheService)
        {
            _messenger = messenger;
            _rollAvailabilityCacheService = rollAvailabilityCacheService;
            SelectedCommand = new AsyncDelegateCommand(SelectedAsync);
            TickCommand = new DelegateCommand<ZonedDateTime>(Tick);
        }

        /// <summary>
        /// Raises change notification only when the date actually changes.
        /// </summary>
        public LocalDate MonthDate { get { return _monthDate; } private set
        {
            if (_monthDate == value) return;
            _monthDate = value;
            RaisePropertyChanged(nameof(MonthDate));
        } }

        public ICommand SelectedCommand { get; }

        public ICommand TickCommand { get; }

        public ObservableCollection<WeekViewModel> WeekViewModels
        {
            get { return _weekViewModels; }
            private set
            {
                if (Equals(_weekViewModels, value)) return;
                _weekViewModels = value;
                RaisePropertyChanged(nameof(WeekViewModels));
            }
        }

        private async Task SelectedAsync(CancellationToken cancellationToken)
        {
            // ensure the page is shown before we go fetch the data
            var delayTask = Task.Delay(1000, cancellationToken);
            // Range from the Sunday starting MonthDate's week to the Saturday ending the week of
            // MonthDate plus one month minus one day; for a Wednesday 1st in a 30-day month, that
            // is the previous Sunday through the Saturday after the 30th.
            var weekStart = MonthDate.GetWeekStart(IsoDayOfWeek.Sunday);
            var weekEnd = MonthDate.PlusMonths(1).PlusDays(-1).GetWeekEnd(IsoDayOfWeek.Saturday);
            // The delay task and token are handed to the cache service together with the child,
            // roll, time zone and range.
            await _rollAvailabilityCacheService.GetAsync(delayTask, ChildId, RollId, ServiceDateTimeZone, weekStart, weekEnd, cancellationToken);
        }

        /// <summary>
        /// WeekViewModels is only set in Prepare, so Tick expects Prepare to have run.
        /// </summary>
        private void Tick(ZonedDateTime serviceZonedDateTime)
        {
            foreach (var weekViewModel in WeekViewModels)
            {
                weekViewModel.TickCommand.Execute(serviceZonedDateTime);
            }
        }

        public override void Prepare(CalendarParameters calendarParameters)
        {
            base.Prepare(calendarParameters);
            MonthDate = calendarParameters.MonthDate;
            var weekStart = MonthDate.GetWeekStart(IsoDayOfWeek.Sunday);
            var weekEnd = MonthDate.PlusWeeks(5); // We have to go 6 weeks to ensure that the 5th week of the month is also included (yes, some months have 5 weeks)
            var weekViewModels = new ObservableCollection<WeekViewModel>();
            // Stepping one week at a time from weekStart while not past MonthDate plus five weeks
            // gives six rows when weekStart is MonthDate itself or falls within the six days
            // before it.
            for (var weekDate = weekStart; weekDate <= weekEnd; weekDate = weekDate.PlusWeeks(1))
            {
                weekViewModels.Add(GetWeekViewModel(weekDate));
            }

            // The full collection is assigned once, so a single property notification covers all
            // rows.
            WeekViewModels = weekViewModels;
        }

        /// <summary>
        /// Each week gets its own WeekViewModel, which shares this page's messenger and cache and
        /// is prepared at once with the month, its start date and the inherited settings.
        /// </summary>
        private WeekViewModel GetWeekViewModel(LocalDate weekDate)
        {
            var weekViewModel = new WeekViewModel(_messenger, _rollAvailabilityCacheService);
            var weekCalendarParameters = new WeekViewModel.CalendarParameters
            {
                MonthDate = MonthDate,
                WeekDate = weekDate,
            };

            var baseCalendarParameters = ApplyBaseCalendarParameters(weekCalendarParameters);

            weekViewModel.Prepare(baseCalendarParameters);
            return weekViewModel;
        }

        /// <summary>
        /// Per-page parameters: the month to display, alongside the inherited base settings.
        /// </summary>
        public sealed class CalendarParameters : BaseCalendarParameters
        {
            public LocalDate MonthDate { get; set; }
        }
    }
}
