/*
 * Sends blocking GET, form-encoded POST and text PUT requests to the URI given at construction and
 * returns the response body as text. Each public method only builds the request message and hands
 * it to Send. Send adds the optional Basic header and uses a new inner client with this Timeout
 * for that one call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace BraroNia.Network
{
    /// <summary>
    /// Synchronous HTTP helper bound to one URI. Credentials go out as a Basic header with every
    /// request; a status outside 2xx throws HttpRequestException.
    /// </summary>
    public class HttpClient
    {
        readonly string uri;

        public HttpClient(string uri)
        {
            this.uri = uri;
        }

        public NetworkCredential Credentials { get; set; }

        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; } = 100000;

        public string Get() => Send(new HttpRequestMessage(HttpMethod.Get, uri));

        public string Post(Dictionary<string, string> formData) => Send(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData) });

        /// <summary>
        /// A null body is sent as empty text.
        /// </summary>
        public string Put(string contentType, string body) => Send(new HttpRequestMessage(HttpMethod.Put, uri) { Content = new StringContent(body ?? "", Encoding.UTF8, contentType) });

        string Send(HttpRequestMessage request)
        {
            // The header carries base64 of UTF-8 "user:password"; e.g. user a with password b
            // gives "YTpi".
            if (Credentials != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password)));

            using (var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromMilliseconds(Timeout) })
            using (var response = client.Send(request))
            {
                // The body is read before the status check so the exception message can include
                // it.
                var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException($"{request.Method} {uri}: {(int)response.StatusCode} {body}", null, response.StatusCode);
                return body;
            }
        }
    }
}
