// Stand-in for MvvmCross's Network plugin reachability (written from this app's calls).
namespace MvvmCross.Plugin.Network.Reachability
{
    public interface IMvxReachability
    {
        /// <summary>
        /// Whether <paramref name="host"/> (a host name or a URL) answers on the network.
        /// </summary>
        bool IsHostReachable(string host);
    }
}
