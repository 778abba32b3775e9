// Stand-in for MvvmCross's MvxNullViewModel (written from this app's calls): the view model of a
// view that has none of its own (the splash screen).
namespace MvvmCross.ViewModels
{
    public sealed class MvxNullViewModel : MvxViewModel
    {
    }
}
