/*
 * Builds image view models from the filtered image collection and keeps them in step with it.
 * Prepare creates one ImageViewModel per image through a shared factory. It then listens to the
 * source's change events, inserting, removing or rebuilding entries so that positions match the
 * source and HasItems stays current.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Enhanced.Mobile.Contracts;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
    public sealed class ImagesCollectionViewModel : ImagesViewModel
    {
        private readonly IFilteredUnitOfWork _filteredUnitOfWork;

        public ImagesCollectionViewModel(IFilteredUnitOfWork filteredUnitOfWork)
        {
            _filteredUnitOfWork = filteredUnitOfWork;
        }

        public override void Prepare()
        {
            // Every created item is prepared with the Large size.
            Func<Forms.Dto.Image, ImageViewModel> imageViewModelFactoryFunc = i =>
            {
                var vm = new ImageViewModel();
                vm.Prepare(new ImageViewModel.Parameters {ImageId = i.ImageId, Date = i.Date, Size = ImageViewModel.ConverterSize.Large});
                return vm;
            };

            // The source must also implement INotifyCollectionChanged, because the subscription
            // below casts it directly and would throw otherwise.
            ImageViewModels = new ObservableCollection<ImageViewModel>(_filteredUnitOfWork.FilteredImages.Select(imageViewModelFactoryFunc));
            HasItems = ImageViewModels.Any();

            ((INotifyCollectionChanged) _filteredUnitOfWork.FilteredImages).CollectionChanged += (_, eventArgs) =>
            {
                switch (eventArgs.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        for (var index = 0; index < eventArgs.NewItems.Count; index++)
                        {
                            // Items land at the source's starting index plus their offset, so two
                            // images added at index 3 become entries 3 and 4.
                            ImageViewModels.Insert(eventArgs.NewStartingIndex + index, imageViewModelFactoryFunc((Forms.Dto.Image) eventArgs.NewItems[index]));
                        }
                        HasItems = ImageViewModels.Any();
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        for (var index = 0; index < eventArgs.OldItems.Count; index++)
                        {
                            // Removing at the same index each time works because later entries
                            // shift down: removing two items from index 3 takes the old entries 3
                            // and 4.
                            ImageViewModels.RemoveAt(eventArgs.OldStartingIndex);
                        }
                        HasItems = ImageViewModels.Any();
                        break;
                    
                    case NotifyCollectionChangedAction.Reset:
                        // Reset replaces the whole collection, and the property setter raises
                        // ImageViewModels so bindings pick up the new instance.
                        ImageViewModels = new ObservableCollection<ImageViewModel>(_filteredUnitOfWork.FilteredImages.Select(imageViewModelFactoryFunc));
                        HasItems = ImageViewModels.Any();
                        break;
                    
                    default:
                        // Move and Replace actions reach this branch and throw.
                        throw new ArgumentOutOfRangeException(nameof(eventArgs), eventArgs, null);
                }
            };
        }
    }
}
