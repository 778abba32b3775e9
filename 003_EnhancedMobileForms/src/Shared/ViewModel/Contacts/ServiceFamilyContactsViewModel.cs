/*
 * Holds the state a family-service slide binds to: identifiers and names for one family at one
 * service, a contact list, loading and error flags, and the commands for refreshing and for
 * choosing a contact. Every setter returns early when the value is unchanged and otherwise raises
 * PropertyChanged. The setters behind the derived TryAgainCommand also announce it. Choosing a
 * contact works through the object's own event: setting SelectedContact runs
 * ContactSelectedCommand and then clears the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Enhanced.Mobile.Forms.Shared.Models;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Contacts
{
    public class ServiceFamilyContactsViewModel : IFamilyServiceSlideModel, INotifyPropertyChanged
    {
        private Guid _serviceId;
        private int _providerId;
        private Guid _familyId;
        private string _familyName;
        private string _serviceName;
        private bool _isEnterprise;
        private string _errorMessage;
        private bool _hasError;
        private IList<FamilyServiceContactModel> _contacts;
        private bool _isLoading;
        private Command _refreshCommand;
        private FamilyServiceContactModel _selectedContact;
        private Command<FamilyServiceContactModel> _contactSelectedCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public ServiceFamilyContactsViewModel()
        {
            // Starts with an empty list so a bound list view has something to show before data is
            // assigned.
            this.Contacts = new List<FamilyServiceContactModel>();

            // Subscribed in the constructor, so this handler runs before any handler a view
            // attaches later; those later handlers receive the SelectedContact event after the
            // property has already been cleared.
            this.PropertyChanged += (s, e) =>
            {
                // Reacts only to a non-null selection, which also stops the reset below from
                // triggering the command a second time.
                if (e.PropertyName != nameof(SelectedContact) || this.SelectedContact == null)
                {
                    return;
                }

                // When no command is set or CanExecute returns false, nothing runs, but the
                // selection is still cleared.
                if (this.ContactSelectedCommand?.CanExecute(this.SelectedContact) == true)
                {
                    this.ContactSelectedCommand.Execute(this.SelectedContact);
                }

                // Clearing the selection lets the user tap the same contact again, since setting
                // an equal value would otherwise be ignored by the setter's early return.
                SelectedContact = null;
            };
        }

        public Guid ServiceId
        {
            get => _serviceId;
            set
            {
                if (_serviceId == value)
                {
                    return;
                }
                _serviceId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ServiceId)));
            }
        }

        public int ProviderId
        {
            get => _providerId;
            set
            {
                if (_providerId == value)
                {
                    return;
                }
                _providerId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProviderId)));
            }
        }

        public Guid FamilyId
        {
            get => _familyId;
            set
            {
                if (_familyId == value)
                {
                    return;
                }

                _familyId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FamilyId)));
            }
        }

        public string FamilyName
        {
            get => _familyName;
            set
            {
                // Ordinal comparison means a change of letter case alone still counts as a change
                // and raises the event.
                if (string.Equals(_familyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _familyName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FamilyName)));
            }
        }

        public string ServiceName
        {
            get => _serviceName;
            set
            {
                if (string.Equals(_serviceName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _serviceName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ServiceName)));
            }
        }

        public bool IsEnterprise
        {
            get => _isEnterprise;
            set
            {
                if (_isEnterprise == value)
                {
                    return;
                }
                _isEnterprise = value;
                // TryAgainCommand is computed from IsEnterprise, so bindings are told to re-read
                // it whenever this flag flips.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TryAgainCommand)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEnterprise)));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ErrorMessage)));
            }
        }
        
        public bool HasError
        {
            get => _hasError;
            set
            {
                if (_hasError == value)
                {
                    return;
                }

                _hasError = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasError)));
            }
        }

        /// <summary>
        /// Enterprise slides get no retry command; others reuse RefreshCommand, so a null
        /// RefreshCommand also gives null here.
        /// </summary>
        public Command TryAgainCommand => this.IsEnterprise
            ? null
            : this.RefreshCommand;

        public IList<FamilyServiceContactModel> Contacts
        {
            get => _contacts;
            set
            {
                // Equals compares the stored list with the new one, which for a List<T> means
                // instance identity: assigning the same list again raises nothing, and changes
                // made inside the list are not announced by this setter.
                if (Equals(_contacts, value))
                {
                    return;
                }

                _contacts = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Contacts)));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value)
                {
                    return;
                }
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }
        
        public Command RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value))
                {
                    return;
                }

                _refreshCommand = value;

                // Announces TryAgainCommand as well, because it returns this command whenever
                // IsEnterprise is false.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TryAgainCommand)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RefreshCommand)));
            }
        }

        public FamilyServiceContactModel SelectedContact
        {
            get => _selectedContact;
            set
            {
                if (Equals(_selectedContact, value))
                {
                    return;
                }
                _selectedContact = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedContact)));
            }
        }

        public Command<FamilyServiceContactModel> ContactSelectedCommand
        {
            get => _contactSelectedCommand;
            set
            {
                if (Equals(_contactSelectedCommand, value))
                {
                    return;
                }
                _contactSelectedCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ContactSelectedCommand)));
            }
        }

        /// <summary>
        /// Raising with no subscribers is a no-op because of the null-conditional call, although
        /// the constructor's own handler means there is always at least one.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
