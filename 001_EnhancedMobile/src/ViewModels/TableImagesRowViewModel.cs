/*
 * Table row holding an ImagesViewModel that notifies bindings only when a different instance is
 * assigned.
 */
using Enhanced.Mobile.ViewModels.Obvitro;

namespace Enhanced.Mobile.ViewModels
{
    public class TableImagesRowViewModel : TableRowViewModel
    {
        private ImagesViewModel imagesViewModel;
        public ImagesViewModel ImagesViewModel
        {
            get => this.imagesViewModel;
            set
            {
                // Static Equals accepts null on either side and, unless ImagesViewModel overrides
                // Equals, compares references.
                if (Equals(this.imagesViewModel, value))
                {
                    return;
                }

                this.imagesViewModel = value;
                this.RaisePropertyChanged(() => this.ImagesViewModel);
            }
        }
    }
}
