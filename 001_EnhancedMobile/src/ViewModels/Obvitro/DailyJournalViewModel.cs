/*
 * Shows one daily journal as a table. Prepare stores the parameters, sets the navigation title,
 * and adds an images section and up to three titled text sections, skipping any that are empty. It
 * then puts the creation date in the footer of whichever section ends up last.
 */
using System;
using System.Linq;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class DailyJournalViewModel : ImageAndTextViewModel<DailyJournalViewModel.Parameters>
	{
		public sealed class Parameters
		{
			public string Title { get; set; }
			public DateTimeOffset Date { get; set; }
			public string WhatHappened { get; set; }
			public string Reflection { get; set; }
			public string IntentionalTeaching { get; set; }
			public ImagesViewModel.Parameters ImagesViewModelParameters { get; set; }
		}

		private Parameters _parameters;
		
		public override void Prepare(Parameters parameters)
		{
			_parameters = parameters;
			NavigationItemTitle = parameters.Title;
			
			AddTableImagesRowViewModel(parameters.ImagesViewModelParameters);
			AddTableTextRowViewModel("What Happened", parameters.WhatHappened);
			AddTableTextRowViewModel("Reflection", parameters.Reflection);
			AddTableTextRowViewModel("Intentional Teaching", parameters.IntentionalTeaching);

			// If every part was empty, no section exists, LastOrDefault gives null, and no footer
			// is set.
			var tableSectionViewModel = TableSectionViewModels.LastOrDefault();

			if (tableSectionViewModel is not null)
			{
				tableSectionViewModel.Footer = $"Created {_parameters.Date:D}";
			}
		}
	}
}
