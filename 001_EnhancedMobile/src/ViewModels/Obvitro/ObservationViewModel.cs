/*
 * Builds the read-only content of one observation. It adds an images row and then three titled
 * text rows, for observations, reflection and intentional teaching. It then stamps the creation
 * date as the footer of the last table section.
 */
using System.Linq;
using Enhanced.Mobile.Infrastructure;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class ObservationViewModel : ImageAndTextViewModel<ObservationViewModel.Parameters>
	{
		public override void Prepare(Parameters parameters)
		{
			AddTableImagesRowViewModel(parameters.ImagesViewModelParameters);
			AddTableTextRowViewModel("Observations", parameters.Observations);
			AddTableTextRowViewModel("Reflection", parameters.Reflection);
			AddTableTextRowViewModel("Intentional Teaching", parameters.IntentionalTeaching);

			// The footer goes on whichever section was added last. If the helpers added no
			// sections, no footer is set. The "D" format gives the culture's long date pattern.
			TableSectionViewModel tableSectionViewModel = TableSectionViewModels.LastOrDefault();
			if (tableSectionViewModel != null)
				tableSectionViewModel.Footer = $"Created {parameters.Date:D}";
		}

		public sealed class Parameters
		{
			public string Title { get; set; }
			public System.DateTimeOffset Date { get; set; }
			public string Observations { get; set; }
			public string Reflection { get; set; }
			public string IntentionalTeaching { get; set; }
			public ImagesViewModel.Parameters ImagesViewModelParameters { get; set; }
		}
	}
}
