/*
 * Declares HTTP calls that return bodies as strings or bytes. GET and POST take request data as an
 * object, JSON POST and PUT take a typed model, and an event carries HttpClientCreatedEventArgs.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IHttpService
    {
        /// <summary>
        /// Every request method takes an ensureSuccessStatusCode flag and a CancellationToken, so
        /// status checking and cancellation are chosen per call.
        /// </summary>
        Task<string> GetAsync(string requestUri, object keyValuePairs, bool ensureSuccessStatusCode, CancellationToken cancellationToken);

        /// <summary>
        /// Returned through a Task, so obtaining the client may itself be asynchronous.
        /// </summary>
        Task<HttpClient> GetHttpClient();

        Task<byte[]> GetOctetStreamAsync(string requestUri, object keyValuePairs, bool ensureSuccessStatusCode, CancellationToken cancellationToken);

        Task<string> PostAsync(string requestUri, object keyValuePairs, bool ensureSuccessStatusCode, CancellationToken cancellationToken);

        Task<string> PostJsonAsync<TModel>(string requestUri, TModel model, bool ensureSuccessStatusCode, CancellationToken cancellationToken);

        Task<string> PutJsonAsync<TModel>(string requestUri, TModel model, bool ensureSuccessStatusCode, CancellationToken cancellationToken);

        event EventHandler<HttpClientCreatedEventArgs> HttpClientCreated;
    }

}
