/*
 * Holds the bindable state of one home-menu entry: its title, flex basis, icon, command and icon
 * font style. Each setter ignores a value equal to the current one and otherwise stores it and
 * raises PropertyChanged, so bindings refresh only on real changes; AutomationId is derived from
 * the title rather than stored.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel
{
    public class HomeMenuItemViewModel : INotifyPropertyChanged
    {
        private string title;
        private FlexBasis basis;
        private string icon;
        private ICommand menuCommand;
        private Style fontAwesomeStyle;

        public string MenuTitle
        {
            get => title;
            set
            {
                if (string.Equals(title, value)) return;
                title = value;
                // AutomationId has no setter and is computed from the title, so its change is
                // announced here, before MenuTitle's; setting the title to "Settings" makes it
                // "HomeMenu_Settings".
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AutomationId)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuTitle)));
            }
        }

        public FlexBasis MenuItemBasis
        {
            get => basis;
            set
            {
                // FlexBasis is a struct, so the default comparer compares values, not references.
                if (EqualityComparer<FlexBasis>.Default.Equals(basis, value)) return;
                basis = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuItemBasis)));
            }
        }

        public string MenuItemIcon
        {
            get => icon;
            set
            {
                if (string.Equals(icon, value)) return;
                icon = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuItemIcon)));
            }
        }

        public ICommand MenuCommand
        {
            get => menuCommand;
            set
            {
                // The static Equals accepts null on either side; for commands and styles it is
                // reference equality unless the type overrides Equals.
                if (Equals(menuCommand, value)) return;
                menuCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuCommand)));
            }
        }

        public Style FontAwesomeStyle
        {
            get => fontAwesomeStyle;
            set
            {
                if (Equals(fontAwesomeStyle, value)) return;
                fontAwesomeStyle = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FontAwesomeStyle)));
            }
        }

        public string AutomationId => $"HomeMenu_{MenuTitle}";
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            propertyChanged?.Invoke(this, eventArgs);
        }
    }
}
