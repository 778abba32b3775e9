namespace Enhanced.Mobile.ViewModels
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Base call to action class.
    /// </summary>
    public abstract class BaseCallToActionViewModel : BaseViewModel
    {
        /// <summary>
        /// Action Title field.
        /// </summary>
        private string actionTitle;

        /// <summary>
        /// Action Command field.
        /// </summary>
        private ICommand actionCommand;

        /// <summary>
        /// Can Action field.
        /// </summary>
        private bool canAction;

        /// <summary>
        /// Gets or sets the title for the call to action.
        /// </summary>
        public string ActionTitle
        {
            // Setters are protected, so only subclasses can change the call to action.
            get => this.actionTitle;
            protected set
            {
                // Ordinal comparison skips the change notification when the same title is set
                // again; null equals null.
                if (string.Equals(this.actionTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.actionTitle = value;
                this.RaisePropertyChanged(() => this.ActionTitle);
            }
        }

        /// <summary>
        /// Gets or sets the action command for the action.
        /// </summary>
        public ICommand ActionCommand
        {
            get => this.actionCommand;
            protected set
            {
                // Equals by reference for commands unless ICommand overrides it, so only a
                // different instance raises the notification.
                if (Equals(this.actionCommand, value))
                {
                    return;
                }

                this.actionCommand = value;
                this.RaisePropertyChanged(() => this.ActionCommand);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether one can perform the action.
        /// </summary>
        public bool CanAction
        {
            get => this.canAction;
            protected set
            {
                // Notifies only on a real change, which avoids extra binding refreshes.
                if (this.canAction == value)
                {
                    return;
                }

                this.canAction = value;
                this.RaisePropertyChanged(() => this.CanAction);
            }
        }
    }
}
