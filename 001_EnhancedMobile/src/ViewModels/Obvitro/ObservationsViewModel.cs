/*
 * Lists the filtered observations as tappable cells and supports searching them. With no search
 * text, the cell list follows the source collection's change events item by item. While a search
 * is active, those events are ignored, and the list is rebuilt from the search filter whenever the
 * text changes or the source is refreshed. Tapping a cell passes its observation id to
 * ShowCommand, which looks the observation up again and opens its tab bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Resources.Obvitro;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class ObservationsViewModel : BaseViewModel
	{
		/// <summary>
		/// FilteredObservations must implement INotifyCollectionChanged, because Prepare casts it
		/// to that interface to subscribe.
		/// </summary>
		private readonly IFilteredUnitOfWork _filteredUnitOfWork;
		private string _searchText;
		private ObservableCollection<ObservationCellViewModel> _observationCellViewModels;
		private bool _hasItems;

		public ObservationsViewModel(IFilteredUnitOfWork filteredUnitOfWork)
		{
			_filteredUnitOfWork = filteredUnitOfWork;
			// The command takes an observation id, and each cell wraps it with its own id.
			ShowCommand = new AsyncDelegateCommand<int>(Show);
		}

		public ObservableCollection<ObservationCellViewModel> ObservationCellViewModels
		{
			get => _observationCellViewModels;
			private set
			{
				if (Equals(_observationCellViewModels, value)) return;
				_observationCellViewModels = value;
				RaisePropertyChanged(() => ObservationCellViewModels);
			}
		}

		public string NoItemsText => string.Format(ObvitroTabBarViewModelResources.NoItemsFormat, ObvitroTabBarViewModelResources.Observations);

		public bool HasItems
		{
			get => _hasItems;
			set
			{
				if (_hasItems == value) return;
				_hasItems = value;
				RaisePropertyChanged(() => HasItems);
			}
		}
		public string SearchText
		{
			get => _searchText;
			set
			{
				// Every real change of text refilters at once, while setting the same string again
				// does nothing.
				if (string.Equals(_searchText, value)) return;
				_searchText = value;
				RaisePropertyChanged(() => SearchText);
				UpdateSearchResults();
			}
		}

		public ICommand ShowCommand { get; }

		/// <summary>
		/// The id is looked up in the current filtered list. If the observation is no longer there,
		/// no navigation happens. Each image becomes a medium-size image parameter carrying the
		/// observation's date.
		/// </summary>
		private async Task Show(int observationId, CancellationToken cancellationToken)
		{
			Observation observation = _filteredUnitOfWork.FilteredObservations.FirstOrDefault(o => o.ObservationId == observationId);
			if (observation == null) return;
			await ShowViewModel<ObservationTabBarViewModel, ObservationTabBarViewModel.Parameters>(
					new ObservationTabBarViewModel.Parameters
					{
						ObservationId = observation.ObservationId,
						Title = observation.Title,
						Date = observation.Date,
						Observations = observation.Observations,
						Reflection = observation.Reflection,
						IntentionalTeaching = observation.IntentionalTeaching,
						ImagesViewModelParameters = new ImagesViewModel.Parameters
						{
							ImageViewModelParameters = observation.Images.Select(i => new ImageViewModel.Parameters
							{
								ImageId = i.ImageId,
								Date = observation.Date,
								Size = ImageViewModel.ConverterSize.Medium,
							}).ToArray(),
						},
					});
		}

		#region Prepare, Initialize and Clean Up
		public override void Prepare()
		{
			// A shared factory, so the first build and the Add and Reset handlers create cells in
			// the same way.
			Func<Observation, ObservationCellViewModel> viewModelFunc = observation => new ObservationCellViewModel(observation, ShowCommand);

			ObservationCellViewModels = new ObservableCollection<ObservationCellViewModel>(_filteredUnitOfWork.FilteredObservations.Select(viewModelFunc));

			HasItems = ObservationCellViewModels.Any();

			((INotifyCollectionChanged) _filteredUnitOfWork.FilteredObservations).CollectionChanged += (_, eventArgs) =>
			{
				// While a search is active, cell indices no longer match the source, so positional
				// updates would be wrong. Refreshed and SearchText rebuild the list instead.
				if (!string.IsNullOrWhiteSpace(_searchText)) return; // Only update it via the UI.

				switch (eventArgs.Action)
				{
					case NotifyCollectionChangedAction.Add:
						// Cells are inserted at the source's own indices. For example, two items
						// starting at index 3 go to 3 and 4, which keeps the lists aligned one to
						// one.
						for (var i = 0; i < eventArgs.NewItems.Count; i++)
							ObservationCellViewModels.Insert(eventArgs.NewStartingIndex + i, viewModelFunc((Observation)eventArgs.NewItems[i]));
						HasItems = ObservationCellViewModels.Any();
						break;
					case NotifyCollectionChangedAction.Remove:
						// Every removal shifts later cells down, so the same start index is
						// removed each time. For example, two items at index 5 remove index 5
						// twice.
						for (var i = 0; i < eventArgs.OldItems.Count; i++)
							ObservationCellViewModels.RemoveAt(eventArgs.OldStartingIndex);
						HasItems = ObservationCellViewModels.Any();
						break;
					case NotifyCollectionChangedAction.Reset:
						ObservationCellViewModels = new ObservableCollection<ObservationCellViewModel>(_filteredUnitOfWork.FilteredObservations.Select(viewModelFunc));
						HasItems = ObservationCellViewModels.Any();
						break;
					// Replace and Move are not handled and throw.
					default:
						throw new ArgumentOutOfRangeException(nameof(eventArgs), eventArgs, null);
				}
			};

			_filteredUnitOfWork.Refreshed += (c, e) =>
			{
				// Without a search, the collection change handler already keeps the list in sync.
				// With one, the filter is rerun against the refreshed data.
				if (string.IsNullOrWhiteSpace(_searchText)) return; // Only update it via the UI.

				UpdateSearchResults();
			};
		}

		private void UpdateSearchResults()
		{
			// Blank text keeps every observation. Otherwise, a culture-aware, case-insensitive
			// substring match on the title, roll name or service name selects an observation. A
			// null roll or name makes the comparison null, and null >= 0 is false, so that test
			// simply fails.
			IEnumerable<Observation> observations = string.IsNullOrWhiteSpace(_searchText)
					? _filteredUnitOfWork.FilteredObservations
					: _filteredUnitOfWork.FilteredObservations.Where(o =>
							o.Title.IndexOf(_searchText, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
							o.Roll?.Name?.IndexOf(_searchText, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
							o.Roll?.Service?.Name?.IndexOf(_searchText, StringComparison.CurrentCultureIgnoreCase) >= 0);
			// The whole collection is replaced, which raises a property change rather than item
			// events.
			ObservationCellViewModels = new ObservableCollection<ObservationCellViewModel>(observations.Select(o => new ObservationCellViewModel(o, ShowCommand)));
			HasItems = ObservationCellViewModels.Any();
		}
		#endregion

		public sealed class ObservationCellViewModel : BaseViewModel
		{
			private readonly Observation _observation;

			public ObservationCellViewModel(Observation observation, ICommand showCommand)
			{
				_observation = observation;
				// The cell's command takes no parameter and forwards its own observation id to the
				// list's ShowCommand.
				ShowCommand = new DelegateCommand(() => showCommand.Execute(_observation.ObservationId));
			}

			public string Title => _observation.Title;

			public string Description
			{
				get
				{
					// Joins the long date, the roll name and the service name with commas,
					// dropping null or empty parts. An observation without a roll therefore shows
					// only its date.
					string date = _observation.Date.ToString("dddd, d MMMM yyyy");
					var values = new List<string> { date, _observation.Roll?.Name, _observation.Roll?.Service?.Name };
					return string.Join(", ", values.Where(x => !string.IsNullOrEmpty(x)));
				}
			}

			public ICommand ShowCommand { get; }
		}
	}
}
