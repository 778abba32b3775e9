/*
 * Keeps the popup's content and open state in fields and raises PropertyChanged whenever a setter
 * stores a different value, using the property's own name supplied by CallerMemberName. The
 * constructor sets the fields directly, so the initial content raises no events and IsOpen starts
 * false.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// What a page's popup shows, and whether it is open. The popup binds to these, so each change
    /// is raised.
    /// </summary>
    public class PopupModel : INotifyPropertyChanged
    {
        private string _title;

        private string _text;

        private string _buttonText;

        private string _icon;

        private bool _isOpen;

        public PopupModel(string title, string text, string buttonText, string icon)
        {
            _title = title;
            _text = text;
            _buttonText = buttonText;
            _icon = icon;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get => _title;
            set => SetText(ref _title, value);
        }

        public string Text
        {
            get => _text;
            set => SetText(ref _text, value);
        }

        public string ButtonText
        {
            get => _buttonText;
            set => SetText(ref _buttonText, value);
        }

        /// <summary>
        /// A FontAwesome glyph shown beside the title.
        /// </summary>
        public string Icon
        {
            get => _icon;
            set => SetText(ref _icon, value);
        }

        public bool IsOpen
        {
            get => _isOpen;

            set
            {
                // Setting the same state again raises no event, so setting IsOpen to true on a
                // popup that is already open sends no notification.
                if (_isOpen == value)
                {
                    return;
                }

                _isOpen = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Compares ordinally, so a value that differs only in case counts as a change, while equal
        /// strings, including two nulls, raise nothing.
        /// </summary>
        private void SetText(ref string field, string value, [CallerMemberName] string propertyName = null)
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Invokes handlers synchronously on the calling thread, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
