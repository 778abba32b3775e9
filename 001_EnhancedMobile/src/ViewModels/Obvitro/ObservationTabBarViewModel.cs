/*
 * Hosts the two tabs of a single observation: its content and its children. The constructor builds
 * both child view models. Each Prepare and Initialize call on this view model is passed on to both
 * children, always the content tab first. The incoming parameters are split so that each child
 * gets only the fields it uses.
 */
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class ObservationTabBarViewModel : InitializeViewModel<ObservationTabBarViewModel.Parameters>
	{
		/// <summary>
		/// The children exist from construction, so Prepare can reach them straight away. The unit
		/// of work is passed only to the children tab.
		/// </summary>
		public ObservationTabBarViewModel(IUnitOfWork unitOfWork)
		{
			ObservationViewModel = new ObservationViewModel();
			ObservationChildrenViewModel = new ObservationChildrenViewModel(unitOfWork);
		}

		public ObservationViewModel ObservationViewModel { get; }
		public ObservationChildrenViewModel ObservationChildrenViewModel { get; }

		#region Prepare, Initialize and Clean Up
		public override void Prepare(Parameters parameters)
		{
			NavigationItemTitle = parameters.Title;
			// The display fields go to the content tab. Only ObservationId goes to the children
			// tab, which loads its own data.
			ObservationViewModel.Prepare(new ObservationViewModel.Parameters
			{
				Title = parameters.Title,
				Date = parameters.Date,
				Observations = parameters.Observations,
				Reflection = parameters.Reflection,
				IntentionalTeaching = parameters.IntentionalTeaching,
				ImagesViewModelParameters = parameters.ImagesViewModelParameters,
			});
			ObservationChildrenViewModel.Prepare(new ObservationChildrenViewModel.Parameters
			{
				ObservationId = parameters.ObservationId,
			});
		}

		/// <summary>
		/// The parameterless Prepare is also passed on, so any base-class preparation in either
		/// child still runs.
		/// </summary>
		public override void Prepare()
		{
			ObservationViewModel.Prepare();
			ObservationChildrenViewModel.Prepare();
		}

		/// <summary>
		/// The calls run one after the other, so the children tab starts initializing only after
		/// the content tab has finished.
		/// </summary>
		public override async Task Initialize()
		{
			await ObservationViewModel.Initialize();
			await ObservationChildrenViewModel.Initialize();
		}
		#endregion

		public sealed class Parameters
		{
			public int ObservationId { get; set; }
			public string Title { get; set; }
			public System.DateTimeOffset Date { get; set; }
			public string Observations { get; set; }
			public string Reflection { get; set; }
			public string IntentionalTeaching { get; set; }
			public ImagesViewModel.Parameters ImagesViewModelParameters { get; set; }
		}
	}
}
