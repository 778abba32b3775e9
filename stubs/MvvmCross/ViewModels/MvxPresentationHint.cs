// Stand-in for MvvmCross's MvxPresentationHint (written from this app's calls): the base of the
// hints a view presenter acts on.
namespace MvvmCross.ViewModels
{
    public abstract class MvxPresentationHint
    {
    }
}
