/*
 * Row that toggles whether one child is included in the shared filter. Filtered is read live from
 * the filtered unit of work on every get. Setting it to a new value runs an async command that
 * writes the value to the store and takes at least one second.
 */
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class FilterChildViewModel : TableDefaultRowViewModel
	{
		private readonly int _childId;
		private readonly IFilteredUnitOfWork _filteredUnitOfWork;

		private ICommand SetFilteredCommand { get; }

		private bool _canSetFiltered;
		public bool CanSetFiltered
		{
			get => _canSetFiltered;
			set => SetProperty(ref _canSetFiltered, value);
		}
		
		public Gender Gender { get; }

		public bool Filtered
		{
			get => _filteredUnitOfWork.GetChildFiltered(_childId);
			set
			{
				if (Filtered == value)
				{
					return;
				}

				SetFilteredCommand.Execute(value);
				RaisePropertyChanged(() => Filtered);
			}
		}

		public FilterChildViewModel(Forms.Dto.Child child, IFilteredUnitOfWork filteredUnitOfWork)
		{
			_childId = child.ChildId;
			_filteredUnitOfWork = filteredUnitOfWork;

			Gender = child.Gender;
			Text = child.FullName();
			// The command's can-execute condition reads CanSetFiltered, which starts as false.
			SetFilteredCommand = new AsyncDelegateCommand<bool>(SetFilteredAsync, () => CanSetFiltered);
		}

		private async Task SetFilteredAsync(bool filtered, CancellationToken cancellationToken)
		{
			// The one-second delay runs alongside the store update, so the row's animation plays
			// in full even when the update is quick. The token cancels both.
			var animationTask = Task.Delay(1000, cancellationToken);
			var setFilteredTask = _filteredUnitOfWork.SetChildFilteredAsync(_childId, filtered, cancellationToken);
			
			await Task.WhenAll(animationTask, setFilteredTask);
		}
	}
}
