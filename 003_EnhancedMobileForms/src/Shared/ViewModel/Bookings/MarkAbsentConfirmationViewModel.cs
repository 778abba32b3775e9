/*
 * Confirms and sends one absence. Initialise takes the booking and the centre. MarkAbsentCommand
 * calls the parents service with the provider, service, family and booking ids. The outcome is
 * shown through the popup properties, which are all set before PopupIsOpen turns true. On success
 * the confirmation buttons hide and a ChildMarkedAbsent message asks the bookings screen to read
 * again. On failure the buttons stay, so the parent can try again. Cancel closes the modal without
 * calling the service.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Messaging.Models;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters.Bookings;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Bookings
{
    /// <summary>
    /// Asks the parent to confirm marking one booking absent, marks it, and shows the outcome in a
    /// popup. A kept absence tells the bookings screen to refresh.
    /// </summary>
    public class MarkAbsentConfirmationViewModel : IViewModel<MarkAbsentConfirmationParameters>, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;
        private readonly IMessagingCenter _messagingCenter;

        /// <summary>
        /// _rollBooking and _centre are set by Initialise. MarkAbsent must not run before that, as
        /// it reads both.
        /// </summary>
        private RollBookingDto _rollBooking;
        private FamilyServiceModel _centre;
        private string _childAndRollName;
        private bool _showConfirmationOptions = true;
        private bool _isLoading;
        private bool _hasError;
        private bool _popupIsOpen;
        private string _popupIcon;
        private string _popupTitle;
        private string _popupText;
        private string _popupButtonCloseText;

        public event PropertyChangedEventHandler PropertyChanged;

        public MarkAbsentConfirmationViewModel(IParentsService parentsService, INavigationService navigationService, IMessagingCenter messagingCenter)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;
            _messagingCenter = messagingCenter;

            MarkAbsentCommand = new Command(async () => await MarkAbsent());
            CancelButtonCommand = new Command(async () => await _navigationService.PopModalAsync(CancellationToken.None));
        }

        public string PageTitle => "Mark Absent";

        public string ChildAndRollName
        {
            get => _childAndRollName;
            private set
            {
                if (string.Equals(_childAndRollName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _childAndRollName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keep Session and Mark Absent show until the absence is kept.
        /// </summary>
        public bool ShowConfirmationOptions
        {
            get => _showConfirmationOptions;
            private set
            {
                if (_showConfirmationOptions == value)
                {
                    return;
                }

                _showConfirmationOptions = value;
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

        /// <summary>
        /// Settable so the page can close the error popup.
        /// </summary>
        public bool PopupIsOpen
        {
            get => _popupIsOpen;
            set
            {
                if (_popupIsOpen == value)
                {
                    return;
                }

                _popupIsOpen = value;
                OnPropertyChanged();
            }
        }

        public string PopupIcon
        {
            get => _popupIcon;
            private set
            {
                if (string.Equals(_popupIcon, value, StringComparison.Ordinal))
                {
                    return;
                }

                _popupIcon = value;
                OnPropertyChanged();
            }
        }

        public string PopupTitle
        {
            get => _popupTitle;
            private set
            {
                if (string.Equals(_popupTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _popupTitle = value;
                OnPropertyChanged();
            }
        }

        public string PopupText
        {
            get => _popupText;
            private set
            {
                if (string.Equals(_popupText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _popupText = value;
                OnPropertyChanged();
            }
        }

        public string PopupButtonCloseText
        {
            get => _popupButtonCloseText;
            private set
            {
                if (string.Equals(_popupButtonCloseText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _popupButtonCloseText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A fixed localised string. Being get-only, it never raises a change.
        /// </summary>
        public string PopupButtonTryAgain => AppResources.MarkAbsent_ErrorMessageButtonTextTryAgain;

        public ICommand MarkAbsentCommand { get; }

        public ICommand CancelButtonCommand { get; }

        public void Initialise(MarkAbsentConfirmationParameters parameters)
        {
            _rollBooking = parameters.RollBookingDto;
            _centre = parameters.Centre;
            // A first name A and a roll name R show as "A (R)".
            ChildAndRollName = $"{_rollBooking.FirstName} ({_rollBooking.RollName})";
        }

        private async Task MarkAbsent()
        {
            try
            {
                IsLoading = true;
                // Closed first so a popup from an earlier failed try goes away while retrying. It
                // also makes setting it true at the end a real change that notifies the page.
                PopupIsOpen = false;

                // Any exception from this call lands in the catch, and none of the success steps
                // below run.
                await _parentsService.MarkAbsent(_centre.Service.ProviderId, _centre.Service.ServiceId, _centre.Family.FamilyId,
                    _rollBooking.RollBookingId);

                // HasError is reset only on success, so after a failed try it stays true until a
                // later try succeeds.
                HasError = false;
                // Hiding Keep Session and Mark Absent stops the same booking being sent a second
                // time from this screen.
                ShowConfirmationOptions = false;
                PopupIcon = FontAwesomeSolidCodes.Current.Check_circle;
                PopupTitle = AppResources.MarkAbsent_SuccessMessageTitle;
                PopupText = AppResources.MarkAbsent_SuccessMessage;
                PopupButtonCloseText = AppResources.MarkAbsent_SuccessMessageButtonTextClose;

                // Sent after the popup texts are set. The bookings screen reads again because
                // Refresh is true.
                _messagingCenter.Send(new MarkAbsentConfirmationMessage { Refresh = true }, MessengerKeys.ChildMarkedAbsent);
            }
            catch (Exception)
            {
                // ShowConfirmationOptions is left as it is, so after a failure Mark Absent can be
                // pressed again.
                HasError = true;
                PopupIcon = FontAwesomeSolidCodes.Current.Exclamation_circle;
                PopupTitle = AppResources.MarkAbsent_ErrorMessageTitle;
                PopupText = AppResources.MarkAbsent_ErrorMessage;
                PopupButtonCloseText = AppResources.MarkAbsent_ErrorMessageButtonTextClose;
            }
            finally
            {
                // The spinner stops before the popup opens, on both paths.
                IsLoading = false;
            }

            // Outside the try, so the popup opens after success and failure alike, once its icon
            // and texts are in place.
            PopupIsOpen = true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
