/*
 * Fetches a resource over HTTP with Basic authentication and a set user agent, and turns either
 * the response or a WebException into a Result. Without a timestamp it requests the base URL. With
 * one, it requests only changes since then; FenriNiaUpdater passes the Date header of the previous
 * successful response as that timestamp.
 */
using System;
using System.Net;
using System.Text;
using Android.OS;

namespace ManagementBase.Backends
{
    public class FenriNiaDownloader
    {
        private readonly FenriNiaCredentials fenriniaCredentials;

        protected readonly string url;
        protected readonly string urlSuffixForUpdate;
		protected string userAgent;

        private WebClient client;

        public FenriNiaDownloader(FenriNiaCredentials credentials, string url, string urlSuffixForUpdate, string userAgent)
        {
            fenriniaCredentials = credentials;

            this.url = url;
            this.urlSuffixForUpdate = urlSuffixForUpdate;
			this.userAgent = userAgent;

            // One WebClient is reused for every download, and its headers are set again before
            // each request.
            this.client = new WebClient();
        }

        protected virtual string CreateUrl(string timestamp)
        {
            if (timestamp != null)
            {
                // Example: url "a", suffix "b" and timestamp "x y" give "a/b/x%20y".
                return string.Format("{0}/{1}/{2}", url, urlSuffixForUpdate, Uri.EscapeUriString(timestamp));
            }

            return url;
        }

        public Result Download(string timestamp)
        {
            var url = CreateUrl(timestamp);

            try
            {
                ConfigureWebClient();
                var data = client.DownloadData(url);
                var result = Encoding.UTF8.GetString(data);

                // A body containing the word Unauthorized is treated as a 401, even though the
                // HTTP request itself succeeded.
                if (result.Contains("Unauthorized"))
                {
                    return new Result { StatusCode = HttpStatusCode.Unauthorized };
                }

                // Success depends on the Date header, so a 200 response without one reads as
                // failed.
                return new Result { Payload = result, Date = client.ResponseHeaders["Date"] };

            }
            catch (WebException exception)
            {
                var response = exception.Response as HttpWebResponse;

                var result = new Result();
                if (response != null)
                {
                    result.StatusCode = response.StatusCode;
                }
                else
                {
                    // When no HTTP response exists, for example after a network failure, the
                    // status is set to Unused.
                    result.StatusCode = HttpStatusCode.Unused;
                }

                // A 304 keeps its Date, so it counts as a success with a null payload, which means
                // no new data.
                if (response != null && response.StatusCode == HttpStatusCode.NotModified)
                {
                    result.Date = response.Headers["Date"];
                }

                return result;
            }
        }

        private void ConfigureWebClient()
        {
            var userpw = fenriniaCredentials.Username + ":" + fenriniaCredentials.Password;

            // Example: user "a" and password "b" give "a:b", which encodes to "YTpi".
            var authorizationHeaderValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(userpw));

            client.Headers[HttpRequestHeader.Authorization] = "Basic " + authorizationHeaderValue;
            client.Headers[HttpRequestHeader.UserAgent] = userAgent;
        }

        public class Result
        {
            /// <summary>
            /// A Date is captured only for a 200 response without the Unauthorized marker or for a
            /// 304.
            /// </summary>
            public bool Success
            {
                get { return Date != null; }
            }

            public string Payload;
            public string Date;
            /// <summary>
            /// Defaults to OK, which is the value a plain 200 result keeps.
            /// </summary>
            public HttpStatusCode StatusCode = HttpStatusCode.OK;
        }
    }
}
