using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Contracts
{
    /// <summary>
    /// Raised for each new HttpClient before it is handed out. A handler that sets up the client
    /// asynchronously (for example adding an authorisation header) puts that work in Task, and
    /// the client is handed out only after it has completed.
    /// </summary>
    public class HttpClientCreatedEventArgs : EventArgs
    {
        public HttpClientCreatedEventArgs(HttpClient httpClient)
        {
            HttpClient = httpClient;
        }

        public HttpClient HttpClient { get; }

        public Task Task { get; set; }
    }
}
