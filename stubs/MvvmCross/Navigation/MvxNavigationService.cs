// Stand-in for MvvmCross's navigation service (written from this app's calls): view models are
// built through IoC, prepared and initialised, and handed to the view presenter registered in IoC.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxIoCProvider _ioCProvider;

        public MvxNavigationService(IMvxIoCProvider ioCProvider)
        {
            _ioCProvider = ioCProvider;
        }

        public event EventHandler<MvxNavigateEventArgs> BeforeNavigate;

        public event EventHandler<MvxNavigateEventArgs> AfterNavigate;

        /// <summary>
        /// The presenter is looked up on each call, as setup registers it after this service.
        /// </summary>
        protected IMvxViewPresenter ViewPresenter => _ioCProvider.Resolve<IMvxViewPresenter>();

        public async Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var viewModel = (IMvxViewModel)_ioCProvider.IoCConstruct(typeof(TViewModel));
            BeforeNavigate?.Invoke(this, new MvxNavigateEventArgs(viewModel));
            viewModel.Prepare();
            await Show(viewModel, presentationBundle);
        }

        public async Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (IMvxViewModel<TParameter>)_ioCProvider.IoCConstruct(typeof(TViewModel));
            BeforeNavigate?.Invoke(this, new MvxNavigateEventArgs(viewModel));
            viewModel.Prepare();
            viewModel.Prepare(param);
            await Show(viewModel, presentationBundle);
        }

        public async Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            BeforeNavigate?.Invoke(this, new MvxNavigateEventArgs(viewModel));
            viewModel.Prepare();
            await Show(viewModel, presentationBundle);
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            return ViewPresenter.Close(viewModel);
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            return ViewPresenter.ChangePresentation(hint);
        }

        /// <summary>
        /// Initialize is started before the view is shown, so a view model that loads data shows at
        /// once; its task is kept in InitializeTask, a failure is logged, and the navigation ends with it.
        /// </summary>
        private async Task Show(IMvxViewModel viewModel, IMvxBundle presentationBundle)
        {
            Task initializeTask;
            try
            {
                initializeTask = viewModel.Initialize();
            }
            catch (Exception exception)
            {
                initializeTask = Task.FromException(exception);
            }

            viewModel.InitializeTask = initializeTask;
            _ = initializeTask.ContinueWith(
                t => MvxLog.Error(t.Exception.GetBaseException(), $"{viewModel.GetType().Name}.Initialize failed"),
                TaskContinuationOptions.OnlyOnFaulted);

            await ViewPresenter.Show(new MvxViewModelInstanceRequest(viewModel, presentationBundle));
            // The navigation completes once the view model has loaded (its view comes up meanwhile).
            await initializeTask;
            AfterNavigate?.Invoke(this, new MvxNavigateEventArgs(viewModel));
        }
    }
}
