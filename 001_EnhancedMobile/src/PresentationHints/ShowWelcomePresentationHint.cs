/*
 * Empty MvvmCross presentation hint whose type alone carries the request.
 */
using JetBrains.Annotations;
using MvvmCross.ViewModels;

namespace Enhanced.Mobile.PresentationHints
{
    [UsedImplicitly]
    public sealed class ShowWelcomePresentationHint : MvxPresentationHint
    {
    }
}
