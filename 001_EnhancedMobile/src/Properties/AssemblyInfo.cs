using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Providers;
using Enhanced.Mobile.XamarinFormsIntegration;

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

// These only listen to the authentication and content events, so they must exist before the
// first sign-in.
[assembly: EagerResolve(typeof(IPushNotificationService))]
[assembly: EagerResolve(typeof(IFilteredUnitOfWork))]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enhanced.Mobile.Tests")]
