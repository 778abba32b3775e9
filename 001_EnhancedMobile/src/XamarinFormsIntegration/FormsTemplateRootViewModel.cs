/*
 * Root template view model that wraps a Forms page with the menu shown by default and no
 * back-stack entry. These defaults hold only until Prepare runs, because Prepare always overwrites
 * both flags from its parameters. Setters raise PropertyChanged only when the value actually
 * changes.
 */
using Enhanced.Mobile.Attributes;

namespace Enhanced.Mobile.XamarinFormsIntegration
{
    [RootViewModel]
    public sealed class FormsTemplateRootViewModel : FormsTemplateViewModelBase
    {
        #region Properties

        private bool _showMenu = true;
        private bool _addToBackStack;

        public override bool ShowMenu
        {
            get => _showMenu;
            protected set
            {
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
    }
}
