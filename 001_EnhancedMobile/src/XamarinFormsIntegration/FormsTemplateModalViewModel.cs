/*
 * Modal variant of the template view model that wraps a Forms page. ShowMenu and AddToBackStack
 * both start false until Prepare assigns them. Close asks the presenter to dismiss this modal.
 */
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using Enhanced.Mobile.Forms.Attributes;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.ViewModel;

namespace Enhanced.Mobile.XamarinFormsIntegration
{
    [ModalViewModel]
    public sealed class FormsTemplateModalViewModel : FormsTemplateModalViewModelBase
    {
        #region Properties

        private bool _showMenu;
        private bool _addToBackStack;

        public override bool ShowMenu
        {
            get => _showMenu;
            protected set
            {
                // Returning early on an unchanged value keeps PropertyChanged from being raised
                // for no-op assignments. AddToBackStack below follows the same pattern.
                if (_showMenu == value)
                {
                    return;
                }

                _showMenu = value;
                RaisePropertyChanged(() => ShowMenu);
            }
        }

        public override bool AddToBackStack
        {
            get => _addToBackStack;
            protected set
            {
                if (_addToBackStack == value)
                {
                    return;
                }

                _addToBackStack = value;
                RaisePropertyChanged(() => AddToBackStack);
            }
        }
        #endregion

        #region Public Methods

        public async Task Close()
        {
            // The close hint names this instance, so the presenter closes this particular modal.
            await ChangePresentation(new MvxClosePresentationHint(this));
        }
        #endregion
    }
}
