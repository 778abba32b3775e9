using Enhanced.Mobile.Forms.Infrastructure;
using MvvmCross;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.DependencyInjection
{
    /// <summary>
    /// Registers the Xamarin.Forms side's services that the Forms view models are built with (through
    /// the app's container, like every view model) and that no registration attribute covers,
    /// because they are instances or need Xamarin.Forms started: run it after Forms.Init.
    /// </summary>
    public static class ContainerSetup
    {
        public static void Configure()
        {
            // The pages subscribe through the static MessagingCenter, so the view models must be
            // given that same instance.
            Mvx.IoCProvider.RegisterSingleton<IMessagingCenter>(MessagingCenter.Instance);
            Mvx.IoCProvider.RegisterSingleton<IXamarinFormsDevice>(() => new XamarinFormsDevice());
        }
    }
}
