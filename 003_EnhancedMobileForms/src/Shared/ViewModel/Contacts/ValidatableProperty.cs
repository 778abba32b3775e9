/*
 * Holds one form value of type T together with a validity flag and an error message, and raises
 * PropertyChanged with the member's name only when one of the three actually changes. Setting a
 * property to the value it already has does nothing, so bound controls refresh only on real
 * changes. Reset puts the validation part back to the state a new instance starts in.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    /// <summary>
    /// A form value with its validation state. The view model that validates the form sets IsValid
    /// and ErrorMessage; the form binds Value.
    /// </summary>
    public class ValidatableProperty<T> : IValidatableProperty, INotifyPropertyChanged
    {
        private T _value;
        /// <summary>
        /// Starts true, so a new value shows no error until validation sets it false.
        /// </summary>
        private bool _isValid = true;
        private string _errorMessage;

        public ValidatableProperty(T value = default)
        {
            _value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get => _value;
            set
            {
                // object.Equals copes with null on either side and compares value types by value,
                // so assigning an equal value raises no event.
                if (Equals(_value, value))
                {
                    return;
                }

                _value = value;
                OnPropertyChanged();
            }
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                if (_isValid == value)
                {
                    return;
                }

                _isValid = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                // Ordinal comparison makes "a" and "A" different messages, each raising an event,
                // while null and null count as equal.
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Marks the value valid again and clears its message.
        /// </summary>
        public void Reset()
        {
            // Goes through the setters, so events fire only for the parts that differ: on a
            // property that is already valid with no message, Reset raises nothing.
            IsValid = true;
            ErrorMessage = null;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, for example "IsValid" from that
        /// setter, which is the name bound controls listen for.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
