/*
 * View models that take typed parameters through Initialise; the in modifier makes the parameter
 * type contravariant.
 */
namespace Enhanced.Mobile.Forms.Infrastructure
{
    public interface IViewModel<in TParameters> : IViewModel where TParameters : IViewModelParameters
    {
        void Initialise(TParameters parameters);
    }
}
