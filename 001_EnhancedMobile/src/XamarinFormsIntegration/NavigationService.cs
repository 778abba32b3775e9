namespace Enhanced.Mobile.XamarinFormsIntegration
{
    using System.Threading;
    using System.Threading.Tasks;
    using Enhanced.Mobile.Forms.Analytics;
    using Enhanced.Mobile.Forms.Infrastructure;
    using Enhanced.Mobile.Forms.Services;
    using MvvmCross.IoC;
    using MvvmCross.Navigation;
    using MvvmCross.Presenters.Hints;
    using MvvmCross.ViewModels;
    using Xamarin.Forms;

    /// <summary>
    /// Navigation Service class - wrapper for INavigationService
    /// </summary>
    public sealed class NavigationService : INavigationService
    {
        /// <summary>
        /// Navigation Service backing field.
        /// </summary>
        private readonly IMvxNavigationService _mvxNavigationService;

        /// <summary>
        /// IoC Provider backing field.
        /// </summary>
        private readonly IMvxIoCProvider _ioCProvider;

        /// <summary>
        /// View Model factory backing field.
        /// </summary>
        private readonly IViewFactory _viewFactory;

        /// <summary>
        /// Reports each completed navigation by the view model's runtime type.
        /// </summary>
        private readonly IAnalyticsReporter _analyticsReporter;

        /// <summary>
        /// Device information handed to PrepareViewModelHandler when a new view model is prepared.
        /// </summary>
        private readonly IXamarinFormsDevice _device;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationService"/> class.
        /// </summary>
        /// <param name="mvxNavigationService">MvvmCross navigation service.</param>
        /// <param name="ioCProvider">MvvmCross IoC Provider</param>
        /// <param name="viewFactory">The ViewModel Factory.</param>
        /// <param name="device">The Xamarin Forms Device Information.</param>
        public NavigationService(
            IMvxNavigationService mvxNavigationService,
            IMvxIoCProvider ioCProvider,
            IViewFactory viewFactory,
            IAnalyticsReporter analyticsReporter,
            IXamarinFormsDevice device)
        {
            _mvxNavigationService = mvxNavigationService;
            // The BeforeNavigate and AfterNavigate handlers are empty, so these events add no
            // behaviour here.
            _mvxNavigationService.BeforeNavigate += (sender, args) =>
            {
            };
            _mvxNavigationService.AfterNavigate += (sender, args) =>
            {
            };
            _ioCProvider = ioCProvider;
            _viewFactory = viewFactory;
            _analyticsReporter = analyticsReporter;
            _device = device;
        }

        /// <summary>
        /// Set the root page of the application to the page associated with the
        /// ViewModel provided as a type.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <param name="parameters">ViewModel parameters to create the root page.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task SetRootAsync<TViewModel, TParameters>(
            TParameters parameters,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            // Defaults for a root page: navigation bars shown and the page kept off the back
            // stack.
            await this.SetRootAsync<TViewModel, TParameters>(parameters, true, false, cancellationToken);
        }

        /// <summary>
        /// Set the root page of the application to the page associated with the
        /// ViewModel provided as a type.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <param name="parameters">ViewModel parameters to create the root page.</param>
        /// <param name="showMenu">Show the navigation bars.</param>
        /// <param name="addToBackStack">Add this page to the back stack.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task SetRootAsync<TViewModel, TParameters>(
            TParameters parameters,
            bool showMenu,
            bool addToBackStack,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            // The page from the view factory is cast to IViewModelPage<TViewModel>, so every page
            // it returns must implement that interface or the cast throws.
            var page = this.CreateContentPageWithViewModelParameters<TViewModel, TParameters>(parameters);
            var viewModel = ((IViewModelPage<TViewModel>)page).ViewModel;

            // Every root change goes through FormsTemplateRootViewModel, which hosts the real page
            // and view model carried in FormsTemplateParameters.
            await Navigate<FormsTemplateRootViewModel>(
                page,
                viewModel,
                typeof(IViewModelPage<TViewModel>),
                showMenu,
                addToBackStack,
                string.Empty,
                null,
                cancellationToken);
        }

        /// <summary>
        /// Set the root page of the application to the page associated with the
        /// ViewModel provided as a type.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task SetRootAsync<TViewModel>(
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel
        {
            // Same defaults as the parameterised overload: menu shown, no back stack entry.
            await this.SetRootAsync<TViewModel>(true, false, cancellationToken);
        }

        /// <summary>
        /// Set the root page of the application to the page associated with the
        /// ViewModel provided as a type.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <param name="showMenu">Show the navigation bars.</param>
        /// <param name="addToBackStack">Add this page to the back stack.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task SetRootAsync<TViewModel>(
            bool showMenu,
            bool addToBackStack,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel
        {
            var page = this.CreateContentPageWithViewModel<TViewModel>();
            var viewModel = ((IViewModelPage<TViewModel>)page).ViewModel;

            await Navigate<FormsTemplateRootViewModel>(
                page,
                viewModel,
                typeof(IViewModelPage<TViewModel>),
                showMenu,
                addToBackStack,
                string.Empty,
                null,
                cancellationToken);
        }

        /// <summary>
        /// Push a new navigation stack with this page as the root page - destroys any existing
        /// navigation context.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushAsync<TViewModel>(
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel
        {
            // Pushed pages default to no navigation bars and are added to the back stack, the
            // reverse of SetRootAsync.
            await this.PushAsync<TViewModel>(false, true, cancellationToken);
        }

        /// <summary>
        /// Push a new navigation stack with this page as the root page - destroys any existing
        /// navigation context.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <param name="showMenu">Show the navigation bars.</param>
        /// <param name="addToBackStack">Add this page to the back stack.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushAsync<TViewModel>(
            bool showMenu,
            bool addToBackStack,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel
        {
            var page = this.CreateContentPageWithViewModel<TViewModel>();
            var viewModel = ((IViewModelPage<TViewModel>)page).ViewModel;

            // Pushes are routed through FormsTemplateViewModel; only the template type separates a
            // push from a root change.
            await Navigate<FormsTemplateViewModel>(
                page,
                viewModel,
                typeof(IViewModelPage<TViewModel>),
                showMenu,
                addToBackStack,
                string.Empty,
                null,
                cancellationToken);
        }

        /// <summary>
        /// Push the page onto the existing navigation stack - equivalent to a navigate forwards.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <param name="parameters">ViewModel Parameters.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushAsync<TViewModel, TParameters>(
            TParameters parameters,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            // Defaults match the parameterless push: menu hidden, back stack entry added.
            await this.PushAsync<TViewModel, TParameters>(parameters, false, true, cancellationToken);
        }

        /// <summary>
        /// Push the page onto the existing navigation stack - equivalent to a navigate forwards.
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <param name="parameters">ViewModel Parameters.</param>
        /// <param name="showMenu">Show the navigation bars.</param>
        /// <param name="addToBackStack">Add this page to the back stack.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushAsync<TViewModel, TParameters>(
            TParameters parameters,
            bool showMenu,
            bool addToBackStack,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            var page = this.CreateContentPageWithViewModelParameters<TViewModel, TParameters>(parameters);
            var viewModel = ((IViewModelPage<TViewModel>)page).ViewModel;

            await Navigate<FormsTemplateViewModel>(
                page,
                viewModel,
                typeof(IViewModelPage<TViewModel>),
                showMenu,
                addToBackStack,
                string.Empty,
                null,
                cancellationToken);
        }

        /// <summary>
        /// Push as a modal page to the root with a navigation stack, the Back Button is 
        /// negated and replaced with a cancel/close button (requiring full navigation within your app).
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <param name="parameters">ViewModel parameters.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushModalAsync<TViewModel, TParameters>(
            TParameters parameters,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            // Defaults the dismiss button text to "Cancel" and leaves the navigation colour unset.
            await this.PushModalAsync<TViewModel, TParameters>(parameters, "Cancel", null, cancellationToken);
        }

        /// <summary>
        /// Push as a modal page to the root with a navigation stack, the Back Button is 
        /// negated and replaced with a cancel/close button (requiring full navigation within your app).
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <param name="dismissText">Text For Cancel Action.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushModalAsync<TViewModel>(
            string dismissText,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel
        {
            var page = this.CreateContentPageWithViewModel<TViewModel>();
            var viewModel = ((IViewModelPage<TViewModel>)page).ViewModel;
            // Modal pages always hide the menu and go on the back stack, and the dismiss text
            // names the button that closes them.
            await Navigate<FormsTemplateModalViewModel>(
                page,
                viewModel,
                typeof(IViewModelPage<TViewModel>),
                false,
                true,
                dismissText,
                null,
                cancellationToken);
        }

        /// <summary>
        /// Push as a modal page to the root with a navigation stack, the Back Button is 
        /// negated and replaced with a cancel/close button (requiring full navigation within your app).
        /// </summary>
        /// <typeparam name="TViewModel">ViewModel providing the root page.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <param name="parameters">ViewModel parameters.</param>
        /// <param name="dismissText">Text For Cancel Action.</param>
        /// <param name="navigationColor">Navigation Background Color</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PushModalAsync<TViewModel, TParameters>(
            TParameters parameters,
            string dismissText,
            Color? navigationColor,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            var page = this.CreateContentPageWithViewModelParameters<TViewModel, TParameters>(parameters);
            var viewModel = ((IViewModelPage<TViewModel>)page).ViewModel;
            await Navigate<FormsTemplateModalViewModel>(
                page,
                viewModel,
                typeof(IViewModelPage<TViewModel>),
                false,
                true,
                dismissText,
                navigationColor,
                cancellationToken);
        }

        /// <summary>
        /// Pop off the last item in the navigation stack.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PopAsync(CancellationToken cancellationToken)
        {
            // A pop hint with a null view model and false passed as its second argument, handed to
            // the presenter as is.
            await _mvxNavigationService.ChangePresentation(new MvxPopPresentationHint(null, false), cancellationToken);
        }

        /// <summary>
        /// Pop off any modal items in the navigation stack.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Task.</returns>
        public async Task PopModalAsync(CancellationToken cancellationToken)
        {
            // A new FormsTemplateModalViewModel instance tells the presenter which presentation to
            // close, so this closes the modal template host rather than one particular page.
            await _mvxNavigationService.ChangePresentation(new MvxClosePresentationHint(new FormsTemplateModalViewModel()), cancellationToken);
        }

        /// <summary>
        /// Shared path for every navigation: wraps the prepared page and view model in
        /// FormsTemplateParameters for the template view model TViewModel.
        /// </summary>
        private async Task Navigate<TViewModel>(
            ContentPage contentPage,
            IViewModel viewModel,
            System.Type contentPageType,
            bool showMenu,
            bool addToBackStack,
            string modalDismissText,
            Color? navigationColor,
            CancellationToken cancellationToken)
            where TViewModel : IMvxViewModel<FormsTemplateParameters>
        {
            await _mvxNavigationService.Navigate<TViewModel, FormsTemplateParameters>(
            new FormsTemplateParameters
            {
                ContentPage = contentPage,
                ViewModel = viewModel,
                ContentPageType = contentPageType,
                ShowMenu = showMenu,
                AddToBackStack = addToBackStack,
                ModalDismissText = modalDismissText,
                NavigationColor = navigationColor
            },
            new MvxBundle(null),
            cancellationToken);

            // Analytics is reported only after the navigation awaits without throwing, and uses
            // the real page view model's type, not the template's.
            _analyticsReporter.ReportNavigation(viewModel.GetType());
        }

        /// <summary>
        /// Constructs the view model through IoC, then builds the page, then prepares the view
        /// model; the page is created before Prepare runs.
        /// </summary>
        private ContentPage CreateContentPageWithViewModel<TViewModel>()
            where TViewModel : class, IViewModel
        {
            var viewModel = _ioCProvider.IoCConstruct<TViewModel>();
            var page = _viewFactory.Create<TViewModel>(viewModel);
            PrepareViewModelHandler.Prepare(viewModel, _device);

            return page;
        }

        /// <summary>
        /// Order differs from the parameterless version: Initialise and Prepare both run before the
        /// page is built, so the view sees a fully initialised view model.
        /// </summary>
        private ContentPage CreateContentPageWithViewModelParameters<TViewModel, TParameters>(TParameters parameters)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters
        {
            var viewModel = _ioCProvider.IoCConstruct<TViewModel>();
            viewModel.Initialise(parameters);
            PrepareViewModelHandler.Prepare(viewModel, _device);
            return _viewFactory.Create<TViewModel>(viewModel);
        }
    }
}
