/*
 * Empty MvvmCross presentation hint; its type alone is the signal to the presenter.
 */
using JetBrains.Annotations;
using MvvmCross.ViewModels;

namespace Enhanced.Mobile.PresentationHints
{
    [UsedImplicitly]
    public sealed class ShowDrawerPresentationHint : MvxPresentationHint
    {
    }
}
