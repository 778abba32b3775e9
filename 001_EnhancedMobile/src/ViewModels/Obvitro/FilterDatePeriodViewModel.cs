/*
 * Row for one FilterPeriod value that shows a checkmark when it is the period currently set in the
 * filtered unit of work, and makes it current when selected. Every instance listens for
 * FilterPeriodChangedMessage on the main thread and recomputes its own checkmark, so choosing one
 * row updates the others. The subscription is released in ViewDestroy.
 */
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Infrastructure;
using Humanizer;
using MvvmCross.Plugin.Messenger;
using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Messages;
using Enhanced.Mobile.Models;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class FilterDatePeriodViewModel : ProgressAccessoryRowViewModel
	{
		private readonly IFilteredUnitOfWork _filteredUnitOfWork;
		private readonly FilterPeriod _filterPeriod;
		private readonly IDisposable _filterPeriodChangedSubscription;
		
		public FilterDatePeriodViewModel(
			IMvxMessenger messenger,
			IFilteredUnitOfWork filteredUnitOfWork,
			FilterPeriod filterPeriod)
		{
			_filteredUnitOfWork = filteredUnitOfWork;
			_filterPeriod = filterPeriod;

			_filterPeriodChangedSubscription = messenger.SubscribeOnMainThread<FilterPeriodChangedMessage>(
				OnFilterPeriodChangedMessage);

			// Sets the initial checkmark. The handler ignores its argument, so passing null is
			// fine.
			OnFilterPeriodChangedMessage(null);

			SelectedCommand = new AsyncDelegateCommand(
				SetFilteredAsync,
				() => CanSelectedCommand);
			
			Text = filterPeriod.Humanize();
		}
		
		public override void ViewDestroy(bool viewFinishing = true)
		{
			_filterPeriodChangedSubscription.Dispose();

			base.ViewDestroy(viewFinishing);
		}

		private void OnFilterPeriodChangedMessage(FilterPeriodChangedMessage filterPeriodChangedMessage)
		{
			AccessoryType = _filteredUnitOfWork.GetPeriodFiltered() == _filterPeriod
				? AccessoryType.Checkmark
				: AccessoryType.None;
		}

		private async Task SetFilteredAsync(CancellationToken cancellationToken)
		{
			var currentFilterPeriod = _filteredUnitOfWork.GetPeriodFiltered();

			// Selecting the period that is already current does nothing and has no delay.
			if (currentFilterPeriod != _filterPeriod)
			{
				// A 250 ms minimum, run at the same time as the store update.
				var animationTask = Task.Delay(250, cancellationToken);
				var setFilteredTask = _filteredUnitOfWork.SetPeriodFilteredAsync(_filterPeriod, cancellationToken);
			
				await Task.WhenAll(animationTask, setFilteredTask);
			}
		}
	}
}
