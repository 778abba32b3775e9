using Enhanced.Mobile.Contracts;
using JetBrains.Annotations;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// On Android a view model's activity or fragment is made after the navigation call returns,
    /// on the main loop; half a second lets it come up before a presentation hint is sent to it.
    /// </summary>
    [UsedImplicitly]
    internal sealed class PlatformService : IPlatformService
    {
        public int ShowViewModelDelay => 500;
    }
}
