/*
 * MvvmCross presentation hint whose only content is a Xamarin.Forms background colour for modal
 * presentation.
 */
using JetBrains.Annotations;
using MvvmCross.ViewModels;
using Xamarin.Forms;

namespace Enhanced.Mobile.PresentationHints
{
    [UsedImplicitly]
    public sealed class ChangeModalPresentationPresentationHint : MvxPresentationHint
    {
        public Color BackgroundColor { get; [UsedImplicitly] set; }
    }
}
