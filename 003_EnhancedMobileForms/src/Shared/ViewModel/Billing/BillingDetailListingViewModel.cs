/*
 * Builds the billing listing. Preparing reads the user's family-service pairs, shows one
 * BillingDetailViewModel slide for each, and loads every slide's payment details in parallel. The
 * shared FamilyServiceSlideViewModel carries the loading, error and no-data state of the whole
 * listing, while each slide keeps its own state. Changing slides retries a slide that failed, and
 * RefreshPaymentDetails reloads the slides of one family and service.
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
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Billing
{
    /// <summary>
    /// Payment details per centre: one slide per family at each of the parent's services.
    /// </summary>
    public class BillingDetailListingViewModel : IViewModel, IPrepareViewModel, INotifyPropertyChanged
    {
        private readonly IUserService _userService;
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;

        private FamilyServiceSlideViewModel<BillingDetailViewModel> _familyServices;

        public event PropertyChangedEventHandler PropertyChanged;

        public BillingDetailListingViewModel(IUserService userService, IParentsService parentsService, INavigationService navigationService)
        {
            _userService = userService;
            _parentsService = parentsService;
            _navigationService = navigationService;

            FamilyServices = new FamilyServiceSlideViewModel<BillingDetailViewModel>();
            // Declared as Command<object> so that whichever value the slide view passes reaches
            // OnSlideViewChanged without conversion.
            SlideViewChangedCommand = new Command<object>(async slide => await OnSlideViewChanged(slide));
        }

        public FamilyServiceSlideViewModel<BillingDetailViewModel> FamilyServices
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

        public ICommand SlideViewChangedCommand { get; }

        public bool CanPrepare()
        {
            return true;
        }

        /// <summary>
        /// All loading happens here. Prepare does nothing and CanPrepare always answers true.
        /// </summary>
        public async Task PrepareAsync(ViewModelPrepareContext prepareContext)
        {
            await LoadFamilyServices();
        }

        public void Prepare(ViewModelPrepareContext prepareContext)
        {
        }

        /// <summary>
        /// Reloads the slide of the family and service whose payment method was just updated.
        /// </summary>
        public async Task RefreshPaymentDetails(Guid familyId, Guid serviceId, int gatewayAccountId, bool providerIsEnterprise)
        {
            // ItemsSource stays null until LoadFamilyServices builds the slides, so a refresh
            // before then returns at once.
            var slides = FamilyServices.ItemsSource?
                .Where(slide => slide.FamilyId == familyId && slide.ServiceId == serviceId)
                .ToList();

            if (slides == null)
            {
                return;
            }

            // Matching slides reload together. With no match the list is empty and WhenAll
            // completes immediately.
            await Task.WhenAll(slides.Select(slide => slide.LoadAsync()));
        }

        private async Task LoadFamilyServices()
        {
            // Only the path that builds slides sets IsLoading back to false in this method.
            FamilyServices.IsLoading = true;
            FamilyServices.HasError = false;

            if (_userService.FailedToGetServices)
            {
                // The retry action refreshes the user's services and then runs this whole method
                // again. A second failure therefore shows the same error with a fresh retry.
                FamilyServices.SetErrorMessage(AppResources.GetServices_ErrorMessage, async () =>
                {
                    await _userService.RefreshServices(CancellationToken.None);
                    await LoadFamilyServices();
                });
                return;
            }

            // A user with no family-service pairs sees a message instead of slides, and no payment
            // calls are made.
            if (!_userService.FamilyServices.Any())
            {
                FamilyServices.SetNoDataMessage(AppResources.PaymentDetails_NotLinkCentre);
                return;
            }

            var slides = _userService.FamilyServices
                .Select(familyService => new BillingDetailViewModel(familyService, _parentsService, _navigationService))
                .ToList();
            // The collection is published and IsLoading cleared before the details load. The
            // slides appear at once and each shows its own loading state.
            FamilyServices.ItemsSource = new ObservableCollection<BillingDetailViewModel>(slides);
            FamilyServices.IsLoading = false;

            // Each slide's LoadAsync catches its own exceptions, so one centre failing does not
            // stop the others from loading.
            await Task.WhenAll(slides.Select(slide => slide.LoadAsync()));
        }

        /// <summary>
        /// The slide view passes the slide or its index; a slide whose details failed to load
        /// loads again when it is shown.
        /// </summary>
        private async Task OnSlideViewChanged(object parameter)
        {
            var slides = FamilyServices.ItemsSource;
            if (slides == null)
            {
                return;
            }

            var slide = parameter as BillingDetailViewModel;
            if (slide == null)
            {
                // An int parameter is used as the position; any other value falls back to
                // SelectedSlideIndex. An index outside 0 to Count-1, such as -1 or 3 with three
                // slides, is ignored.
                var index = parameter is int position ? position : FamilyServices.SelectedSlideIndex;
                if (index < 0 || index >= slides.Count)
                {
                    return;
                }

                slide = slides[index];
            }

            // A slide is retried only if it failed and is not already reloading. Moving back and
            // forth over a slide that is still loading does not start duplicate requests.
            if (slide.HasError && !slide.IsLoading)
            {
                await slide.LoadAsync();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
