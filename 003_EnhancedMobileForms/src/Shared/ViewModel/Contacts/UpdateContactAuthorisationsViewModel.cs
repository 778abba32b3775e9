/*
 * Backs a screen that edits which children one contact is authorised for at one family service.
 * Initialise must run first: it stores the contact model, takes a JSON round-trip copy of its
 * child authorisations for editing, and sets the display name. The computed flags and the save
 * both read FamilyServiceContact and fail on null before that. UpdateContactAuthorisations sends
 * the edited copy to the parents service, then records an analytics event and broadcasts an update
 * message.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Messaging.Models;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    public class UpdateContactAuthorisationsViewModel : IViewModel<ContactDetailsParameter>, IViewModel, INotifyPropertyChanged
    {
        private readonly IParentsService _parentService;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IAnalyticsReporter _analyticsReporter;
        public readonly INavigationService NavigationService;
        private string _fullName;

        public string FullName
        {
            get => _fullName;
            private set
            {
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _fullName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FullName)));
            }
        }

        private ChildAuthorisationDto[] _childAuthorisations;

        public ChildAuthorisationDto[] ChildAuthorisations
        {
            get => _childAuthorisations;
            set
            {
                if (Equals(_childAuthorisations, value))
                {
                    return;
                }
                _childAuthorisations = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ChildAuthorisations)));
            }
        }

        /// <summary>
        /// Read fresh from the contact on each access; it has no stored value of its own.
        /// </summary>
        public bool MustNotCollect => this.FamilyServiceContact.Contact.KioskAuthorisation ==
                                      KioskAuthorisation.MustNotCollect;

        /// <summary>
        /// A contact who must not collect has no authorisations to save.
        /// </summary>
        public bool EditAuthorisationsEnabled => !MustNotCollect;

        private bool _isLoading;
        
        /// <summary>
        /// The setter is private, so only the save method changes this flag.
        /// </summary>
        public bool IsLoading
        {
            get => this._isLoading;
            private set
            {
                if (_isLoading == value)
                {
                    return;
                }
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        private FamilyServiceContactModel _familyServiceContact;

        public FamilyServiceContactModel FamilyServiceContact
        {
            get => _familyServiceContact;
            private set
            {
                if (Equals(_familyServiceContact, value))
                {
                    return;
                }
                _familyServiceContact = value;
                // The two computed flags are announced alongside the model because bindings cannot
                // see that they depend on it.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MustNotCollect)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EditAuthorisationsEnabled)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FamilyServiceContact)));
            }
        }

        public UpdateContactAuthorisationsViewModel(
            IParentsService parentService, INavigationService navigationService, IMessagingCenter messagingCenter, IAnalyticsReporter analyticsReporter)
        {
            this._parentService = parentService;
            this.NavigationService = navigationService;
            this._messagingCenter = messagingCenter;
            this._analyticsReporter = analyticsReporter;
        }

        public async Task UpdateContactAuthorisations()
        {
            try
            {
                // The flag is set before the call and cleared in the finally block, so a failing
                // save still ends the busy state; the exception itself propagates to the caller.
                IsLoading = true;

                await this._parentService.UpdateContactAuthorisations(
                    this.FamilyServiceContact.ProviderId,
                    this.FamilyServiceContact.ServiceId,
                    this.FamilyServiceContact.FamilyId,
                    this.FamilyServiceContact.Contact.ContactId,
                    this.ChildAuthorisations, default);

                // Analytics and the message are reached only when the service call completes
                // without throwing, so listeners never hear of a save that failed.
                this._analyticsReporter.ReportEvent(AnalyticsEventNames.ContactAuthorisationsUpdatedTapped);
                // The message repeats the identifiers sent to the service together with the saved
                // array, under the ContactAuthorisationsUpdated key.
                this._messagingCenter.Send(new UpdatedContactAuthorisationsMessage
                {
                    ServiceId = this.FamilyServiceContact.ServiceId,
                    ProviderId = this.FamilyServiceContact.ProviderId,
                    FamilyId = this.FamilyServiceContact.FamilyId,
                    ContactId = this.FamilyServiceContact.Contact.ContactId,
                    ChildAuthorisations = this.ChildAuthorisations
                }, MessengerKeys.ContactAuthorisationsUpdated);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public void Initialise(ContactDetailsParameter parameters)
        {
            // Throws if parameters is null, since its property is read directly.
            this.FamilyServiceContact = parameters.FamilyServiceContactModel;
            // Serialising and deserialising produces a separate array of new objects, so edits on
            // this screen do not change the contact model's own authorisations; a null source list
            // comes back as null.
            this.ChildAuthorisations = JsonConvert.DeserializeObject<ChildAuthorisationDto[]>(JsonConvert.SerializeObject(FamilyServiceContact.Contact.ChildAuthorisations));
            this.FullName = FamilyServiceContact.Contact.FullName;
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
