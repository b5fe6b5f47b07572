/*
 * Checks whether the FenriNia backend server answers by sending an HTTP HEAD request to the active
 * backend's configured HeadUri.
 */
using System;
using System.Threading.Tasks;
using Pflanzenbau.Backend;
using System.Net;

namespace Pflanzenbau.Util
{
    public static class Connectivity
    {
        /// <summary>
        /// Returns true without any request when the active backend is not a FenriNia backend.
        /// </summary>
        public async static Task<bool> IsFenriniaServerReachable()
        {
            if (SharedPflanzenbauApp.Instance.DataCenter.ActiveBackend is FenriNiaPflanzenbauBackend backend)
            {
                var url = backend.Config.HeadUri;

                try
                {
                    var request = System.Net.WebRequest.Create(url);
                    request.Method = "HEAD";
                    // Any successful response counts as reachable; it is disposed unread.
                    using var response = await request.GetResponseAsync();
                    return true;
                }
                catch (WebException e)
                {
                    // The error response, if any, is disposed whatever its type.
                    using var errorResponse = e.Response;
                    if (e.Response is HttpWebResponse response)
                    {
                        // A 401 still means the server answered, so it counts as reachable; every
                        // other HTTP status yields false.
                        return response.StatusCode == HttpStatusCode.Unauthorized;
                    }
                    else
                    {
                        // No HTTP response at all, as with a connection failure, means
                        // unreachable; exceptions other than WebException propagate to the caller.
                        return false;
                    }
                }
            }
            else
            {
                return true;
            }
        }
    }
}
