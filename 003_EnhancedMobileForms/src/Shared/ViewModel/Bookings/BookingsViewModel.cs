/*
 * Shows one family's bookings at one centre. Initialise takes the centre. PrepareAsync reads the
 * bookings around the displayed month and then the centre's phone number. The calendar binds to
 * BookingDays and the day list binds to SelectedDayBookings, and every finished read rebuilds both
 * from the shared _rollBookings list. Moving DisplayDate or SelectedDate outside the range already
 * read starts a new read through RefreshRollBookingsCommand. Marking a booking absent opens a
 * confirmation screen as a modal, and this view model hears of a kept absence only through the
 * messaging-centre message it subscribes to, after which it reads again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Messaging.Models;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Forms.Shared.Parameters.Bookings;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Bookings
{
    /// <summary>
    /// A family's bookings at one centre on a month or week calendar, and the selected day's
    /// bookings with what the parent may do about each. Bookings are read a displayed month at a
    /// time.
    /// </summary>
    public class BookingsViewModel : IViewModel<SelectedFamilyServiceParameter>, IPrepareViewModel, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;
        private readonly IXamarinFormsDevice _device;
        private readonly IAnalyticsReporter _analyticsReporter;
        private readonly IMessagingCenter _messagingCenter;

        private FamilyServiceModel _centre;
        /// <summary>
        /// The last shown read's bookings, from which both BookingDays and SelectedDayBookings are
        /// built. A null list from the service is replaced by an empty one, so this is never null.
        /// </summary>
        private IList<RollBookingDto> _rollBookings = new List<RollBookingDto>();
        /// <summary>
        /// _loadedFrom and _loadedTo bound the range of the last read that reached the screen. Both
        /// are null until the first read lands.
        /// </summary>
        private DateTime? _loadedFrom;
        private DateTime? _loadedTo;
        /// <summary>
        /// Counts started reads. Each read keeps its own number, and only a read whose number still
        /// equals this may touch the screen state.
        /// </summary>
        private int _lastLoad;

        private string _pageTitle;
        private DateTime _displayDate = DateTime.Today;
        private DateTime _selectedDate = DateTime.Today;
        private CalendarViewMode _calendarMode = CalendarViewMode.Month;
        private ObservableCollection<Appointment> _bookingDays = new ObservableCollection<Appointment>();
        private ObservableCollection<RollBookingModel> _selectedDayBookings = new ObservableCollection<RollBookingModel>();
        private bool _parentActionButtonsEnabled;
        private string _centreContactNumber;
        private bool _isLoading;
        private bool _hasError;
        private string _errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public BookingsViewModel(
            IParentsService parentsService,
            INavigationService navigationService,
            IXamarinFormsDevice device,
            IAnalyticsReporter analyticsReporter,
            IMessagingCenter messagingCenter)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;
            _device = device;
            _analyticsReporter = analyticsReporter;
            _messagingCenter = messagingCenter;

            // Each command wraps an async method in an async lambda, so Execute returns before the
            // work ends.
            MarkAbsentCommand = new Command<RollBookingModel>(async booking => await MarkAbsent(booking));
            ContactCentreCommand = new Command(ContactCentre);
            RefreshRollBookingsCommand = new Command(async () => await LoadRollBookings());

            // The confirmation screen asks for a refresh once the absence is kept.
            _messagingCenter.Subscribe<MarkAbsentConfirmationMessage>(this, MessengerKeys.ChildMarkedAbsent, async message =>
            {
                // A message without Refresh set is ignored.
                if (message.Refresh)
                {
                    await LoadRollBookings();
                }
            });
        }

        public string PageTitle
        {
            get => _pageTitle;
            private set
            {
                if (string.Equals(_pageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The month or week the calendar shows. Moving it outside the bookings read so far reads
        /// the bookings around it.
        /// </summary>
        public DateTime DisplayDate
        {
            get => _displayDate;
            set
            {
                if (_displayDate == value)
                {
                    return;
                }

                _displayDate = value;
                OnPropertyChanged();

                // _centre is null until Initialise, so a date change before then only moves the
                // calendar. The read is started without awaiting it, and LoadRollBookings reads
                // DisplayDate itself to pick the month.
                if (_centre != null && !IsLoaded(value))
                {
                    RefreshRollBookingsCommand.Execute(null);
                }
            }
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                if (_selectedDate == value)
                {
                    return;
                }

                _selectedDate = value;
                OnPropertyChanged();

                if (_centre != null && !IsLoaded(value))
                {
                    // Showing the selected day reads its bookings.
                    DisplayDate = value;
                }

                // This runs at once on the bookings held now. For a day outside the read range the
                // list is usually empty until the read started above finishes and calls this
                // method again.
                ShowSelectedDayBookings();
            }
        }

        public CalendarViewMode CalendarMode
        {
            get => _calendarMode;
            set
            {
                if (_calendarMode == value)
                {
                    return;
                }

                _calendarMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// One calendar mark per booking, in the legend's colour for its status.
        /// </summary>
        public ObservableCollection<Appointment> BookingDays
        {
            get => _bookingDays;
            private set
            {
                if (Equals(_bookingDays, value))
                {
                    return;
                }

                _bookingDays = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<RollBookingModel> SelectedDayBookings
        {
            get => _selectedDayBookings;
            private set
            {
                if (Equals(_selectedDayBookings, value))
                {
                    return;
                }

                _selectedDayBookings = value;
                OnPropertyChanged();
            }
        }

        public bool ParentActionButtonsEnabled
        {
            get => _parentActionButtonsEnabled;
            private set
            {
                if (_parentActionButtonsEnabled == value)
                {
                    return;
                }

                _parentActionButtonsEnabled = value;
                OnPropertyChanged();
            }
        }

        public string CentreContactNumber
        {
            get => _centreContactNumber;
            private set
            {
                if (string.Equals(_centreContactNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                _centreContactNumber = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public bool HasError
        {
            get => _hasError;
            private set
            {
                if (_hasError == value)
                {
                    return;
                }

                _hasError = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            private set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        public ICommand MarkAbsentCommand { get; }

        public ICommand ContactCentreCommand { get; }

        public ICommand RefreshRollBookingsCommand { get; }

        /// <summary>
        /// Must run before PrepareAsync and before any date change that should read, because every
        /// read uses _centre's provider, service and family ids.
        /// </summary>
        public void Initialise(SelectedFamilyServiceParameter parameters)
        {
            _centre = parameters.Centre;
            PageTitle = _centre.Service.ServiceName;
        }

        public bool CanPrepare()
        {
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            // LoadRollBookings catches its own failures, so the centre's number is still read when
            // the bookings fail.
            await LoadRollBookings();

            try
            {
                var centre = await _parentsService.GetCentre(_centre.Service.ProviderId, _centre.Service.ServiceId, CancellationToken.None);
                CentreContactNumber = centre.Phone;
            }
            catch (Exception)
            {
                // Without the centre's number Contact Centre does nothing; the bookings still show.
            }
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        /// <summary>
        /// Reads the bookings of the displayed month, padded by a week on each side so that a
        /// week shown across two months is covered too.
        /// </summary>
        private async Task LoadRollBookings()
        {
            // For a display date in March, firstOfMonth is 1 March, from is seven days earlier in
            // late February, and to is 7 April. So every week the month view can show, including
            // one starting in February or ending in April, is read at once.
            var firstOfMonth = new DateTime(DisplayDate.Year, DisplayDate.Month, 1);
            var from = firstOfMonth.AddDays(-7);
            var to = firstOfMonth.AddMonths(1).AddDays(6);
            // Reads can overlap (the first read and a swipe); only the last one started is shown,
            // and only while the calendar still shows a date it covers.
            var load = ++_lastLoad;

            try
            {
                IsLoading = true;
                HasError = false;

                var rollBookingDetails = await _parentsService.GetRollBookingsForFamilies(from, to,
                    _centre.Service.ProviderId, _centre.Service.ServiceId, _centre.Family.FamilyId, CancellationToken.None);
                // A stale result is dropped without changing any state. The date check also drops
                // a read that is still the newest but whose range no longer holds the date the
                // calendar shows.
                if (load != _lastLoad || DisplayDate.Date < from || DisplayDate.Date > to)
                {
                    return;
                }

                _rollBookings = rollBookingDetails.RollBookings ?? new List<RollBookingDto>();
                // The range is recorded only here, after a read reaches the screen, so IsLoaded
                // reflects what is shown, not what was requested.
                _loadedFrom = from;
                _loadedTo = to;
                ParentActionButtonsEnabled = rollBookingDetails.ParentActionButtonsEnabled;

                // A new collection is built so the calendar gets one property change. A booking
                // with status Absent gets the Absent colour and every other status the Booked
                // colour. A day with several bookings gets several marks.
                BookingDays = new ObservableCollection<Appointment>(_rollBookings.Select(booking => new Appointment
                {
                    StartDate = booking.Date.Date,
                    EndDate = booking.Date.Date,
                    Color = booking.BookingStatus == BookingStatus.Absent
                        ? GlobalResources.Current.Absent
                        : GlobalResources.Current.Booked
                }));
                // The selected day's bookings may have just arrived, so its list is rebuilt.
                ShowSelectedDayBookings();
            }
            catch (Exception)
            {
                // Only the newest read reports an error, so a failed older read cannot flag a
                // screen that a later read fills. The bookings already shown stay in place.
                if (load == _lastLoad)
                {
                    ErrorMessage = AppResources.Bookings_ErrorMessage;
                    HasError = true;
                }
            }
            finally
            {
                // An older read finishing must not clear the spinner of a newer read that is still
                // running.
                if (load == _lastLoad)
                {
                    IsLoading = false;
                }
            }
        }

        private bool IsLoaded(DateTime date)
        {
            // The comparisons are lifted to nullable DateTime and give false while the bounds are
            // null, so before any read every date counts as not loaded. The bounds are inclusive:
            // in the March example, 7 April counts as loaded and 8 April does not.
            return date.Date >= _loadedFrom && date.Date <= _loadedTo;
        }

        private void ShowSelectedDayBookings()
        {
            // Matches on the calendar day only, ignoring the time of day, and lists several
            // children booked on one day by first name.
            SelectedDayBookings = new ObservableCollection<RollBookingModel>(_rollBookings
                .Where(booking => booking.Date.Date == SelectedDate.Date)
                .OrderBy(booking => booking.FirstName)
                .Select(booking => new RollBookingModel(booking)));
        }

        private async Task MarkAbsent(RollBookingModel booking)
        {
            // A null command parameter does nothing.
            if (booking == null)
            {
                return;
            }

            // The tap is reported before the modal opens. This screen's list changes only when the
            // confirmation screen sends its refresh message.
            _analyticsReporter.ReportEvent(AnalyticsEventNames.MarkAbsentTapped);

            await _navigationService.PushModalAsync<MarkAbsentConfirmationViewModel, MarkAbsentConfirmationParameters>(
                new MarkAbsentConfirmationParameters
                {
                    RollBookingDto = booking.RollBooking,
                    Centre = _centre
                });
        }

        private void ContactCentre()
        {
            // Blank until PrepareAsync has read the centre, and it stays blank if that read
            // failed.
            if (string.IsNullOrWhiteSpace(CentreContactNumber))
            {
                return;
            }

            // Spaces are stripped, so "02 1234 5678" is opened as tel:0212345678.
            _device.OpenUri(new Uri($"tel:{CentreContactNumber.Replace(" ", string.Empty)}"));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Every setter calls this only after its value really changed. The caller's member
            // name becomes the property name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
