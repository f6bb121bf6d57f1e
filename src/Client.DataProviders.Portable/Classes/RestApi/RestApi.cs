/*
 * Every call goes through CreateRequest, which resolves the path against ApiUrl, attaches the
 * current token and an optional JSON body. The response then passes EnsureSuccess, which turns any
 * non-success status into a BaseException carrying the status code. Get and Post read the whole
 * body as text and deserialize it from JSON. GetContent instead returns the content as soon as the
 * headers arrive. The token is read from app state on every request, so a login that sets it
 * applies to all later calls.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;
using Client.DataProviders.Portable.Interfaces;
using Client.Standalone.DataProviders.Portable.Interfaces;
using Newtonsoft.Json;
using Portable.Core.Exceptions;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    /// <summary>
    /// JSON over HTTP to ApiUrl, with the token the server gave at login.
    /// </summary>
    public class RestApi : IV10RestApi
    {
        readonly IAppSettings _appSettings;
        readonly IAppState _appState;
        /// <summary>
        /// One client per instance, reused for every request it sends.
        /// </summary>
        readonly HttpClient _client = new HttpClient();

        public RestApi(IAppSettings appSettings, IAppState appState)
        {
            _appSettings = appSettings;
            _appState = appState;
        }

        public async Task<T> Get<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(await Send(HttpMethod.Get, path, null));
        }

        public async Task<T> Post<T>(string path, object data)
        {
            return JsonConvert.DeserializeObject<T>(await Send(HttpMethod.Post, path, data));
        }

        public async Task Delete(string path)
        {
            await Send(HttpMethod.Delete, path, null);
        }

        public async Task<byte[]> GetBytes(string path)
        {
            // Buffers the whole body in memory and cannot be cancelled.
            return await (await GetContent(path, CancellationToken.None)).ReadAsByteArrayAsync();
        }

        public async Task<HttpContent> GetContent(string path, CancellationToken cancellationToken)
        {
            // ResponseHeadersRead returns once the headers arrive, so the caller reads a body that
            // may still be downloading.
            var response = await _client.SendAsync(CreateRequest(HttpMethod.Get, path, null), HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            await EnsureSuccess(response);
            return response.Content;
        }

        async Task<string> Send(HttpMethod method, string path, object data)
        {
            var response = await _client.SendAsync(CreateRequest(method, path, data));
            await EnsureSuccess(response);
            return await response.Content.ReadAsStringAsync();
        }

        HttpRequestMessage CreateRequest(HttpMethod method, string path, object data)
        {
            var request = new HttpRequestMessage(method, new Uri(new Uri(_appSettings.ApiUrl), path));
            // With no token the request goes without an Authorization header, as the login request
            // itself does.
            if (_appState.Token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _appState.Token);
            }

            // Null data sends no body at all; anything else is serialized as UTF-8 JSON.
            if (data != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            }

            return request;
        }

        static async Task EnsureSuccess(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var reason = await response.Content.ReadAsStringAsync();
                // The body text is preferred as the message: a 404 with an empty body gives the
                // message Not Found and Code 404.
                throw new BaseException(string.IsNullOrEmpty(reason) ? response.ReasonPhrase : reason) { Code = (int)response.StatusCode };
            }
        }
    }
}
