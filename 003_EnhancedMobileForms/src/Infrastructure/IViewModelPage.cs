/*
 * Lets a page expose its strongly typed view model, both readable and settable.
 */
namespace Enhanced.Mobile.Forms.Infrastructure
{
    public interface IViewModelPage<TViewModel> where TViewModel : IViewModel
    {
        TViewModel ViewModel { get; set; }
    }
}
