/*
 * Ordinary pushed template view model, with the menu hidden and back-stack entry enabled by
 * default. Prepare overwrites both defaults from FormsTemplateParameters. Setters skip
 * notification when the value is unchanged.
 */
namespace Enhanced.Mobile.XamarinFormsIntegration
{
    public sealed class FormsTemplateViewModel : FormsTemplateViewModelBase
    {
        #region Properties

        private bool _showMenu;
        private bool _addToBackStack = true;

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
