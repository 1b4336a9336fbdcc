/*
 * Wraps authenticated JSON calls to a remote HTTP API, and the wiring of SignalR connection
 * events, for derived client classes. Each of the Get, Post, Put and Delete helpers first checks
 * that a base URL and an access token are set. It then builds a fresh HttpClient with the API
 * media type and an authorization header, sends the request, and folds the outcome into a
 * Response<TData>. Successful bodies are read as TData and error bodies as ErrorResponse, while
 * any thrown exception becomes a wrapped failure instead of propagating. The bind helpers only
 * subscribe caller-supplied handlers to a Connection's lifecycle events.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TelriDex.Api.Models;
using Microsoft.AspNet.SignalR.Client;


namespace TelriDex.Api.Client
{
    public partial class ClientBase
    {
        /// <summary>
        /// Sent in the Authorization header of every request. A null or empty value makes each
        /// request helper return a failure without contacting the server.
        /// </summary>
        protected string _accessToken;
        /// <summary>
        /// Base address that relative endpoints resolve against. It is parsed into a Uri on every
        /// call, so a malformed value surfaces as a request failure, not at construction.
        /// </summary>
        protected string _apiUrl;

        /// <summary>
        /// Stores both values unchecked, because validation is deferred to each request.
        /// </summary>
        public ClientBase(string apiUrl, string accessToken)
        {
            this._accessToken = accessToken;
            this._apiUrl = apiUrl;
        }

        protected async Task<Response<TData>> Get<TData>(string relativeEndpoint)
        {
            // These guards return before any network work. Both use the same message, so a caller
            // cannot tell from it which value was missing.
            if (string.IsNullOrEmpty(this._apiUrl)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            if (string.IsNullOrEmpty(this._accessToken)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            try
            {
                // A new client per call keeps the headers set here from reaching any other
                // request, and it is disposed when the method returns.
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(this._apiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(TELRIDEX_API_MEDIATYPE));
                    // TryAddWithoutValidation skips header format checks, so the value goes out
                    // verbatim. For a token type T and token abc, the header sent is T:abc, with
                    // no space.
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", TELRIDEX_API_TOKEN_TYPE + ":" + this._accessToken);
                    using (var response = await httpClient.GetAsync(relativeEndpoint))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // ReadAsAsync chooses a formatter from the response content type. A
                            // body that cannot be deserialized throws and is reported through the
                            // catch below.
                            var data = await response.Content.ReadAsAsync<TData>();
                            return new Response<TData>(data);
                        }
                        else
                        {
                            ErrorResponse err = await response.Content.ReadAsAsync<ErrorResponse>();
                            // Prefers the server's error message and falls back to the HTTP reason
                            // phrase when the error body is read as null. The status code is kept
                            // either way.
                            return new Response<TData>(response.StatusCode, err != null ? err.Message : response.ReasonPhrase);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Connection failures, a bad base URL and deserialization errors all end here
                // alike, with the original exception kept as the inner exception.
                return new Response<TData>(new Exception(REQUEST_ERROR_REQUEST_FAILED, ex));
            }
        }

        /// <summary>
        /// Follows the same flow as Get, but serializes body to JSON as the request content.
        /// </summary>
        protected async Task<Response<TData>> Post<TData, TBody>(string relativeEndpoint, TBody body)
        {
            if (string.IsNullOrEmpty(this._apiUrl)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            if (string.IsNullOrEmpty(this._accessToken)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(this._apiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(TELRIDEX_API_MEDIATYPE));
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", TELRIDEX_API_TOKEN_TYPE + ":" + this._accessToken);
                    using (var response = await httpClient.PostAsJsonAsync(relativeEndpoint, body))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var data = await response.Content.ReadAsAsync<TData>();
                            return new Response<TData>(data);
                        }
                        else
                        {
                            var err = await response.Content.ReadAsAsync<ErrorResponse>();
                            return new Response<TData>(response.StatusCode, err != null ? err.Message : response.ReasonPhrase);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Response<TData>(new Exception(REQUEST_ERROR_REQUEST_FAILED, ex));
            }
        }

        /// <summary>
        /// Follows the same flow as Post, but sends the body with PUT.
        /// </summary>
        protected async Task<Response<TData>> Put<TData, TBody>(string relativeEndpoint, TBody body)
        {
            if (string.IsNullOrEmpty(this._apiUrl)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            if (string.IsNullOrEmpty(this._accessToken)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(this._apiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(TELRIDEX_API_MEDIATYPE));
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", TELRIDEX_API_TOKEN_TYPE + ":" + this._accessToken);
                    using (var response = await httpClient.PutAsJsonAsync(relativeEndpoint, body))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var data = await response.Content.ReadAsAsync<TData>();
                            return new Response<TData>(data);
                        }
                        else
                        {
                            var err = await response.Content.ReadAsAsync<ErrorResponse>();
                            return new Response<TData>(response.StatusCode, err != null ? err.Message : response.ReasonPhrase);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Response<TData>(new Exception(REQUEST_ERROR_REQUEST_FAILED, ex));
            }
        }

        /// <summary>
        /// Follows the same flow as Get. A successful delete is still expected to return a body
        /// that deserializes as TData.
        /// </summary>
        protected async Task<Response<TData>> Delete<TData>(string relativeEndpoint)
        {
            if (string.IsNullOrEmpty(this._apiUrl)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            if (string.IsNullOrEmpty(this._accessToken)) return new Response<TData>(new Exception(REQUEST_ERROR_MISSING_RESOURCE));
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(this._apiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(TELRIDEX_API_MEDIATYPE));
                    httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", TELRIDEX_API_TOKEN_TYPE + ":" + this._accessToken);
                    using (var response = await httpClient.DeleteAsync(relativeEndpoint))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var data = await response.Content.ReadAsAsync<TData>();
                            return new Response<TData>(data);
                        }
                        else
                        {
                            var err = await response.Content.ReadAsAsync<ErrorResponse>();
                            return new Response<TData>(response.StatusCode, err != null ? err.Message : response.ReasonPhrase);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Response<TData>(new Exception(REQUEST_ERROR_REQUEST_FAILED, ex));
            }
        }

        /// <summary>
        /// Each bind helper attaches a handler with +=, so binding the same handler twice makes it
        /// run twice per event, and none of these helpers unsubscribe.
        /// </summary>
        protected void bindConnectionSlow(Connection conn, Action handler)
        {
            conn.ConnectionSlow += handler;
        }

        protected void bindConnectionClosed(Connection conn, Action handler)
        {
            conn.Closed += handler;
        }

        protected void bindConnectionReconnecting(Connection conn, Action handler)
        {
            conn.Reconnecting += handler;
        }

        protected void bindConnectionReconnected(Connection conn, Action handler)
        {
            conn.Reconnected += handler;
        }
    }
}
