// Stand-in for MvvmCross's Android view interfaces (written from this app's calls): an activity or fragment
// that shows a view model, whose binding context reads that view model.
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public interface IMvxAndroidView : IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        /// <summary>
        /// Setting it also makes it the binding context's data context.
        /// </summary>
        IMvxViewModel ViewModel { get; set; }

        object DataContext { get; set; }
    }

    public interface IMvxAndroidView<TViewModel> : IMvxAndroidView
        where TViewModel : class, IMvxViewModel
    {
        new TViewModel ViewModel { get; set; }
    }
}
