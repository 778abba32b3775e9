/*
 * Builds the contacts screen. PrepareAsync turns each of the user's family services into a slide,
 * then loads the contacts of every slide at once. LoadContacts owns each slide's loading and error
 * flags. A slide loads again from its refresh command, when it comes back into view after a
 * failure, or when a details edit for its family and service is announced. If the services
 * couldn't be fetched, a retry refreshes them and starts over; if there are none, a no-data
 * message shows. Selecting a contact pushes its details screen.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Messaging;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    /// <summary>
    /// One slide per family at each of the parent's services, each listing that family's contacts.
    /// A contact opens its details.
    /// </summary>
    public class ContactListingViewModel : IViewModel, IPrepareViewModel, INotifyPropertyChanged
    {
        private readonly IUserService _userService;
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;
        private readonly IMessagingCenter _messagingCenter;

        private FamilyServiceSlideViewModel<ServiceFamilyContactsViewModel> _familyServices;

        public event PropertyChangedEventHandler PropertyChanged;

        public ContactListingViewModel(IUserService userService, IParentsService parentsService, INavigationService navigationService, IMessagingCenter messagingCenter)
        {
            _userService = userService;
            _parentsService = parentsService;
            _navigationService = navigationService;
            _messagingCenter = messagingCenter;

            FamilyServices = new FamilyServiceSlideViewModel<ServiceFamilyContactsViewModel>();
            // One command instance is shared by every slide; CreateSlide hands it on.
            ContactSelectedCommand = new Command<FamilyServiceContactModel>(async contact =>
                await _navigationService.PushAsync<ContactDetailsViewModel, ContactDetailsParameter>(new ContactDetailsParameter(contact)));
            SlideViewChangedCommand = new Command<object>(async slide => await OnSlideViewChanged(slide));

            // A contact edited on the details screen is shown with its new name once back here.
            _messagingCenter.Subscribe<FamilyServiceContactModel>(this, MessengerKeys.ContactDetailsUpdated, async model =>
            {
                // Slides are matched on family and service together, since one family can appear
                // at several services. Before any slides exist, the null-conditional yields null
                // and nothing reloads.
                var slide = FamilyServices.ItemsSource?.FirstOrDefault(s => s.FamilyId == model.FamilyId && s.ServiceId == model.ServiceId);
                if (slide != null)
                {
                    // The whole slide reloads from the service rather than patching the one
                    // contact.
                    await LoadContacts(slide);
                }
            });
        }

        public FamilyServiceSlideViewModel<ServiceFamilyContactsViewModel> FamilyServices
        {
            get => _familyServices;
            private set
            {
                if (Equals(_familyServices, value))
                {
                    return;
                }

                _familyServices = value;
                OnPropertyChanged();
            }
        }

        public Command<FamilyServiceContactModel> ContactSelectedCommand { get; }

        public ICommand SlideViewChangedCommand { get; }

        public bool CanPrepare()
        {
            // Always true, so PrepareAsync always runs; Prepare does nothing.
            return true;
        }

        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            await LoadFamilyServices();
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        private async Task LoadFamilyServices()
        {
            FamilyServices.IsLoading = true;
            // The container's error is cleared before either early return, so each outcome starts
            // from a clean error state.
            FamilyServices.HasError = false;

            if (_userService.FailedToGetServices)
            {
                // The retry refreshes the services and then calls this method again, so a second
                // failure shows the same retry.
                FamilyServices.SetErrorMessage(AppResources.GetServices_ErrorMessage, async () =>
                {
                    await _userService.RefreshServices(CancellationToken.None);
                    await LoadFamilyServices();
                });
                return;
            }

            // With no family services, the no-data message shows and no slides are made.
            if (!_userService.FamilyServices.Any())
            {
                FamilyServices.SetNoDataMessage(AppResources.ContactListingView_UnableToAccess);
                return;
            }

            var slides = _userService.FamilyServices.Select(CreateSlide).ToList();
            // ItemsSource is set and loading ends before any contacts arrive, so the slides appear
            // at once and each shows its own loading state.
            FamilyServices.ItemsSource = new ObservableCollection<ServiceFamilyContactsViewModel>(slides);
            FamilyServices.IsLoading = false;

            // LoadContacts catches its own failures, so WhenAll completes even when some slides
            // fail, and the others still fill in.
            await Task.WhenAll(slides.Select(LoadContacts));
        }

        private ServiceFamilyContactsViewModel CreateSlide(FamilyServiceModel familyService)
        {
            var slide = new ServiceFamilyContactsViewModel
            {
                ServiceId = familyService.Service.ServiceId,
                ProviderId = familyService.Service.ProviderId,
                FamilyId = familyService.Family.FamilyId,
                FamilyName = familyService.Family.Name,
                ServiceName = familyService.Service.ServiceName,
                IsEnterprise = familyService.Service.IsEnterprise,
                ContactSelectedCommand = ContactSelectedCommand
            };
            // This is set after the initializer because the lambda needs the slide variable, which
            // can't be used inside its own initializer.
            slide.RefreshCommand = new Command(async () => await LoadContacts(slide));
            return slide;
        }

        private async Task LoadContacts(ServiceFamilyContactsViewModel slide)
        {
            try
            {
                slide.IsLoading = true;
                // The old error is cleared first, so a retry hides the previous message while it
                // loads.
                slide.HasError = false;

                var contactDetails = await _parentsService.GetContacts(slide.ProviderId, slide.ServiceId, slide.FamilyId, CancellationToken.None);

                // Each contact is wrapped with the slide's ids so the details and edit screens
                // know where it belongs. A failed load leaves the previous Contacts list in place.
                slide.Contacts = contactDetails.Contacts
                    .Select(contact => new FamilyServiceContactModel
                    {
                        ServiceId = slide.ServiceId,
                        ProviderId = slide.ProviderId,
                        FamilyId = slide.FamilyId,
                        Contact = contact
                    })
                    .ToList();
            }
            catch (Exception)
            {
                // Enterprise services get no retry (see TryAgainCommand), so they are told to ask for
                // help instead.
                slide.ErrorMessage = slide.IsEnterprise
                    ? AppResources.ContactListingView_Enterprise_ErrorMessage
                    : AppResources.ContactListingView_RetrieveError;
                slide.HasError = true;
            }
            finally
            {
                // Always cleared, so OnSlideViewChanged can tell a finished failure from one still
                // loading.
                slide.IsLoading = false;
            }
        }

        /// <summary>
        /// The slide view passes the slide or its index; a slide whose contacts failed to load
        /// loads again when it is shown.
        /// </summary>
        private async Task OnSlideViewChanged(object parameter)
        {
            var slides = FamilyServices.ItemsSource;
            if (slides == null)
            {
                return;
            }

            var slide = parameter as ServiceFamilyContactsViewModel;
            if (slide == null)
            {
                // Anything that is neither a slide nor an int falls back to the container's
                // selected index. With three slides, an index of -1 or 3 is ignored.
                var index = parameter is int position ? position : FamilyServices.SelectedSlideIndex;
                if (index < 0 || index >= slides.Count)
                {
                    return;
                }

                slide = slides[index];
            }

            // Only a failed slide that isn't already loading reloads. Swiping back and forth
            // starts no duplicate requests, and loaded slides keep their contacts.
            if (slide.HasError && !slide.IsLoading)
            {
                await LoadContacts(slide);
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
