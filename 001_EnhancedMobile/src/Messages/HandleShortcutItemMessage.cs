/*
 * Immutable messenger message carrying a view model name as a string, set once by the sender at
 * construction.
 */
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;

namespace Enhanced.Mobile.Messages
{
    [UsedImplicitly]
    public sealed class HandleShortcutItemMessage : MvxMessage
    {
        public HandleShortcutItemMessage(object sender, string viewModel) : base(sender)
        {
            ViewModel = viewModel;
        }

        public string ViewModel { get; }
    }
}
