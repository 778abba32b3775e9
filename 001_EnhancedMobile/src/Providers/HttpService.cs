/*
 * Sends GET, form POST and JSON POST/PUT requests and returns the response body as a string, or as
 * bytes for GetOctetStreamAsync. Each request method gets a fresh HttpClient from GetHttpClient.
 * That method raises HttpClientCreated so subscribers can adjust the client, and it awaits a task
 * they may supply before handing the client out. Every response then passes through CheckResponse
 * before its body is read. CheckResponse enforces a minimum app version announced by the server
 * and, when asked, turns failure status codes into exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Exceptions;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Exceptions;
using MvvmCross.Core;

namespace Enhanced.Mobile.Providers
{
    internal sealed class HttpService : IHttpService
    {
        public HttpService(IStoreService storeService)
        {
            _storeService = storeService;
        }

        public async Task<string> GetAsync(string requestUri, object keyValuePairs, bool ensureSuccessStatusCode, CancellationToken cancellationToken)
        {
            // Setting Query replaces any query string already present in requestUri with the
            // encoded pairs built by GetQuery.
            var uriBuilder = new UriBuilder(requestUri)
            {
                Query = GetQuery(keyValuePairs.ToSimplePropertyDictionary())
            };

            // The usings nest, so the response is disposed before the client, and the body is read
            // inside the block while both are still alive.
            using (var httpClient = await GetHttpClient())
            using (var httpResponseMessage = await httpClient.GetAsync(uriBuilder.Uri, cancellationToken))
            {
                // Runs before the body is read, so a version or status failure throws without any
                // content being read.
                CheckResponse(httpResponseMessage, ensureSuccessStatusCode);

                return await httpResponseMessage.Content.ReadAsStringAsync()
                                                .WithCancellationToken(cancellationToken);
            }
        }

        public async Task<byte[]> GetOctetStreamAsync(string requestUri, object keyValuePairs, bool ensureSuccessStatusCode, CancellationToken cancellationToken)
        {
            var uriBuilder = new UriBuilder(requestUri)
            {
                Query = GetQuery(keyValuePairs.ToSimplePropertyDictionary())
            };

            using (var httpClient = await GetHttpClient())
            using (var httpResponseMessage = await httpClient.GetAsync(uriBuilder.Uri, cancellationToken))
            {
                CheckResponse(httpResponseMessage, ensureSuccessStatusCode);

                return await httpResponseMessage.Content.ReadAsByteArrayAsync()
                                                .WithCancellationToken(cancellationToken);
            }
        }

        /// <summary>
        /// Joins the pairs as key=value separated by &amp;, URL-encoding both sides with
        /// WebUtility.UrlEncode. For the pairs (q, "a b") and (n, "1") the result is q=a+b&amp;n=1.
        /// An empty sequence gives an empty string.
        /// </summary>
        private static string GetQuery(IEnumerable<KeyValuePair<string, string>> keyValuePairs)
        {
            var stringBuilder = new StringBuilder();
            foreach (var keyValuePair in keyValuePairs)
            {
                // The separator is added only once something has been written, so the string never
                // starts with &.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("&");
                }

                var key = WebUtility.UrlEncode(keyValuePair.Key);
                var value = WebUtility.UrlEncode(keyValuePair.Value);
                stringBuilder.AppendFormat("{0}={1}", key, value);
            }

            return stringBuilder.ToString();
        }

        public async Task<string> PostAsync(string requestUri, object keyValuePairs, bool ensureSuccessStatusCode, CancellationToken cancellationToken)
        {
            // The form body comes from the same property dictionary that the GET methods put in
            // the query string, and it is disposed together with the response.
            using (var httpClient = await GetHttpClient())
            using (var httpContent = new FormUrlEncodedContent(keyValuePairs.ToSimplePropertyDictionary()))
            using (var httpResponseMessage = await httpClient.PostAsync(requestUri, httpContent, cancellationToken))
            {
                CheckResponse(httpResponseMessage, ensureSuccessStatusCode);

                return await httpResponseMessage.Content.ReadAsStringAsync()
                                                .WithCancellationToken(cancellationToken);
            }
        }

        public async Task<string> PostJsonAsync<TModel>(string requestUri, TModel model, bool ensureSuccessStatusCode, CancellationToken cancellationToken)
        {
            using (var httpClient = await GetHttpClient())
            using (var httpResponseMessage = await httpClient.PostAsJsonAsync(requestUri, model, cancellationToken))
            {
                CheckResponse(httpResponseMessage, ensureSuccessStatusCode);

                return await httpResponseMessage.Content.ReadAsStringAsync()
                                                .WithCancellationToken(cancellationToken);
            }
        }

        public async Task<string> PutJsonAsync<TModel>(string requestUri, TModel model, bool ensureSuccessStatusCode, CancellationToken cancellationToken)
        {
            using (var httpClient = await GetHttpClient())
            using (var httpResponseMessage = await httpClient.PutAsJsonAsync(requestUri, model, cancellationToken))
            {
                CheckResponse(httpResponseMessage, ensureSuccessStatusCode);

                return await httpResponseMessage.Content.ReadAsStringAsync()
                                                .WithCancellationToken(cancellationToken);
            }
        }

        /// <summary>
        /// Returns a new client on every call, and the caller owns it and must dispose it.
        /// Disposing the client also disposes the handler because disposeHandler is true. Gzip and
        /// deflate responses are decompressed automatically, and the 60-second timeout is set
        /// before any subscriber sees the client.
        /// </summary>
        public async Task<HttpClient> GetHttpClient()
        {
            var httpClientHandler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip
            };
            var httpClient = new HttpClient(httpClientHandler, true);
            try
            {
                httpClient.Timeout = TimeSpan.FromSeconds(60);

                var httpClientCreatedEventArgs = new HttpClientCreatedEventArgs(httpClient);
                OnHttpClientCreated(httpClientCreatedEventArgs);
                // The client is returned only after a task supplied by a subscriber has finished;
                // if that task faults, the exception reaches the catch below.
                if (httpClientCreatedEventArgs.Task != null)
                {
                    await httpClientCreatedEventArgs.Task;
                }

                return httpClient;
            }
            catch
            {
                // The client has not reached a caller yet, so it is disposed here before
                // rethrowing; otherwise it and its handler would never be released.
                httpClient.Dispose();
                throw;
            }
        }

        public event EventHandler<HttpClientCreatedEventArgs> HttpClientCreated;

        private void OnHttpClientCreated(HttpClientCreatedEventArgs eventArgs)
        {
            HttpClientCreated?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// The version check runs whatever ensureSuccessStatusCode says, so even callers that
        /// accept error responses get MinimumAppVersionException when the store service rejects the
        /// version in X-MinimumAppVersion.
        /// </summary>
        private void CheckResponse(HttpResponseMessage httpResponseMessage, bool ensureSuccessStatusCode)
        {
            if (httpResponseMessage.Headers.TryGetValues("X-MinimumAppVersion", out var minimumAppVersions))
            {
                // SingleOrDefault throws InvalidOperationException if the header carries more than
                // one value.
                var minimumAppVersion = minimumAppVersions.SingleOrDefault();
                if (minimumAppVersion != null && _storeService.IsMinimumAppVersion(minimumAppVersion) == false)
                {
                    throw new MinimumAppVersionException();
                }
            }

            if (ensureSuccessStatusCode)
            {
                // Gone and Unauthorized become HttpServiceException carrying the status code, so
                // callers can catch them by code, as the registration code does for Gone. Any
                // other failure status reaches EnsureSuccessStatusCode and throws
                // HttpRequestException.
                if (httpResponseMessage.StatusCode == HttpStatusCode.Gone ||
                    httpResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new HttpServiceException(httpResponseMessage.StatusCode);
                }

                httpResponseMessage.EnsureSuccessStatusCode();
            }
        }

        private readonly IStoreService _storeService;
    }
}
