namespace Enhanced.Mobile.ViewModels
{
    using System.Threading.Tasks;
    using MvvmCross.ViewModels;

    /// <summary>
    /// Initialization abstract class.
    /// </summary>
    public abstract class InitializeViewModel<TParameters> : BaseViewModel, IMvxViewModel<TParameters>
    {
        /// <summary>
        /// Simplified Initialization that only requires the parameter portion.
        /// </summary>
        /// <param name="parameter">Initialize Parameter.</param>
        public abstract void Prepare(TParameters parameter);

        /// <summary>
        /// Only defers to the base Initialize; subclasses receive parameters through Prepare.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
        }
    }
}
