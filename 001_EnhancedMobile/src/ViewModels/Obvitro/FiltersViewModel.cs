/*
 * Filter screen with two sections: one row per child known to the content service, then one row
 * per FilterPeriod value, all sharing one filtered unit of work. It listens weakly to the
 * service's Refreshed event and rebuilds the child section when that event fires. RefreshCommand
 * asks the service to refresh, and ViewDestroy disposes the subscription.
 */
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Models;
using Enhanced.Mobile.Resources.Obvitro;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.WeakSubscription;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public class FiltersViewModel : BaseViewModel
	{
		private readonly IObvitroContentAvailableService _obvitroContentAvailableService;
		private readonly IMvxMessenger _messenger;
		private readonly IFilteredUnitOfWork _filteredUnitOfWork;

		private readonly IDisposable _obvitroContentAvailableServiceRefreshedSubscription;

		private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

		public ObservableCollection<TableSectionViewModel> TableSectionViewModels
		{
			get => _tableSectionViewModels;
			private set => SetProperty(ref _tableSectionViewModels, value);
		}

		bool _canRefresh;
		
		/// <summary>
		/// Refreshing is always the inverse of CanRefresh, so the setter raises change
		/// notifications for both.
		/// </summary>
		public bool Refreshing => !CanRefresh;

		public bool CanRefresh
		{
			get => _canRefresh;
			private set
			{
				if (_canRefresh == value)
				{
					return;
				}

				_canRefresh = value;
				RaisePropertyChanged(() => Refreshing);
				RaisePropertyChanged(() => CanRefresh);
			}
		}

		public ICommand RefreshCommand { get; }

		public FiltersViewModel(IObvitroContentAvailableService obvitroContentAvailableService, IMvxMessenger messenger,
			IFilteredUnitOfWork filteredUnitOfWork)
		{
			_obvitroContentAvailableService = obvitroContentAvailableService;
			_messenger = messenger;
			_filteredUnitOfWork = filteredUnitOfWork;
			
			// The event is looked up by name on the service's runtime type. The weak subscription
			// lets the service raise Refreshed without keeping this view model alive.
			_obvitroContentAvailableServiceRefreshedSubscription = _obvitroContentAvailableService
				.GetType()
				.GetEvent(nameof(_obvitroContentAvailableService.Refreshed))
				.WeakSubscribe(_obvitroContentAvailableService, ObvitroContentAvailableServiceOnRefreshed);

			RefreshCommand = new AsyncDelegateCommand(RefreshAsync, () => CanRefresh);
		}

		public override void ViewDestroy(bool viewFinishing = true)
		{
			_obvitroContentAvailableServiceRefreshedSubscription.Dispose();

			base.ViewDestroy(viewFinishing);
		}

		public override void Prepare()
		{
			// Order matters: the Refreshed handler replaces the rows of index 0, so the child
			// section must stay first.
			TableSectionViewModels = new ObservableCollection<TableSectionViewModel>
			{
				new TableSectionViewModel(new ObservableCollection<FilterChildViewModel>(_obvitroContentAvailableService.Children.Select(c =>
				{
					return new FilterChildViewModel(c, _filteredUnitOfWork);
				})))
				{
					Title = FilterViewModelResources.ChildInstructions
				},
				
				new TableSectionViewModel(new ObservableCollection<FilterDatePeriodViewModel>(Enum.GetValues(typeof(FilterPeriod)).Cast<FilterPeriod>().Select(p =>
				{
					return new FilterDatePeriodViewModel(_messenger, _filteredUnitOfWork, p);
				})))
				{
					Title = FilterViewModelResources.PeriodInstructions
				}
			};
		}

		private void ObvitroContentAvailableServiceOnRefreshed(object sender, EventArgs eventArgs)
		{
			// Only the child rows are replaced; the period rows and their messenger subscriptions
			// stay. This needs Prepare to have run first, because TableSectionViewModels is null
			// until then.
			TableSectionViewModels[0].TableRowViewModels = new ObservableCollection<TableRowViewModel>(
				_obvitroContentAvailableService.Children.Select(c =>
				{
					return new FilterChildViewModel(c, _filteredUnitOfWork);
				}));
		}

		private async Task RefreshAsync(CancellationToken cancellationToken)
		{
			// The one-second delay task is passed to the service together with the same
			// cancellation token.
			var animationTask = Task.Delay(1000, cancellationToken);
			await _obvitroContentAvailableService.RefreshAsync(animationTask, cancellationToken);
		}
	}
}
