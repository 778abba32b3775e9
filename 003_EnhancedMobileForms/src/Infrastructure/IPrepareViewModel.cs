using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// Ways to prepare the ViewModel
    /// </summary>
    public interface IPrepareViewModel
    {
        bool CanPrepare();

        /// <summary>
        /// Both prepare methods take the same context; one is asynchronous, one synchronous.
        /// </summary>
        Task PrepareAsync(ViewModelPrepareContext prepareContext);

        void Prepare(ViewModelPrepareContext prepareContext);
    }
}
