/*
 * Navigation event data with a target Url; Cancelled has no setter here, so through this interface
 * a navigation is stopped only by calling Cancel.
 */
namespace Enhanced.Mobile.Forms.Shared.Converters
{
    public interface INavigatingEventArgs
    {
        bool Cancelled { get; }

        string Url { get; }

        void Cancel();
    }
}
