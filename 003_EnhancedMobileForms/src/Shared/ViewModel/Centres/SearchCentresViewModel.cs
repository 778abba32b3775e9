/*
 * Runs a centre search for the typed term and fills one observable list that the view binds to,
 * along with loading, error and no-match flags. SearchCommand calls Search, which resets the flags
 * and the list, awaits the parents service with the trimmed term, and adds one CentreDetail per
 * returned centre. Each search takes a number from a counter, so only the newest one may change
 * the state. CentreSelectedCommand pushes the add-centre screen with the chosen entry.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.ViewModel.Centres
{
    /// <summary>
    /// Finds centres by name. Choosing one opens it to be added.
    /// </summary>
    public class SearchCentresViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly IParentsService _parentsService;
        private readonly INavigationService _navigationService;

        private string _searchTerm;
        private bool _isLoading;
        private bool _hasError;
        private bool _noMatch;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only searches that pass the blank check increment this. Search keeps its own copy and
        /// compares it with this field after the await.
        /// </summary>
        private int _lastSearch;

        public SearchCentresViewModel(IParentsService parentsService, INavigationService navigationService)
        {
            _parentsService = parentsService;
            _navigationService = navigationService;

            // The list is created once and only cleared and refilled, so the view stays bound to
            // the same object.
            Centres = new ObservableCollection<CentreDetail<(int ProviderId, int ServiceId)>>();
            SearchCommand = new Command(async () => await Search());
            // The chosen entry is passed on unchanged inside AddCentreParameters, pushed rather
            // than shown modally.
            CentreSelectedCommand = new Command<CentreDetail<(int ProviderId, int ServiceId)>>(async centre =>
                await _navigationService.PushAsync<AddCentreViewModel, AddCentreParameters>(new AddCentreParameters(centre)));
        }

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                // The comparison is ordinal, so a change of case alone, such as "park" to "Park",
                // still raises PropertyChanged.
                if (string.Equals(_searchTerm, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchTerm = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<CentreDetail<(int ProviderId, int ServiceId)>> Centres { get; }

        public bool IsLoading
        {
            get => _isLoading;
            private set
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
            private set
            {
                if (_hasError == value)
                {
                    return;
                }

                _hasError = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage => AppResources.SearchCentres_ErrorMessage;

        /// <summary>
        /// True after a search that found no centre.
        /// </summary>
        public bool NoMatch
        {
            get => _noMatch;
            private set
            {
                if (_noMatch == value)
                {
                    return;
                }

                _noMatch = value;
                OnPropertyChanged();
            }
        }

        public string NoMatchTitle => AppResources.AddCentre_CouldntMatchTitle;

        public string NoMatchMessage => AppResources.AddCentre_CouldntMatchMessage;

        public ICommand SearchCommand { get; }

        public ICommand CentreSelectedCommand { get; }

        public async Task Search()
        {
            // A null, empty or all-space term returns before the counter moves, so a search
            // already running stays the latest and keeps its results.
            if (string.IsNullOrWhiteSpace(SearchTerm))
            {
                return;
            }

            // Only the search started last shows its results, should an earlier one answer later.
            var search = ++_lastSearch;
            try
            {
                IsLoading = true;
                HasError = false;
                NoMatch = false;
                // The old results disappear as soon as a new search starts, even if that search
                // later fails.
                Centres.Clear();

                // The term is trimmed only for the request; SearchTerm keeps the spaces that were
                // typed.
                var response = await _parentsService.SearchCentre(SearchTerm.Trim());
                if (search != _lastSearch)
                {
                    return;
                }

                foreach (var service in response.Centres)
                {
                    // Each entry is keyed by the tuple of the centre's provider id and service id,
                    // for example (12, 345), and paired with the returned centre.
                    Centres.Add(new CentreDetail<(int ProviderId, int ServiceId)>((service.ProviderId, service.ServiceQikKidsId), service));
                }

                // This is true only when the reply had no centres. A failed request leaves it
                // false and sets HasError instead.
                NoMatch = Centres.Count == 0;
            }
            catch (Exception)
            {
                // The exception's details are dropped; only the newest search turns it into the
                // error flag.
                if (search == _lastSearch)
                {
                    HasError = true;
                }
            }
            finally
            {
                // A stale reply can't end the loading state of the search still running.
                if (search == _lastSearch)
                {
                    IsLoading = false;
                }
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
