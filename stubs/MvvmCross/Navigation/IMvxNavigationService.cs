// Stand-in for MvvmCross's navigation service interface (written from this app's calls).
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        /// <summary>
        /// Raised for each view model navigated to, after it is built and before its lifecycle runs.
        /// </summary>
        event EventHandler<MvxNavigateEventArgs> BeforeNavigate;

        /// <summary>
        /// Raised once the presenter has been handed the view model.
        /// </summary>
        event EventHandler<MvxNavigateEventArgs> AfterNavigate;

        /// <summary>
        /// Builds <typeparamref name="TViewModel"/> through IoC, runs Prepare and Initialize, and
        /// asks the view presenter to show it.
        /// </summary>
        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        /// <summary>
        /// As Navigate, with Prepare(<paramref name="param"/>) run after Prepare().
        /// </summary>
        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        /// <summary>
        /// Shows a view model that already exists, after running its Prepare and Initialize.
        /// </summary>
        Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Asks the view presenter to close the view of <paramref name="viewModel"/>.
        /// </summary>
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);

        /// <summary>
        /// Hands <paramref name="hint"/> to the view presenter.
        /// </summary>
        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    public class MvxNavigateEventArgs : EventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; }
    }
}
