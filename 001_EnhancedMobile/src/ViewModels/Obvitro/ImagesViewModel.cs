/*
 * Holds a list of image view models with a selected index and an empty flag, and opens a preview
 * when an image is tapped. ShowImage turns the current list into navigation parameters. Prepare on
 * the receiving view model turns those parameters back into new ImageViewModel instances, each of
 * which loads its own Uri.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Resources.Obvitro;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
    public class ImagesViewModel : InitializeViewModel<ImagesViewModel.Parameters>
    {
        private int _selectedIndex;
        private ObservableCollection<ImageViewModel> _imageViewModels;
        private bool _hasItems;
        private ICommand _showImageCommand;

        public ImagesViewModel()
        {
            // The command's parameter is typed as the ImageViewModel to show.
            ShowImageCommand = new AsyncDelegateCommand<ImageViewModel>(ShowImage);
        }
        
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                RaisePropertyChanged(() => SelectedIndex);
            }
        }
        
        /// <summary>
        /// Subclasses may replace the whole collection; the setter notifies only when the instance
        /// changes, so edits inside the collection rely on its own change events.
        /// </summary>
        public ObservableCollection<ImageViewModel> ImageViewModels
        {
            get => _imageViewModels;
            protected set
            {
                if (Equals(_imageViewModels, value)) return;
                _imageViewModels = value;
                RaisePropertyChanged(() => ImageViewModels);
            }
        }
        
        public string NoItemsText => string.Format(ObvitroTabBarViewModelResources.NoItemsFormat, ObvitroTabBarViewModelResources.Images);
        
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
        
        public ICommand ShowImageCommand
        {
            get => _showImageCommand;
            private set
            {
                if (Equals(_showImageCommand, value)) return;
                _showImageCommand = value;
                RaisePropertyChanged(() => ShowImageCommand);
            }
        }

        private async Task ShowImage(ImageViewModel imageViewModel, CancellationToken cancellationToken)
        {
            // Only ImageId and Date are carried over, with the size set to Large, so the preview
            // builds fresh view models; SelectedIndex becomes -1 when IndexOf does not find the
            // item.
            await ShowViewModel<ImagesPreviewViewModel, Parameters>(new Parameters
            {
                SelectedIndex = ImageViewModels.IndexOf(imageViewModel), 
                ImageViewModelParameters = ImageViewModels
                    .Select(vm => new ImageViewModel.Parameters {ImageId = vm.ImageId, Date = vm.Date, Size = ImageViewModel.ConverterSize.Large})
                    .ToArray()
            });
        }
     
        public override void Prepare(Parameters parameters)
        { 
            SelectedIndex = parameters.SelectedIndex;
            // Each parameter set becomes a new ImageViewModel, so Uris are resolved again, from
            // the image cache when it already holds them.
            ImageViewModels = new ObservableCollection<ImageViewModel>(parameters.ImageViewModelParameters.Select(imageViewModelParameters =>
            {
                var vm = new ImageViewModel();
                vm.Prepare(imageViewModelParameters);
                return vm;
            }));
            // An empty parameter array leaves HasItems false.
            HasItems = ImageViewModels.Any();
        }

        /// <summary>
        /// Navigation payload: the position of the tapped image and one parameter set per image, in
        /// list order.
        /// </summary>
        public class Parameters
        {
            public int SelectedIndex { get; set; }
            public ImageViewModel.Parameters[] ImageViewModelParameters { get; set; }
        }
    }
}
