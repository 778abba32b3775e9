using Enhanced.Mobile;
using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Analytics;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Providers;
using Enhanced.Mobile.XamarinFormsIntegration;
using MvvmCross.ViewModels;

// The services of this assembly, registered by Application at start-up.
[assembly: RegisterSingleton(typeof(IHttpService), typeof(HttpService))]
[assembly: RegisterSingleton(typeof(IUnitOfWork), typeof(UnitOfWork))]
[assembly: RegisterSingleton(typeof(IFilteredUnitOfWork), typeof(FilteredUnitOfWork))]
[assembly: RegisterSingleton(typeof(IRollAvailabilityCacheService), typeof(RollAvailabilityCacheService))]
[assembly: RegisterSingleton(typeof(IEnrolContentAvailableService), typeof(EnrolContentAvailableService))]
[assembly: RegisterSingleton(typeof(IObvitroContentAvailableService), typeof(ObvitroContentAvailableService))]
[assembly: RegisterSingleton(typeof(IImageCacheService), typeof(ImageCacheService))]
[assembly: RegisterSingleton(typeof(IFeatureService), typeof(FeatureService))]
[assembly: RegisterSingleton(typeof(IPaymentDetailsService), typeof(PaymentDetailsService))]
[assembly: RegisterSingleton(typeof(IPushNotificationRegisterTokenService), typeof(PushNotificationRegisterTokenService))]
[assembly: RegisterSingleton(typeof(IPushNotificationService), typeof(PushNotificationService))]
[assembly: RegisterSingleton(typeof(IExceptionService), typeof(ExceptionService))]
[assembly: RegisterSingleton(typeof(IDateTimeZoneService), typeof(DateTimeZoneService))]
[assembly: RegisterSingleton(typeof(INavigationService), typeof(NavigationService))]
[assembly: RegisterSingleton(typeof(IMenuNavigationService), typeof(MenuNavigationService))]
[assembly: RegisterSingleton(typeof(IEndpointService), typeof(EndpointService))]
[assembly: RegisterSingleton(typeof(IPreferenceService), typeof(PreferenceService))]
[assembly: RegisterSingleton(typeof(IAccountStorageService), typeof(AccountStorageService))]
[assembly: RegisterSingleton(typeof(ISavedCredentialService), typeof(SavedCredentialService))]
[assembly: RegisterSingleton(typeof(IStoreService), typeof(StoreService))]
[assembly: RegisterSingleton(typeof(IUserInteraction), typeof(UserInteraction))]
[assembly: RegisterSingleton(typeof(IPlatformService), typeof(PlatformService))]
[assembly: RegisterSingleton(typeof(IMvxMessagePublisher), typeof(MvxMessagePublisher))]
[assembly: RegisterSingleton(typeof(IPushNotificationDeviceTokenService), typeof(PushNotificationDeviceTokenService))]
[assembly: RegisterSingleton(typeof(IMvxAppStart), typeof(AppStart))]

// The Forms part's services: the Forms part is not one of the assemblies Application reads, so
// they are registered here.
[assembly: RegisterSingleton(typeof(IConfiguration), typeof(Configuration))]
[assembly: RegisterSingleton(typeof(IIdentityService), typeof(IdentityService))]
[assembly: RegisterSingleton(typeof(IAuthenticationService), typeof(AuthenticationService))]
[assembly: RegisterSingleton(typeof(IViewFactory), typeof(ViewFactory))]
[assembly: RegisterSingleton(typeof(IAnalyticsReporter), typeof(AnalyticsReporter))]
[assembly: RegisterSingleton(typeof(IDialogService), typeof(DialogService))]
[assembly: RegisterSingleton(typeof(IParentsService), typeof(ParentsService))]
[assembly: RegisterSingleton(typeof(IUserService), typeof(UserService))]
[assembly: RegisterSingleton(typeof(ICalendarNavigationService), typeof(CalendarNavigationService))]

// These only listen to the authentication and content events, so they must exist before the
// first sign-in.
[assembly: EagerResolve(typeof(IPushNotificationService))]
[assembly: EagerResolve(typeof(IFilteredUnitOfWork))]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enhanced.Mobile.Tests")]
