// Stand-in for MvvmCross's view model interfaces (written from this app's calls): the lifecycle
// that navigation and the views drive.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModel
    {
        /// <summary>
        /// Runs first, after construction.
        /// </summary>
        void Prepare();

        /// <summary>
        /// Runs after Prepare (and Prepare with the parameter), before the view is shown.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// The task of the Initialize call that navigation started.
        /// </summary>
        Task InitializeTask { get; set; }

        void ViewCreated();

        void ViewAppearing();

        void ViewAppeared();

        void ViewDisappearing();

        void ViewDisappeared();

        void ViewDestroy(bool viewFinishing = true);

        /// <summary>
        /// Writes the view model's state into <paramref name="state"/> (the view saving its
        /// instance state).
        /// </summary>
        void SaveState(IMvxBundle state);

        /// <summary>
        /// Reads back what SaveState wrote (the view being re-created).
        /// </summary>
        void ReloadState(IMvxBundle state);
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        /// <summary>
        /// Receives the navigation parameter; runs after Prepare().
        /// </summary>
        void Prepare(TParameter parameter);
    }
}
