/*
 * Navigation driven by view model types: SetRootAsync sets the root, PushAsync adds a page,
 * PushModalAsync shows one modally, and the Pop methods remove the top page or modal. Most open
 * calls come with and without a parameters object; the parameterised forms require TViewModel to
 * implement IViewModel<TParameters>, so the compiler ties each view model to its own parameter
 * type. Each cancellation token defaults to default except on the two Pop methods, where callers
 * must pass one.
 */
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Infrastructure;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Services
{
    public interface INavigationService
    {
        /// <summary>
        /// TViewModel appears in no argument, so it cannot be inferred, and both type arguments
        /// must be written out at each call.
        /// </summary>
        Task SetRootAsync<TViewModel, TParameters>(
            TParameters parameters,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters;

        /// <summary>
        /// Adds showMenu and addToBackStack flags, which have no defaults and must both be passed.
        /// </summary>
        Task SetRootAsync<TViewModel, TParameters>(
            TParameters parameters,
            bool showMenu,
            bool addToBackStack,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters;

        /// <summary>
        /// For view models that take no IViewModelParameters; only the class and IViewModel
        /// constraints apply.
        /// </summary>
        Task SetRootAsync<TViewModel>(CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel;

        Task SetRootAsync<TViewModel>(bool showMenu, bool addToBackStack, CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel;

        Task PushAsync<TViewModel, TParameters>(
            TParameters parameters,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters;

        Task PushAsync<TViewModel, TParameters>(
            TParameters parameters,
            bool showMenu,
            bool addToBackStack,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters;

        Task PushAsync<TViewModel>(CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel;

        Task PushAsync<TViewModel>(bool showMenu, bool addToBackStack, CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel;

        /// <summary>
        /// Parameterless modal push, but dismissText is required here.
        /// </summary>
        Task PushModalAsync<TViewModel>(string dismissText, CancellationToken cancellationToken = default) where TViewModel : class, IViewModel;

        Task PushModalAsync<TViewModel, TParameters>(
            TParameters parameters,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters;

        /// <summary>
        /// navigationColor is a nullable Color with no default, so callers pass null explicitly
        /// when they set no colour.
        /// </summary>
        Task PushModalAsync<TViewModel, TParameters>(
            TParameters parameters,
            string dismissText,
            Color? navigationColor,
            CancellationToken cancellationToken = default)
            where TViewModel : class, IViewModel<TParameters>
            where TParameters : IViewModelParameters;

        Task PopAsync(CancellationToken cancellationToken);

        Task PopModalAsync(CancellationToken cancellationToken);
    }
}
