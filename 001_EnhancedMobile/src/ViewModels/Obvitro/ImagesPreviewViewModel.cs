/*
 * Preview screen whose list, selection and Prepare come from ImagesViewModel.
 */
namespace Enhanced.Mobile.ViewModels.Obvitro
{
    public sealed class ImagesPreviewViewModel : ImagesViewModel
    {
        public ImagesPreviewViewModel()
        {
        }
    }
}
