// Stand-in for Simple.OData.Client's ODataClientSettings, written from this app's calls: the
// HttpClient to send with (its BaseAddress is the service root), the name resolver and a hook run
// before each request.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Simple.OData.Client
{
    public class ODataClientSettings
    {
        public ODataClientSettings(HttpClient httpClient)
        {
            HttpClient = httpClient;
        }

        /// <summary>
        /// Every request is sent with this client, relative to its BaseAddress.
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Picks the entity set for a CLR type (see <see cref="INameMatchResolver"/>). Without one,
        /// names are compared ignoring case.
        /// </summary>
        public INameMatchResolver NameMatchResolver { get; set; }

        /// <summary>
        /// Awaited before each request is sent (the $metadata request too); every handler added
        /// with += runs, in order.
        /// </summary>
        public Func<HttpRequestMessage, Task> BeforeRequestAsync { get; set; }
    }
}
