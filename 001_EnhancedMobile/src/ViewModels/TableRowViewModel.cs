/*
 * Abstract base for the table row view models, holding the accessory type and selection command
 * that every row shares, while subclasses add text, colors or images.
 */
namespace Enhanced.Mobile.ViewModels
{
    using System.Windows.Input;

    public abstract class TableRowViewModel : BaseViewModel
    {
        private AccessoryType accessoryType;
        private ICommand selectedCommand;

        public AccessoryType AccessoryType
        {
            get => this.accessoryType;
            set
            {
                // An equal value returns early, so no PropertyChanged fires.
                if (this.accessoryType == value)
                {
                    return;
                }

                this.accessoryType = value;
                this.RaisePropertyChanged(() => this.AccessoryType);
            }
        }

        public ICommand SelectedCommand
        {
            get => this.selectedCommand;
            set
            {
                // Reassigning the same command instance, or null over null, raises nothing.
                if (Equals(this.selectedCommand, value))
                {
                    return;
                }

                this.selectedCommand = value;
                this.RaisePropertyChanged(() => this.SelectedCommand);
            }
        }
    }
}
