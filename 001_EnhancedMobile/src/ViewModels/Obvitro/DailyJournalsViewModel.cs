/*
 * Lists the journals held by the filtered unit of work as cell view models, keeps that list in
 * step with the store, and opens one journal on demand. Prepare builds the first cells and
 * subscribes to the store. With no search text, collection change events are mirrored into the
 * cell list one insert or removal at a time. With search text, those events are ignored and the
 * store's Refreshed event rebuilds the list through UpdateSearchResults. A cell sends its journal
 * id to ShowCommand, which loads the journal with its images and navigates to
 * DailyJournalViewModel.
 */
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Simple.OData.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Resources.Obvitro;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class DailyJournalsViewModel : BaseViewModel
	{
		/// <summary>
		/// Row for one journal. Its ShowCommand wraps the parent's command so the view can run it
		/// without an argument.
		/// </summary>
		public sealed class DailyJournalCellViewModel : BaseViewModel
		{
			private readonly DailyJournal _dailyJournal;
			
			public string Title => _dailyJournal.Title;

			/// <summary>
			/// Joins the formatted date, roll name and service name with commas and drops null or
			/// empty parts, so a journal without a roll shows only its date.
			/// </summary>
			public string Description =>
				string.Join(", ", new[]
				{
					_dailyJournal.Date.ToString("dddd, d MMMM yyyy"),
					_dailyJournal.Roll?.Name,
					_dailyJournal.Roll?.Service?.Name
				}.Where(di => !string.IsNullOrEmpty(di)));

			public ICommand ShowCommand { get; }

			public DailyJournalCellViewModel(DailyJournal dailyJournal, ICommand showCommand)
			{
				_dailyJournal = dailyJournal;

				ShowCommand = new DelegateCommand(() =>
				{
					showCommand.Execute(_dailyJournal.DailyJournalId);
				});
			}
		}
		
		private readonly IFilteredUnitOfWork _filteredUnitOfWork;
		private readonly IUnitOfWork _unitOfWork;

		private string _searchText;
		private ObservableCollection<DailyJournalCellViewModel> _dailyJournalCellViewModels;

		public ObservableCollection<DailyJournalCellViewModel> DailyJournalCellViewModels
		{
			get => _dailyJournalCellViewModels;
			private set => SetProperty(ref _dailyJournalCellViewModels, value);
		}

		public string NoItemsText => string.Format(ObvitroTabBarViewModelResources.NoItemsFormat,
			ObvitroTabBarViewModelResources.DailyJournals);

		private bool _hasItems;

		public bool HasItems
		{
			get => _hasItems;
			set => SetProperty(ref _hasItems, value);
		}

		public string SearchText
		{
			get => _searchText;
			set
			{
				// Ordinal comparison keeps an unchanged value, including null to null, from
				// rebuilding the list.
				if (string.Equals(_searchText, value, StringComparison.Ordinal))
				{
					return;
				}

				_searchText = value;
				RaisePropertyChanged(() => SearchText);

				UpdateSearchResults();
			}
		}

		public ICommand ShowCommand { get; }
		
		public DailyJournalsViewModel(IFilteredUnitOfWork filteredUnitOfWork)
		{
			_filteredUnitOfWork = filteredUnitOfWork;
			// Taken from the MvvmCross container rather than passed in, and used only to get the
			// OData client in Show.
			_unitOfWork = Mvx.IoCProvider.Resolve<IUnitOfWork>();
			
			ShowCommand = new AsyncDelegateCommand<int>(Show);
		}

		private async Task Show(int dailyJournalId, CancellationToken cancellationToken)
		{
			var oDataClient = await _unitOfWork.GetOdataClientAsync();
			var dailyJournal = await oDataClient.For<DailyJournal>()
				.Expand(dj => dj.Images)
				.Filter(dj => dj.DailyJournalId == dailyJournalId)
				.FindEntryAsync(cancellationToken);

			// When no journal matches the id, nothing is shown.
			if (dailyJournal is null)
			{
				return;
			}

			// Each image gets the journal's date and the medium size. A null Images collection
			// leaves ImageViewModelParameters null, and the journal page then adds no images
			// section.
			var dailyJournalViewModelParameters = new DailyJournalViewModel.Parameters
			{
				Title = dailyJournal.Title,
				Date = dailyJournal.Date,
				WhatHappened = dailyJournal.WhatHappened,
				Reflection = dailyJournal.Reflection,
				IntentionalTeaching = dailyJournal.IntentionalTeaching,
				ImagesViewModelParameters = new ImagesViewModel.Parameters
				{
					ImageViewModelParameters = dailyJournal.Images?.Select(i => new ImageViewModel.Parameters
					{
						ImageId = i.ImageId,
						Date = dailyJournal.Date,
						Size = ImageViewModel.ConverterSize.Medium
					}).ToArray()
				}
			};
			
			await ShowViewModel<DailyJournalViewModel, DailyJournalViewModel.Parameters>(dailyJournalViewModelParameters);
		}

		public override void Prepare()
		{
			DailyJournalCellViewModels = new ObservableCollection<DailyJournalCellViewModel>(_filteredUnitOfWork.FilteredDailyJournals.Select(dailyJournal =>
			{
				return new DailyJournalCellViewModel(dailyJournal, ShowCommand);
			}));

			HasItems = DailyJournalCellViewModels.Any();
			
			((INotifyCollectionChanged) _filteredUnitOfWork.FilteredDailyJournals).CollectionChanged += (_, eventArgs) =>
			{
				// While a search is active, the visible list is a filtered subset, so positional
				// events from the full store would not line up with it. The Refreshed handler
				// rebuilds it instead.
				if (!string.IsNullOrWhiteSpace(_searchText))
				{
					return;
				}

				switch (eventArgs.Action)
				{
					case NotifyCollectionChangedAction.Add:
					{
						for (var i = 0; i < eventArgs.NewItems.Count; i++)
						{
							var dailyJournal = (DailyJournal) eventArgs.NewItems[i];
							var dailyJournalItemViewModel = ToDailyJournalsViewModelDailyJournalCellViewModel(dailyJournal);
							
							// NewStartingIndex + i keeps added items in store order; for example,
							// two items added at 3 go to 3 and 4.
							DailyJournalCellViewModels.Insert(eventArgs.NewStartingIndex + i, dailyJournalItemViewModel);
						}
						
						HasItems = DailyJournalCellViewModels.Any();

						break;
					}
					case NotifyCollectionChangedAction.Remove:
					{
						for (var i = 0; i < eventArgs.OldItems.Count; i++)
						{
							// Each RemoveAt shifts later items down, so removing at the same index
							// OldItems.Count times deletes the whole contiguous block.
							DailyJournalCellViewModels.RemoveAt(eventArgs.OldStartingIndex);
						}
						
						HasItems = DailyJournalCellViewModels.Any();

						break;
					}
					case NotifyCollectionChangedAction.Reset:
						DailyJournalCellViewModels = new ObservableCollection<DailyJournalCellViewModel>(_filteredUnitOfWork.FilteredDailyJournals.Select(ToDailyJournalsViewModelDailyJournalCellViewModel));
						HasItems = DailyJournalCellViewModels.Any();
						break;
					// Move and Replace actions are not handled and throw here.
					default:
						throw new ArgumentOutOfRangeException(nameof(eventArgs), eventArgs, null);
				}
			};

			_filteredUnitOfWork.Refreshed += (_, _) =>
			{
				// Without search text, the CollectionChanged handler has already kept the list
				// current.
				if (string.IsNullOrWhiteSpace(_searchText))
				{
					return;
				}

				UpdateSearchResults();
			};
		}

		/// <summary>
		/// Rebuilds the whole cell list from the store. When search text is set, it keeps journals
		/// whose title, roll name or service name contains the text, ignoring case. A null roll or
		/// service counts as no match, because the lifted comparison on a null index yields false.
		/// </summary>
		private void UpdateSearchResults()
		{
			IEnumerable<DailyJournal> dailyJournals;
			
			if (string.IsNullOrWhiteSpace(_searchText))
			{
				dailyJournals = _filteredUnitOfWork.FilteredDailyJournals;
			}
			else
			{
				dailyJournals = _filteredUnitOfWork.FilteredDailyJournals.Where(dj =>
				{
					return dj.Title.IndexOf(_searchText, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
					       (dj.Roll?.Name.IndexOf(_searchText, StringComparison.CurrentCultureIgnoreCase) >= 0) ||
					       (dj.Roll?.Service?.Name.IndexOf(_searchText, StringComparison.CurrentCultureIgnoreCase) >= 0);
				});
			}

			DailyJournalCellViewModels = new ObservableCollection<DailyJournalCellViewModel>(dailyJournals.Select(dj =>
			{
				return new DailyJournalCellViewModel(dj, ShowCommand);
			}));
			
			HasItems = DailyJournalCellViewModels.Any();
		}

		private DailyJournalCellViewModel ToDailyJournalsViewModelDailyJournalCellViewModel(
			DailyJournal dailyJournal)
		{
			return new DailyJournalCellViewModel(dailyJournal, ShowCommand);
		}
	}
}
