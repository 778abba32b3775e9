// Stand-in for MvvmCross's Network plugin reachability (written from this app's calls): a host is
// reachable when a TCP connection to it opens within the timeout.
using System;
using System.Net.Sockets;

namespace MvvmCross.Plugin.Network.Reachability
{
    public class MvxReachability : IMvxReachability
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(3);

        /// <summary>
        /// A URL is tried on its own port; a bare host name on port 80.
        /// </summary>
        public bool IsHostReachable(string host)
        {
            var port = 80;
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
            {
                host = uri.Host;
                port = uri.Port;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(host, port).Wait(Timeout) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
