/*
 * Base for detail pages that show an optional images section and then titled text sections.
 * Sections are appended to TableSectionViewModels in the order that subclasses call the two add
 * methods.
 */
using Enhanced.Mobile.Forms.Dto;
using System.Collections.ObjectModel;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public abstract class ImageAndTextViewModel<TParameters> : InitializeViewModel<TParameters>
	{
		public ObservableCollection<TableSectionViewModel> TableSectionViewModels { get; }

		protected ImageAndTextViewModel()
		{
			TableSectionViewModels = new ObservableCollection<TableSectionViewModel>();
		}

		protected void AddTableImagesRowViewModel(ImagesViewModel.Parameters imagesViewModelParameters)
		{
			// A null or zero-length image array adds no section. The parameters object itself must
			// not be null.
			if (imagesViewModelParameters.ImageViewModelParameters is null ||
			    imagesViewModelParameters.ImageViewModelParameters.Length == 0)
			{
				return;
			}
			
			var imagesViewModel = new ImagesViewModel();
			imagesViewModel.Prepare(imagesViewModelParameters);

			var tableImagesRowViewModel = new TableImagesRowViewModel
			{
				ImagesViewModel = imagesViewModel
			};
			
			TableSectionViewModels.Add(new TableSectionViewModel(tableImagesRowViewModel));
		}
		
		protected void AddTableTextRowViewModel(string sectionTitle, string rowText)
		{
			// Null, empty or whitespace-only text adds no section, so a journal with only a
			// reflection shows one text section.
			if (string.IsNullOrWhiteSpace(rowText))
			{
				return;
			}
			
			var tableTextRowViewModel = new TableTextRowViewModel
			{
				Text = rowText
			};
			
			TableSectionViewModels.Add(new TableSectionViewModel(tableTextRowViewModel) { Title = sectionTitle });
		}
	}
}
