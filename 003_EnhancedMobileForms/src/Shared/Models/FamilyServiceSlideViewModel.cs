/*
 * Drives a slide view of items of type T, tracking the loading state, error state, selected slide
 * and item collection for data binding. Each setter raises PropertyChanged only when the value
 * actually changes, so bound views update once per real change. ShowIndicators has no storage and
 * is recomputed from ItemsSource, so its notification is raised by hand whenever the collection is
 * replaced or its contents change. The two message methods switch the view into an error state,
 * one with a retry command and one without.
 */
namespace Enhanced.Mobile.Forms.Shared.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;

    public class FamilyServiceSlideViewModel<T> : INotifyPropertyChanged where T : IFamilyServiceSlideModel
    {
        private string _errorMessage;

        private Command _tryAgainCommand;

        private bool _isLoading;

        private bool _hasError;

        private ObservableCollection<T> _itemsSource;

        private int _selectedSlideIndex;

        public string ErrorMessage
        {
            get => _errorMessage;

            set
            {
                // Ordinal comparison; two nulls count as equal, so clearing an already empty
                // message raises nothing.
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        public Command TryAgainCommand
        {
            get => _tryAgainCommand;

            set
            {
                if (Equals(_tryAgainCommand, value))
                {
                    return;
                }

                _tryAgainCommand = value;
                OnPropertyChanged();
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

                OnPropertyChanged();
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

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A null ItemsSource lifts the comparison to null, which is false; one item gives false,
        /// two or more give true.
        /// </summary>
        public bool ShowIndicators => ItemsSource?.Count > 1;

        public int SelectedSlideIndex
        {
            get => _selectedSlideIndex;

            set
            {
                if (_selectedSlideIndex == value)
                {
                    return;
                }

                _selectedSlideIndex = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<T> ItemsSource
        {
            get => _itemsSource;

            set
            {
                if (Equals(_itemsSource, value))
                {
                    return;
                }

                // Detach from the old collection first so its later changes no longer trigger
                // ShowIndicators here and it holds no handler reference to this model.
                if (_itemsSource != null)
                {
                    _itemsSource.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                _itemsSource = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ShowIndicators));

                if (_itemsSource != null)
                {
                    _itemsSource.CollectionChanged += OnItemsSourceCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Any add, remove, replace, move or reset may change the count, so ShowIndicators is
        /// re-announced for every event.
        /// </summary>
        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(ShowIndicators));
        }

        /// <summary>
        /// Reuses the error state to show an empty-data message; a null command leaves nothing to
        /// retry.
        /// </summary>
        public void SetNoDataMessage(string message)
        {
            HasError = true;
            IsLoading = false;
            ErrorMessage = message;
            TryAgainCommand = null;
        }

        public void SetErrorMessage(string errorMessage, Action retryAction)
        {
            HasError = true;
            IsLoading = false;
            ErrorMessage = errorMessage;
            // A fresh Command on each call never equals the previous one, so TryAgainCommand
            // always raises a change.
            TryAgainCommand = new Command(retryAction);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
