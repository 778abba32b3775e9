/*
 * Starts the app on the sign-in screen by building that screen directly instead of navigating to
 * it by type. It constructs SignInViewModelV2 through the IoC container, initialises it with the
 * start hint, prepares it against a Forms device and asks the view factory for its page. It then
 * navigates to FormsTemplateModalViewModel with parameters that wrap the page and view model.
 */
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.XamarinFormsIntegration;
using Xamarin.Forms;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Enhanced.Mobile
{
    internal sealed class AppStart : MvxAppStart
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IMvxIoCProvider _ioCProvider;
        private readonly IViewFactory _viewFactory;

        public AppStart(IMvxApplication application, IMvxNavigationService navigationService, IMvxIoCProvider ioCProvider, IViewFactory viewFactory)
            : base(application, navigationService)
        {
            _navigationService = navigationService;
            _ioCProvider = ioCProvider;
            _viewFactory = viewFactory;
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            // A hint of any other type, or no hint, becomes null here and is passed on to
            // Initialise as null.
            var hintParameters = hint as SignInViewModelParameters;
            var formsDevice = new XamarinFormsDevice();
            var viewModel = _ioCProvider.IoCConstruct<SignInViewModelV2>();
            viewModel.Initialise(hintParameters);
            PrepareViewModelHandler.Prepare(viewModel, formsDevice);
            var contentPage = _viewFactory.Create(viewModel);

            // The sign-in page opens with no menu and is kept off the back stack, and its dismiss
            // text is empty.
            var templateParameters = new FormsTemplateParameters
            {
                AddToBackStack = false,
                ShowMenu = false,
                ViewModel = viewModel,
                ContentPageType = typeof(IViewModelPage<SignInViewModelV2>),
                ContentPage = contentPage,
                ModalDismissText = string.Empty
            };

            await _navigationService.Navigate<FormsTemplateModalViewModel, FormsTemplateParameters>(templateParameters);
        }
    }
}
