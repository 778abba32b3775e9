/*
 * Builds the home screen's menu as a list of tiles, each with an icon font style, an icon, a title
 * and a command, and picks the set and order of tiles from the configuration's feature toggles.
 * The constructor starts a payment-details check straight away and stores the pending task. The
 * Payment Details command later awaits that task instead of starting a new call. Each tile command
 * either asks the menu navigation service for a named view or replaces the navigation root with a
 * view model. Setters raise PropertyChanged only when the value actually changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Forms.Shared.ViewModel.Bookings;
using Enhanced.Mobile.Forms.Shared.ViewModel.Centres;
using Xamarin.Forms;
using Acr.UserDialogs;
using Enhanced.Mobile.Forms.Shared.ViewModel.Billing;
using Enhanced.Mobile.Forms.Resources.Localisation;

namespace Enhanced.Mobile.Forms.Shared.ViewModel
{
    public class HomeViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly IMenuNavigationService _menuNavigationService;
        private readonly INavigationService _navigationService;
        private readonly IPaymentDetailsService _paymentDetailsService;
        private readonly IConfiguration _configuration;
        private readonly IUserService _userService;
        private readonly ICalendarNavigationService _calendarNavigationService;
        
        private ICommand signOutCommand;
        /// <summary>
        /// Shared between the constructor, which starts it, and the Payment Details command, which
        /// awaits it. It is replaced after a negative result so that the alert reflects a fresh
        /// check.
        /// </summary>
        private Task<HasPaymentDetailsResultDto> hasPaymentDetailsTask;
        private ObservableCollection<HomeMenuItemViewModel> menuItems;

        public HomeViewModel(IMenuNavigationService menuNavigationService, INavigationService navigationService, IPaymentDetailsService paymentDetailsService, IConfiguration configuration, IUserService userService, ICalendarNavigationService calendarNavigationService)
        {
            _menuNavigationService = menuNavigationService;
            _navigationService = navigationService;
            _paymentDetailsService = paymentDetailsService;
            _configuration = configuration;
            _userService = userService;
            _calendarNavigationService = calendarNavigationService;

            SignOutCommand = new Command(SignOut);
            // Started before the menu is built and with no cancellation, so the result may be
            // ready by the time the tile is tapped. Any exception from the call surfaces only
            // where the task is awaited.
            HasPaymentDetailsTask = _paymentDetailsService.HasPaymentDetailsAsync(CancellationToken.None);

            // The journeys layout is Bookings, Journeys, Contacts, Payment Details, an optional
            // Centres tile, then Settings. With ViewListOfCentres also on, it has six tiles.
            if (_configuration.FeatureToggles.ViewJourneysOnHome)
            {
                MenuItems = new ObservableCollection<HomeMenuItemViewModel>
                {
                    new HomeMenuItemViewModel
                    {
                        FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnRegular,
                        MenuItemIcon = FontAwesomeRegularCodes.Current.Calendar_alt,
                        MenuCommand = NavigateToSessions(),
                        MenuTitle = "Bookings"
                    },
                    new HomeMenuItemViewModel
                    {
                        FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                        MenuItemIcon = FontAwesomeSolidCodes.Current.Book_open,
                        MenuCommand = NavigateTo("DailyJournals"),
                        MenuTitle = "Journeys"
                    },
                    new HomeMenuItemViewModel
                    {
                        FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                        MenuItemIcon = FontAwesomeSolidCodes.Current.Users,
                        MenuCommand = NavigateTo("Contacts"),
                        MenuTitle = "Contacts"
                    },
                    new HomeMenuItemViewModel
                    {
                        FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnRegular,
                        MenuItemIcon = FontAwesomeRegularCodes.Current.Credit_card,
                        MenuCommand = NavigateToPaymentDetails(),
                        MenuTitle = "Payment Details"
                    }
                };

                // Centres is added before Settings, so Settings stays the last tile.
                if (_configuration.FeatureToggles.ViewListOfCentres)
                {
                    MenuItems.Add(new HomeMenuItemViewModel
                    {
                        FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                        MenuItemIcon = FontAwesomeSolidCodes.Current.Store_alt,
                        MenuCommand = NavigateToCentres(),
                        MenuTitle = "Centres"

                    });
                }

                MenuItems.Add(new HomeMenuItemViewModel
                {
                    FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                    MenuItemIcon = FontAwesomeSolidCodes.Current.Cog,
                    MenuCommand = NavigateTo("Settings"),
                    MenuTitle = "Settings"
                });

                // Without this return, the default layout below would replace MenuItems.
                return;
            }
            
            // The default layout is Bookings, Daily Journals, Observations, Images, an optional
            // Centres tile, Contacts, then an optional "Bookings Testing" tile. For example, with
            // ViewListOfCentres on and ViewBookings off, it has six tiles ending in Contacts. It
            // has no Payment Details or Settings tile.
            MenuItems = new ObservableCollection<HomeMenuItemViewModel>
            {
                new HomeMenuItemViewModel
                {
                    FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnRegular,
                    MenuItemIcon = FontAwesomeRegularCodes.Current.Calendar_alt,
                    MenuCommand = NavigateToSessions(),
                    MenuTitle = "Bookings"
                },
                new HomeMenuItemViewModel
                {
                    FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                    MenuItemIcon = FontAwesomeSolidCodes.Current.Book,
                    MenuCommand = NavigateTo("DailyJournals"),
                    MenuTitle = "Daily Journals"
                },
                new HomeMenuItemViewModel
                {
                    FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnRegular,
                    MenuItemIcon = FontAwesomeRegularCodes.Current.Eye,
                    MenuCommand = NavigateTo("Observations"),
                    MenuTitle = "Observations"
                },
                new HomeMenuItemViewModel
                {
                    FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnRegular,
                    MenuItemIcon = FontAwesomeRegularCodes.Current.Image,
                    MenuCommand = NavigateTo("Images"),
                    MenuTitle = "Images"
                },
            };


            if (_configuration.FeatureToggles.ViewListOfCentres)
            {
                MenuItems.Add(new HomeMenuItemViewModel
                {
                    FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                    MenuItemIcon = FontAwesomeSolidCodes.Current.Store_alt,
                    MenuCommand = NavigateToCentres(),
                    MenuTitle = "Centres"
                });
            }

            MenuItems.Add(new HomeMenuItemViewModel
            {
                FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnSolid,
                MenuItemIcon = FontAwesomeSolidCodes.Current.Users,
                MenuCommand = NavigateTo("Contacts"),
                MenuTitle = "Contacts"
            });

			// This is a second bookings tile, routed through NavigateToBookings rather than
			// NavigateToSessions.
			if (_configuration.FeatureToggles.ViewBookings)
			{
				MenuItems.Add(new HomeMenuItemViewModel
				{
					FontAwesomeStyle = GlobalResources.Current.FontAwesomeBtnRegular,
					MenuItemIcon = FontAwesomeRegularCodes.Current.Calendar_alt,
					MenuCommand = NavigateToBookings(),
					MenuTitle = "Bookings Testing"
				});
			}

        }

        public ICommand SignOutCommand
        {
            get { return signOutCommand; }
            set
            {
                // Equals compares command references, so assigning the same instance raises no
                // notification.
                if (Equals(signOutCommand, value))
                {
                    return;
                }

                signOutCommand = value;
                OnPropertyChanged();
            }
        }

        private Task<HasPaymentDetailsResultDto> HasPaymentDetailsTask 
        {
            get { return hasPaymentDetailsTask; }
            set 
            {
                if (Equals(hasPaymentDetailsTask, value))
                {
                    return;
                }

                hasPaymentDetailsTask = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<HomeMenuItemViewModel> MenuItems
        {
            get { return menuItems; }
            set
            {
                if (Equals(menuItems, value))
                {
                    return;
                }

                menuItems = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// With FilterBillingDetailsByCenter off, the command awaits the pending check. If no
        /// payment method exists, it shows an alert and stays on the home screen. Otherwise it
        /// makes the payment details listing the navigation root. With the toggle on, it skips the
        /// check and goes to the billing listing.
        /// </summary>
        Command NavigateToPaymentDetails()
        {
            return new Command(async () =>
            {
                if(!_configuration.FeatureToggles.FilterBillingDetailsByCenter)
                {
                    var paymentMethodResult = await HasPaymentDetailsTask;

                    if (!paymentMethodResult.HasPaymentMethodDetails)
                    {
                        // A completed task keeps its first result, so a new call is started and
                        // awaited. The message shown in the alert then comes from this second
                        // check, and later taps await this new task.
                        HasPaymentDetailsTask = _paymentDetailsService.HasPaymentDetailsAsync(CancellationToken.None);
                        paymentMethodResult = await HasPaymentDetailsTask;

                        UserDialogs.Instance.Alert(paymentMethodResult.Message, AppResources.PaymentDetails_UnableToView);
                        return;
                    }

                    await _navigationService.SetRootAsync<PaymentDetailListingViewModel>();
                }
                else
                {
                    await _navigationService.SetRootAsync<BillingDetailListingViewModel>();
                }
            });
        }

        /// <summary>
        /// When EnableBookingsForAllParents is off, the named "Bookings" menu view is used. When it
        /// is on, the calendar navigation service takes over.
        /// </summary>
        Command NavigateToSessions()
        {
            return new Command(async () => 
            {
                if (!_configuration.FeatureToggles.EnableBookingsForAllParents)
                {
                    _menuNavigationService.NavigateTo("Bookings");
                    return;
                }

                await _calendarNavigationService.NavigateToCalendar();
            });
        }

        Command NavigateToBookings()
        {
            return new Command(async () =>
            {
                // With exactly one family service, the bookings screen opens for that service.
                // With zero or two or more, the centre listing opens instead, so a count of 2
                // leads to CentreListingViewModel.
                if(_userService.FamilyServices.Count == 1)
                {
                    await _navigationService.SetRootAsync<BookingsViewModel, SelectedFamilyServiceParameter>(new SelectedFamilyServiceParameter(_userService.FamilyServices.First()));
                }
                else
                {
                    await _navigationService.SetRootAsync<CentreListingViewModel>();
                }
            });
        }

        Command NavigateToCentres()
        {
            return new Command(async () => 
            {
                // AddCentre is set to true for every navigation from this tile.
                await _navigationService.SetRootAsync<CentreDetailListingViewModel, CentreDetailListingParameters>(new CentreDetailListingParameters { AddCentre = true });
            });
        }

        Command NavigateTo(string view)
        {
            // The command parameter is ignored. The view name is captured when the command is
            // built.
            return new Command(_ =>
            {
                _menuNavigationService.NavigateTo(view);
            });
        }

        void SignOut()
        {
            // Sign-out is routed as just another named menu view.
            _menuNavigationService.NavigateTo("SignOut");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            var changed = PropertyChanged;
            if (null != changed)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
