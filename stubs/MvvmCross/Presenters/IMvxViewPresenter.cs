// Stand-in for MvvmCross's view presenter interface (written from this app's calls): shows and
// closes the views of view models and acts on presentation hints. The platform supplies it.
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);

        Task<bool> Close(IMvxViewModel viewModel);

        Task<bool> ChangePresentation(MvxPresentationHint hint);

        /// <summary>
        /// Makes <paramref name="action"/> the handler of hints of type
        /// <typeparamref name="THint"/>; a later call for the same type replaces it.
        /// </summary>
        void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action)
            where THint : MvxPresentationHint;
    }
}
