/*
 * Modal screen that shows a fixed release-notes resource string. Its CloseCommand asks the
 * presenter, via an MvxClosePresentationHint, to close this view model.
 */
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Attributes;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Resources.Shared;
using MvvmCross.Presenters.Hints;

namespace Enhanced.Mobile.ViewModels.Shared
{
    [ModalViewModel]
    public sealed class ReleaseNotesViewModel : BaseViewModel
    {
        public ReleaseNotesViewModel()
        {
            CloseCommand = new AsyncDelegateCommand(Close);
        }

        /// <summary>
        /// The token is unused, and the close hint always targets this instance.
        /// </summary>
        async Task Close(CancellationToken cancellationToken)
        {
            await ChangePresentation(new MvxClosePresentationHint(this));
        }

        public string ReleaseNotes
        {
            get { return ReleaseNotesViewModelResources.ReleaseNotes; }
        }

        public ICommand CloseCommand { get; }
    }
}
