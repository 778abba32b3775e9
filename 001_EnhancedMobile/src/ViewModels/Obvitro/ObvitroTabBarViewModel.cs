/*
 * Root tab bar screen that builds its four tab view models itself and gives them all the same
 * filtered unit of work, so filter changes reach every tab. It forwards its own Prepare and
 * Initialize calls to them.
 */
using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	[RootViewModel]
	public sealed class ObvitroTabBarViewModel : BaseViewModel
	{
		public DailyJournalsViewModel DailyJournalsViewModel { get; }
		public ObservationsViewModel ObservationsViewModel { get; }
		public ImagesCollectionViewModel ImagesCollectionViewModel { get; }
		public FiltersViewModel FiltersViewModel { get; }

		public ObvitroTabBarViewModel(IObvitroContentAvailableService obvitroContentAvailableService, IMvxMessenger messenger, IFilteredUnitOfWork filteredUnitOfWork)
		{
			DailyJournalsViewModel = new DailyJournalsViewModel(filteredUnitOfWork);
			ObservationsViewModel = new ObservationsViewModel(filteredUnitOfWork);
			ImagesCollectionViewModel = new ImagesCollectionViewModel(filteredUnitOfWork);
			FiltersViewModel = new FiltersViewModel(obvitroContentAvailableService, messenger, filteredUnitOfWork);
		}

		public override void Prepare()
		{
			// Tabs are prepared in order. DailyJournalsViewModel.Prepare is where that tab
			// subscribes to the store.
			DailyJournalsViewModel.Prepare();
			ObservationsViewModel.Prepare();
			ImagesCollectionViewModel.Prepare();
			FiltersViewModel.Prepare();
		}

		public override async Task Initialize()
		{
			// Each Initialize is awaited before the next one starts, so they run one after another
			// rather than at the same time.
			await DailyJournalsViewModel.Initialize();
			await ObservationsViewModel.Initialize();
			await ImagesCollectionViewModel.Initialize();
			await FiltersViewModel.Initialize();
		}
	}
}
