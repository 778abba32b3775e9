/*
 * Holds the shared calendar settings for an enrolment view model and moves them between view
 * models through parameter objects. Prepare copies every value of an incoming
 * BaseCalendarParameters subclass into protected properties, and each property raises a change
 * notification only when its value actually changes. ApplyBaseCalendarParameters works the other
 * way, writing the current values into another parameters object so that a derived view model can
 * prepare a child with the same settings. GetServiceZonedDateTime reads the clock in the service's
 * time zone, so Prepare must run before it is called.
 */
using System;
using Enhanced.Mobile.Forms.Dto;
using NodaTime;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    /// <summary>
    /// The type parameter is tied to the nested BaseCalendarParameters of this same generic class.
    /// Each concrete view model therefore declares its own parameters subclass, as
    /// CalendarViewModel.CalendarParameters does, and Prepare receives exactly that type.
    /// </summary>
    public abstract class CalendarParametersViewModel<TCalendarParameters> : InitializeViewModel<TCalendarParameters>
        where TCalendarParameters : CalendarParametersViewModel<TCalendarParameters>.BaseCalendarParameters
    {
        #region Fields

        /// <summary>
        /// These are backing fields for the properties below. They are written only through those
        /// properties, so every change passes the equality check and the notification.
        /// </summary>
        private int _childId;
        private string _childName;
        private int _rollId;
        private string _rollName;
        /// <summary>
        /// The service's DateTimeZone comes in with the parameters and decides which local date and
        /// time GetServiceZonedDateTime reports.
        /// </summary>
        private DateTimeZone _serviceDateTimeZone;
        private string _serviceName;
        /// <summary>
        /// This field and the booking fields after it are stored and passed on unchanged; no method
        /// in this class reads them to make a decision.
        /// </summary>
        private int _casualBookingCancellationNoticePeriod;
        private CasualBookingTimeRestrictionType _timeRestrictionType;
        private TimeSpan? _disallowedAfterTime;
        private int? _disallowedDaysBefore;
        private int? _disallowedHoursBefore;
        private int? _disallowedMinutesBefore;
        private int? _futureWeeksLimit;
        private string _casualTermsAndConditions;
        private TimeSpan? _openFrom;
        private bool _showAvailablePlaces;
        private bool _isCasualBookingEnabled;
        private int _permanentBookingCancellationNoticePeriod;
        private bool _permanentBookingAllowCancellation;
        private string _permanentTermsAndConditions;
        private int? _selectedYear;
        private int? _selectedMonth;
        private int? _selectedDay;

        #endregion

        #region Properties

        /// <summary>
        /// Each setter skips both the assignment and the notification when the new value equals the
        /// old one. For example, if Prepare is called twice with the same ChildId of 7, the ChildId
        /// notification is raised only the first time.
        /// </summary>
        protected int ChildId
        {
            get => _childId;
            private set
            {
                if (_childId == value) return;
                _childId = value;
                RaisePropertyChanged(() => ChildId);
            }
        }

        /// <summary>
        /// Strings compare ordinally, so a value that differs only in case counts as a change,
        /// while null against null counts as no change.
        /// </summary>
        protected string ChildName
        {
            get => _childName;
            private set
            {
                if (string.Equals(_childName, value, StringComparison.Ordinal)) return;
                _childName = value;
                RaisePropertyChanged(() => ChildName);
            }
        }

        protected int RollId
        {
            get => _rollId;
            private set
            {
                if (_rollId == value) return;
                _rollId = value;
                RaisePropertyChanged(() => RollId);
            }
        }

        protected string RollName
        {
            get => _rollName;
            private set
            {
                if (string.Equals(_rollName, value, StringComparison.Ordinal)) return;
                _rollName = value;
                RaisePropertyChanged(() => RollName);
            }
        }

        /// <summary>
        /// Unlike the properties above, this setter is not private, so derived view models may
        /// replace the zone, and GetServiceZonedDateTime uses the new zone on its next call. The
        /// static Equals handles null on either side, so clearing a set zone to null still
        /// notifies.
        /// </summary>
        protected DateTimeZone ServiceDateTimeZone
        {
            get => _serviceDateTimeZone;
            set
            {
                if (Equals(_serviceDateTimeZone, value)) return;
                _serviceDateTimeZone = value;
                RaisePropertyChanged(() => ServiceDateTimeZone);
            }
        }

        protected string ServiceName
        {
            get => _serviceName;
            private set
            {
                if (string.Equals(_serviceName, value, StringComparison.Ordinal)) return;
                _serviceName = value;
                RaisePropertyChanged(() => ServiceName);
            }
        }

        protected int CasualBookingCancellationNoticePeriod
        {
            get => _casualBookingCancellationNoticePeriod;
            private set
            {
                if (_casualBookingCancellationNoticePeriod == value) return;
                _casualBookingCancellationNoticePeriod = value;
                RaisePropertyChanged(() => CasualBookingCancellationNoticePeriod);
            }
        }

        protected CasualBookingTimeRestrictionType TimeRestrictionType
        {
            get => _timeRestrictionType;
            private set
            {
                if (_timeRestrictionType == value) return;
                _timeRestrictionType = value;
                RaisePropertyChanged(() => TimeRestrictionType);
            }
        }

        /// <summary>
        /// Nullable comparisons use lifted equality. Null equals null, but null against a value
        /// such as 0 is a change and notifies.
        /// </summary>
        protected TimeSpan? DisallowedAfterTime
        {
            get => _disallowedAfterTime;
            private set
            {
                if (_disallowedAfterTime == value) return;
                _disallowedAfterTime = value;
                RaisePropertyChanged(() => DisallowedAfterTime);
            }
        }

        protected int? DisallowedDaysBefore
        {
            get => _disallowedDaysBefore;
            private set
            {
                if (_disallowedDaysBefore == value) return;
                _disallowedDaysBefore = value;
                RaisePropertyChanged(() => DisallowedDaysBefore);
            }
        }

        protected int? DisallowedHoursBefore
        {
            get => _disallowedHoursBefore;
            private set
            {
                if (_disallowedHoursBefore == value) return;
                _disallowedHoursBefore = value;
                RaisePropertyChanged(() => DisallowedHoursBefore);
            }
        }

        protected int? DisallowedMinutesBefore
        {
            get => _disallowedMinutesBefore;
            private set
            {
                if (_disallowedMinutesBefore == value) return;
                _disallowedMinutesBefore = value;
                RaisePropertyChanged(() => DisallowedMinutesBefore);
            }
        }

        protected int? FutureWeeksLimit
        {
            get => _futureWeeksLimit;
            private set
            {
                if (_futureWeeksLimit == value) return;
                _futureWeeksLimit = value;
                RaisePropertyChanged(() => FutureWeeksLimit);
            }
        }

        protected string CasualTermsAndConditions
        {
            get => _casualTermsAndConditions;
            private set
            {
                if (string.Equals(_casualTermsAndConditions, value, StringComparison.Ordinal)) return;
                _casualTermsAndConditions = value;
                RaisePropertyChanged(() => CasualTermsAndConditions);
            }
        }

        protected TimeSpan? OpenFrom
        {
            get => _openFrom;
            private set
            {
                if (_openFrom == value) return;
                _openFrom = value;
                RaisePropertyChanged(() => OpenFrom);
            }
        }

        /// <summary>
        /// From here on the setters are not private, so derived view models can change these values
        /// after Prepare. Those changes flow out to child parameters through
        /// ApplyBaseCalendarParameters.
        /// </summary>
        protected bool ShowAvailablePlaces
        {
            get => _showAvailablePlaces;
            set
            {
                if (_showAvailablePlaces == value) return;
                _showAvailablePlaces = value;
                RaisePropertyChanged(() => ShowAvailablePlaces);
            }
        }

        protected bool IsCasualBookingEnabled
        {
            get => _isCasualBookingEnabled;
            set
            {
                if (_isCasualBookingEnabled == value) return;
                _isCasualBookingEnabled = value;
                RaisePropertyChanged(() => IsCasualBookingEnabled);
            }
        }

        protected int PermanentBookingCancellationNoticePeriod
        {
            get => _permanentBookingCancellationNoticePeriod;
            set
            {
                if (_permanentBookingCancellationNoticePeriod == value) return;
                _permanentBookingCancellationNoticePeriod = value;
                RaisePropertyChanged(() => PermanentBookingCancellationNoticePeriod);
            }
        }

        protected bool PermanentBookingAllowCancellation
        {
            get => _permanentBookingAllowCancellation;
            set
            {
                if (_permanentBookingAllowCancellation == value) return;
                _permanentBookingAllowCancellation = value;
                RaisePropertyChanged(() => PermanentBookingAllowCancellation);
            }
        }

        protected string PermanentTermsAndConditions
        {
            get => _permanentTermsAndConditions;
            set
            {
                if (string.Equals(_permanentTermsAndConditions, value, StringComparison.Ordinal)) return;
                _permanentTermsAndConditions = value;
                RaisePropertyChanged(() => PermanentTermsAndConditions);
            }
        }

        /// <summary>
        /// The selected year, month and day are independent nullables, and nothing here checks that
        /// together they form a valid date. CalendarViewModel.Initialize treats a null month as no
        /// selection.
        /// </summary>
        protected int? SelectedYear
        {
            get => _selectedYear;
            set
            {
                if (_selectedYear == value) return;
                _selectedYear = value;
                RaisePropertyChanged(() => SelectedYear);
            }
        }

        protected int? SelectedMonth
        {
            get => _selectedMonth;
            set
            {
                if (_selectedMonth == value) return;
                _selectedMonth = value;
                RaisePropertyChanged(() => SelectedMonth);
            }
        }

        protected int? SelectedDay
        {
            get => _selectedDay;
            set
            {
                if (_selectedDay == value) return;
                _selectedDay = value;
                RaisePropertyChanged(() => SelectedDay);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies each incoming value in turn, so anything bound to these properties sees one
        /// notification for each value that differs from its current state. calendarParameters must
        /// not be null, because the first read would throw.
        /// </summary>
        public override void Prepare(TCalendarParameters calendarParameters)
        {
            // ChildId and RollId are set near the start. CalendarViewModel depends on both being
            // in place when it clears its cache right after base.Prepare.
            ChildId = calendarParameters.ChildId;
            ChildName = calendarParameters.ChildName;
            RollId = calendarParameters.RollId;
            RollName = calendarParameters.RollName;
            ServiceDateTimeZone = calendarParameters.ServiceDateTimeZone;
            ServiceName = calendarParameters.ServiceName;
            CasualBookingCancellationNoticePeriod = calendarParameters.CasualBookingCancellationNoticePeriod;
            TimeRestrictionType = calendarParameters.TimeRestrictionType;
            DisallowedAfterTime = calendarParameters.DisallowedAfterTime;
            DisallowedDaysBefore = calendarParameters.DisallowedDaysBefore;
            DisallowedHoursBefore = calendarParameters.DisallowedHoursBefore;
            DisallowedMinutesBefore = calendarParameters.DisallowedMinutesBefore;
            FutureWeeksLimit = calendarParameters.FutureWeeksLimit;
            CasualTermsAndConditions = calendarParameters.CasualTermsAndConditions;
            OpenFrom = calendarParameters.OpenFrom;
            ShowAvailablePlaces = calendarParameters.ShowAvailablePlaces;
            IsCasualBookingEnabled = calendarParameters.IsCasualBookingEnabled;
            PermanentBookingAllowCancellation = calendarParameters.PermanentBookingAllowCancellation;
            PermanentBookingCancellationNoticePeriod = calendarParameters.PermanentBookingCancellationNoticePeriod;
            PermanentTermsAndConditions = calendarParameters.PermanentTermsAndConditions;
            SelectedYear = calendarParameters.SelectedYear;
            SelectedMonth = calendarParameters.SelectedMonth;
            SelectedDay = calendarParameters.SelectedDay;
        }

        /// <summary>
        /// Writes every current value into the given parameters object and returns that same
        /// instance. The constraint accepts the parameters of any view model built on this class,
        /// which is how CalendarViewModel hands its settings to each MonthViewModel. Values that
        /// the target subclass adds, such as a month date, are left exactly as the caller set them.
        /// </summary>
        protected TBaseCalendarParameters ApplyBaseCalendarParameters<TBaseCalendarParameters>(
            TBaseCalendarParameters baseCalendarParameters)
            where TBaseCalendarParameters : CalendarParametersViewModel<TBaseCalendarParameters>.BaseCalendarParameters
        {
            baseCalendarParameters.ChildId = ChildId;
            baseCalendarParameters.ChildName = ChildName;
            baseCalendarParameters.RollId = RollId;
            baseCalendarParameters.RollName = RollName;
            baseCalendarParameters.ServiceDateTimeZone = ServiceDateTimeZone;
            baseCalendarParameters.ServiceName = ServiceName;
            baseCalendarParameters.CasualBookingCancellationNoticePeriod = CasualBookingCancellationNoticePeriod;
            baseCalendarParameters.TimeRestrictionType = TimeRestrictionType;
            baseCalendarParameters.DisallowedAfterTime = DisallowedAfterTime;
            baseCalendarParameters.DisallowedDaysBefore = DisallowedDaysBefore;
            baseCalendarParameters.DisallowedHoursBefore = DisallowedHoursBefore;
            baseCalendarParameters.DisallowedMinutesBefore = DisallowedMinutesBefore;
            baseCalendarParameters.FutureWeeksLimit = FutureWeeksLimit;
            baseCalendarParameters.CasualTermsAndConditions = CasualTermsAndConditions;
            baseCalendarParameters.OpenFrom = OpenFrom;
            baseCalendarParameters.ShowAvailablePlaces = ShowAvailablePlaces;
            baseCalendarParameters.IsCasualBookingEnabled = IsCasualBookingEnabled;
            baseCalendarParameters.PermanentBookingAllowCancellation = PermanentBookingAllowCancellation;
            baseCalendarParameters.PermanentBookingCancellationNoticePeriod = PermanentBookingCancellationNoticePeriod;
            baseCalendarParameters.PermanentTermsAndConditions = PermanentTermsAndConditions;
            baseCalendarParameters.SelectedYear = SelectedYear;
            baseCalendarParameters.SelectedMonth = SelectedMonth;
            baseCalendarParameters.SelectedDay = SelectedDay;
            // Returning the argument lets GetMonthViewModel pass the filled object straight to
            // Prepare.
            return baseCalendarParameters;
        }

        /// <summary>
        /// Reads SystemClock on each call and converts the instant to the service's zone, so the
        /// result follows the service's local calendar rather than the device's. Two calls can land
        /// on different instants, which is why CalendarViewModel reuses one value across months.
        /// ServiceDateTimeZone must already be set.
        /// </summary>
        protected ZonedDateTime GetServiceZonedDateTime()
        {
            return SystemClock.Instance.GetCurrentInstant().InZone(ServiceDateTimeZone);
        }

        #endregion

        #region Parameters

        /// <summary>
        /// This plain settable carrier is passed into Prepare and filled by
        /// ApplyBaseCalendarParameters. It is abstract so that each view model supplies its own
        /// concrete subclass as TCalendarParameters.
        /// </summary>
        public abstract class BaseCalendarParameters
        {
            #region Properties

            public int ChildId { get; set; }

            public string ChildName { get; set; }

            public int RollId { get; set; }

            public string RollName { get; set; }

            public string ServiceName { get; set; }

            public DateTimeZone ServiceDateTimeZone { get; set; }

            public int CasualBookingCancellationNoticePeriod { get; set; }

            public CasualBookingTimeRestrictionType TimeRestrictionType { get; set; }

            public TimeSpan? DisallowedAfterTime { get; set; }

            public int? DisallowedDaysBefore { get; set; }

            public int? DisallowedHoursBefore { get; set; }

            public int? DisallowedMinutesBefore { get; set; }

            public int? FutureWeeksLimit { get; set; }

            public string CasualTermsAndConditions { get; set; }

            public TimeSpan? OpenFrom { get; set; }

            public bool ShowAvailablePlaces { get; set; }

            public bool IsCasualBookingEnabled { get; set; }

            public int PermanentBookingCancellationNoticePeriod { get; set; }

            public bool PermanentBookingAllowCancellation { get; set; }

            public string PermanentTermsAndConditions { get; set; }

            public int? SelectedYear { get; set; }

            public int? SelectedMonth { get; set; }

            public int? SelectedDay { get; set; }

            #endregion
        }

        #endregion
    }
}
