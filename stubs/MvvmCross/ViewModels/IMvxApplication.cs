// Stand-in for MvvmCross's application object (written from this app's calls).
namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        /// <summary>
        /// Called by setup once the application object is made and registered.
        /// </summary>
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }
    }
}
