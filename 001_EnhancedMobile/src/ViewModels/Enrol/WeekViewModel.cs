/*
 * Builds one calendar row: Prepare creates seven DayViewModels, each given its own date, the month
 * being displayed and the base calendar parameters, and each sharing this week's messenger and
 * availability cache. TickCommand fans a service-zone time out to every day's own TickCommand.
 * Prepare must run before any tick, because Tick walks DayViewModels.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Enhanced.Mobile.Infrastructure;
using MvvmCross.Plugin.Messenger;
using NodaTime;
using IRollAvailabilityCacheService = Enhanced.Mobile.Contracts.IRollAvailabilityCacheService;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    /// <summary>
    /// One row of the month grid: the seven days from WeekDate on, each told which month it is
    /// shown in.
    /// </summary>
    public sealed class WeekViewModel : CalendarParametersViewModel<WeekViewModel.CalendarParameters>
    {
        private readonly IMvxMessenger _messenger;
        private readonly IRollAvailabilityCacheService _rollAvailabilityCacheService;
        private ObservableCollection<DayViewModel> _dayViewModels;

        public WeekViewModel(
            IMvxMessenger messenger,
            IRollAvailabilityCacheService rollAvailabilityCacheService)
        {
            _messenger = messenger;
            _rollAvailabilityCacheService = rollAvailabilityCacheService;
            // Created once per week; its parameter is the current time in the service's zone.
            TickCommand = new DelegateCommand<ZonedDateTime>(Tick);
        }

        public ICommand TickCommand { get; }

        public ObservableCollection<DayViewModel> DayViewModels
        {
            get { return _dayViewModels; }
            private set
            {
                if (Equals(_dayViewModels, value)) return;
                _dayViewModels = value;
                RaisePropertyChanged(nameof(DayViewModels));
            }
        }

        private void Tick(ZonedDateTime serviceZonedDateTime)
        {
            // Needs Prepare to have run: before that DayViewModels is null and this loop would
            // throw.
            foreach (var dayViewModel in DayViewModels)
            {
                dayViewModel.TickCommand.Execute(serviceZonedDateTime);
            }
        }

        public override void Prepare(CalendarParameters calendarParameters)
        {
            // Runs first; the days built below then get their base parameters through
            // ApplyBaseCalendarParameters.
            base.Prepare(calendarParameters);
            var dayViewModels = new ObservableCollection<DayViewModel>();
            // Half-open range ending at WeekDate plus one week, so exactly seven days. If WeekDate
            // is the 29th of a 30-day month, the row holds the 29th, the 30th and the 1st to 5th
            // of the next month, all with the same MonthDate.
            for (var date = calendarParameters.WeekDate; date < calendarParameters.WeekDate.PlusWeeks(1); date = date.PlusDays(1))
            {
                dayViewModels.Add(GetDayViewModel(date, calendarParameters.MonthDate));
            }

            // Filled as a local collection and assigned once, so bound views get one
            // PropertyChanged for the whole row instead of seven collection changes.
            DayViewModels = dayViewModels;
        }

        private DayViewModel GetDayViewModel(LocalDate date, LocalDate monthDate)
        {
            // Created with new rather than resolved, so each day is handed this week's messenger
            // and cache instances.
            var dayViewModel = new DayViewModel(_messenger, _rollAvailabilityCacheService);
            var dayCalendarParameters = new DayViewModel.CalendarParameters
            {
                Date = date,
                MonthDate = monthDate,
            };

            var baseCalendarParameters = ApplyBaseCalendarParameters(dayCalendarParameters);

            // The day is prepared with what ApplyBaseCalendarParameters returns, not with
            // dayCalendarParameters itself.
            dayViewModel.Prepare(baseCalendarParameters);
            return dayViewModel;
        }

        public sealed class CalendarParameters : BaseCalendarParameters
        {
            public LocalDate MonthDate { get; set; }

            public LocalDate WeekDate { get; set; }
        }
    }
}
