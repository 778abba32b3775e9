namespace Enhanced.Mobile.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Enhanced.Mobile.Forms.Analytics;
    using Enhanced.Mobile.PresentationHints;

    using MvvmCross;
    using MvvmCross.Navigation;
    using MvvmCross.Presenters.Hints;
    using MvvmCross.ViewModels;

    using Xamarin.Forms;

    /// <summary>
    /// The base view model.
    /// </summary>
    public abstract class BaseViewModel : MvxViewModel
    {
        /// <summary>
        /// Mvx Navigation Service.
        /// </summary>
        private readonly Lazy<IMvxNavigationService> _lazyMvxNavigationService = new Lazy<IMvxNavigationService>(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>());

        /// <summary>
        /// Resolved lazily like the navigation service.
        /// </summary>
        private readonly Lazy<IAnalyticsReporter> _lazyAnalyticsReporter = new Lazy<IAnalyticsReporter>(() => Mvx.IoCProvider.Resolve<IAnalyticsReporter>());

        /// <summary>
        /// Mvx Navigation Service used for testing.
        /// </summary>
        [Obsolete("GO AWAY")]
        internal IMvxNavigationService TestingNavigationService;

        /// <summary>
        /// Show Drawer Command backing field.
        /// </summary>
        private ICommand showDrawerCommand;

        /// <summary>
        /// Title for navigation bar.
        /// </summary>
        private string navigationItemTitle;

        /// <summary>
        /// Navigation bar background color.
        /// </summary>
        private Color? navigationItemTitleBackground;

        /// <summary>
        /// Telemetry Title
        /// </summary>
        public string TelemetryTitle { get; }

        /// <summary>
        /// Message to Show backing field.
        /// </summary>
        private bool hasMessageToShow;

        /// <summary>
        /// Key for the HasMessageToShow value in the state bundle
        /// </summary>
        private const string HasMessageToShowKey = "HasMessageToShowKey";

        /// <summary>
        /// Gets or sets the Navigation Service - only exposed to allow for 
        /// testing, do not use in this context.
        /// </summary>
        internal IMvxNavigationService NavigationService
        {
            // A test service, when set, takes precedence over the lazily resolved one.
            get => this.TestingNavigationService ?? this._lazyMvxNavigationService.Value;
            set
            {
                // Setting the property only replaces the test override; the lazy service is never
                // changed.
                if (Equals(this.TestingNavigationService, value))
                {
                    return;
                }

                this.TestingNavigationService = value;
                this.RaisePropertyChanged(() => this.NavigationService);
            }
        }

        /// <summary>
        /// Reference to the Analytics when Tracking.
        /// </summary>
        internal IAnalyticsReporter AnalyticsReporter => this._lazyAnalyticsReporter.Value;

        /// <summary>
        /// Gets or sets Show Menu Command backing field.
        /// </summary>
        public ICommand ShowDrawerCommand
        {
            get => this.showDrawerCommand;
            private set
            {
                if (Equals(this.showDrawerCommand, value))
                {
                    return;
                }

                this.showDrawerCommand = value;
                this.RaisePropertyChanged(() => this.ShowDrawerCommand);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a message on the screen.
        /// </summary>
        public bool HasMessageToShow
        {
            get => this.hasMessageToShow;
            set
            {
                if (this.hasMessageToShow == value)
                {
                    return;
                }

                this.hasMessageToShow = value;
                this.RaisePropertyChanged(() => this.HasMessageToShow);
            }
        }

        /// <summary>
        /// Navigation Item Title.
        /// </summary>
        public string NavigationItemTitle
        {
            get => this.navigationItemTitle;
            protected set
            {
                if (string.Equals(this.navigationItemTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.navigationItemTitle = value;
                this.RaisePropertyChanged(() => this.NavigationItemTitle);
            }
        }

        /// <summary>
        /// Navigation Item Title Background.
        /// </summary>
        public Color? NavigationItemTitleBackground
        {
            get => this.navigationItemTitleBackground;
            protected set
            {
                if (Equals(this.navigationItemTitleBackground, value))
                {
                    return;
                }

                this.navigationItemTitleBackground = value;
                this.RaisePropertyChanged(() => this.NavigationItemTitleBackground);
            }
        }

        /// <summary>
        /// Stores the flag as the text from bool.ToString so ReloadFromBundle can read it back with
        /// bool.Parse.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data[HasMessageToShowKey] = HasMessageToShow.ToString();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Throws if the key is missing or the value is not "True"/"False", so any bundle
            // passed here must carry the key written by SaveStateToBundle.
            HasMessageToShow = bool.Parse(state.Data[HasMessageToShowKey]);
        }

        /// <summary>
        /// Navigates to the specified view model.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        /// <param name="presentationBundle">Configuration bundle.</param>
        /// <typeparam name="TViewModel">ViewModel type to show.</typeparam>
        /// <typeparam name="TParameters">ViewModel parameter type.</typeparam>
        /// <returns>Task.</returns>
        protected async Task ShowViewModel<TViewModel, TParameters>(TParameters parameters, IDictionary<string, string> presentationBundle = null)
            where TViewModel : IMvxViewModel<TParameters>
        {
            // The event is tracked only after the navigation task finishes without throwing.
            await this.NavigationService.Navigate<TViewModel, TParameters>(parameters, new MvxBundle(presentationBundle), CancellationToken.None);
            TrackEvent<TViewModel>();
        }

        /// <summary>
        /// Navigates to the specified view model.
        /// </summary>
        /// <param name="presentationBundle">Configuration bundle.</param>
        /// <typeparam name="TViewModel">ViewModel type to show.</typeparam>
        /// <returns>Task.</returns>
        protected async Task ShowViewModel<TViewModel>(IDictionary<string, string> presentationBundle = null)
            where TViewModel : IMvxViewModel
        {
            // A null presentationBundle is passed straight to MvxBundle.
            await this.NavigationService.Navigate<TViewModel>(new MvxBundle(presentationBundle), CancellationToken.None);
            TrackEvent<TViewModel>();
        }

        /// <summary>
        /// Changes the current navigation presentation for the UI.
        /// </summary>
        /// <param name="presentationHint">The hint for the change in presentation.</param>
        /// <returns>Task.</returns>
        protected async Task ChangePresentation(MvxPresentationHint presentationHint)
        {
            await this.NavigationService.ChangePresentation(presentationHint, CancellationToken.None);
        }

        /// <summary>
        /// Opens the drawer via a presentation hint; the cancellation token is ignored.
        /// </summary>
        private async Task ShowDrawer(CancellationToken cancellationToken)
        {
            await this.ChangePresentation(new ShowDrawerPresentationHint());
        }

        private void TrackEvent<TViewModel>() where TViewModel : IMvxViewModel
        {
            // Reports the requested view model type from the generic argument, not an instance
            // type.
            this.AnalyticsReporter.ReportNavigation(typeof(TViewModel));
        }
    }
}
