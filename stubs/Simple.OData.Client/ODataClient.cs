// Stand-in for Simple.OData.Client's ODataClient, written from this app's calls: typed requests
// (For<T>) against an OData v4 service, sent with the HttpClient from the settings, answers read
// with Newtonsoft.Json.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Simple.OData.Client
{
    public class ODataClient
    {
        private readonly ODataClientSettings _settings;
        private readonly ConcurrentDictionary<Type, string> _entitySetNames = new ConcurrentDictionary<Type, string>();
        private readonly object _metadataLock = new object();
        private readonly JsonSerializer _serializer;
        private Task<ServiceMetadata> _metadataTask;

        public ODataClient(ODataClientSettings settings)
        {
            _settings = settings;
            // The app's default Json.NET settings (its NodaTime converters) apply; Edm.Duration
            // values come as ISO 8601 text, which Json.NET cannot read into TimeSpan by itself.
            _serializer = JsonSerializer.CreateDefault();
            _serializer.Converters.Add(new DurationConverter());
        }

        /// <summary>
        /// A request on the entity set that the name resolver picks for <typeparamref name="T"/>.
        /// </summary>
        public BoundClient<T> For<T>()
            where T : class
        {
            return new BoundClient<T>(this);
        }

        /// <summary>
        /// The service's $metadata, read once. A failed read is not kept, so the next request asks
        /// again.
        /// </summary>
        internal async Task<ServiceMetadata> GetMetadataAsync(CancellationToken cancellationToken)
        {
            Task<ServiceMetadata> metadataTask;
            lock (_metadataLock)
            {
                metadataTask = _metadataTask;
                if (metadataTask == null)
                {
                    metadataTask = _metadataTask = LoadMetadataAsync();
                    // Forgotten when it fails, even when every caller has stopped waiting by then.
                    _ = metadataTask.ContinueWith(failed =>
                    {
                        lock (_metadataLock)
                        {
                            if (_metadataTask == failed)
                            {
                                _metadataTask = null;
                            }
                        }
                    }, TaskContinuationOptions.NotOnRanToCompletion);
                }
            }

            return await metadataTask.WaitAsync(cancellationToken);
        }

        internal string GetEntitySetName(Type type, ServiceMetadata metadata)
        {
            return _entitySetNames.GetOrAdd(type, t => metadata.FindEntitySet(t, _settings.NameMatchResolver));
        }

        /// <summary>
        /// Reads the entries of a collection answer ({"value":[...]}), following
        /// "@odata.nextLink" while the service pages the result.
        /// </summary>
        internal async Task<List<T>> ReadEntriesAsync<T>(string uri, CancellationToken cancellationToken)
        {
            var entries = new List<T>();
            while (uri != null)
            {
                var body = await SendAsync(uri, cancellationToken);
                var feed = Deserialize<ODataFeed<T>>(body);
                if (feed.Value != null)
                {
                    entries.AddRange(feed.Value);
                }

                uri = feed.NextLink;
            }

            return entries;
        }

        private async Task<ServiceMetadata> LoadMetadataAsync()
        {
            // Not cancelled by the first caller's token: the result is shared by later requests.
            var csdl = await SendAsync("$metadata", CancellationToken.None);
            return ServiceMetadata.Parse(csdl);
        }

        private async Task<string> SendAsync(string uri, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, ResolveUri(uri)))
            {
                var beforeRequestAsync = _settings.BeforeRequestAsync;
                if (beforeRequestAsync != null)
                {
                    foreach (Func<HttpRequestMessage, Task> handler in beforeRequestAsync.GetInvocationList())
                    {
                        await handler(request);
                    }
                }

                using (var response = await _settings.HttpClient.SendAsync(request, cancellationToken))
                {
                    var body = await response.Content.ReadAsStringAsync(cancellationToken);
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException(
                            $"OData request {request.RequestUri} failed: {(int)response.StatusCode} {response.ReasonPhrase} {body}",
                            null, response.StatusCode);
                    }

                    return body;
                }
            }
        }

        /// <summary>
        /// Relative addresses are taken below the HttpClient's BaseAddress (the service root),
        /// whether or not it ends with a slash.
        /// </summary>
        private Uri ResolveUri(string uri)
        {
            var address = new Uri(uri, UriKind.RelativeOrAbsolute);
            var baseAddress = _settings.HttpClient.BaseAddress;
            if (address.IsAbsoluteUri || baseAddress == null)
            {
                return address;
            }

            var root = baseAddress.AbsoluteUri.EndsWith("/", StringComparison.Ordinal)
                ? baseAddress
                : new Uri(baseAddress.AbsoluteUri + "/");
            return new Uri(root, uri);
        }

        private TValue Deserialize<TValue>(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                return _serializer.Deserialize<TValue>(reader);
            }
        }
    }
}
