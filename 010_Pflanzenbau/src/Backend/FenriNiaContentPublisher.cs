/*
 * Sends publishable items as JSON to one fixed URI with Basic authentication and reports success
 * as a bool. Publish runs the blocking upload on a worker task. Every failure, whether a network
 * WebException or a rejected server response, becomes false, and only non-network errors are
 * reported. An item is marked published only after the server's reply passes CheckResponse.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BrabeTia;
using ManagementBase;
using ManagementBase.Backends;
using Newtonsoft.Json;

namespace Pflanzenbau.Backend
{
    public class FenriNiaContentPublisher : ContentPublisher
    {
        private readonly FenriNiaCredentials fenriniaCredentials;
        private readonly string uri;
        private readonly Func<IPublishableItem, string> convertDokumentation;
        private WebClient client;
        private string userAgent;

        public FenriNiaContentPublisher(ConnectionInformation connectionInformation, FenriNiaCredentials credentials, string uri, string userAgent, Func<IPublishableItem, string> convertDokumentation) : base(connectionInformation)
        {
            fenriniaCredentials = credentials;
            this.uri = uri;
            this.userAgent = userAgent;
            this.convertDokumentation = convertDokumentation;
            client = new WebClient();
        }

        protected override async Task<bool> Publish(IPublishableItem item)
        {
            try
            {
                // The synchronous WebClient upload runs on the thread pool so the caller's thread
                // is not blocked while awaiting.
                await Task.Run(()=>PublishItem(item));
                return true;
            }
            catch (WebException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Report.Warning($"{nameof(FenriNiaContentPublisher)}.Publish", ex);
                return false;
            }
        }

        private void PublishItem(IPublishableItem item)
        {
            var serialized = convertDokumentation(item);
            Report.BusinessLogic(this, "Sending dokumentation: "+ item.GetType().Name);
            // Headers are rebuilt before every upload, so a changed user name or password in the
            // shared credentials takes effect on the next item.
            ConfigureWebclient();

            // UploadString sends the body with POST by default and returns the response body as
            // text.
            var response = client.UploadString(uri, serialized);
            CheckResponse(response);

            // Reached only if CheckResponse did not throw, so a rejected item keeps IsPublished
            // false.
            item.IsPublished=true;
        }

        private void CheckResponse(string response)
        {
            // An empty reply or any reply containing "OK" counts as success; e.g. "ERROR: invalid"
            // throws, "OK" or "" passes.
            if (!string.IsNullOrEmpty(response) && !response.Contains("OK"))
            {
                Report.Warning($"{nameof(FenriNiaContentPublisher)}.{nameof(CheckResponse)}: {response}");
                throw new ApplicationException($"{GetType().Name}: Publishing of documentation failed with response \"{response}\"");
            }
            Report.BusinessLogic(this, $"Published documentation with response: {response}");
        }

        void ConfigureWebclient()
        {
            // Basic authentication value: UTF-8 bytes of "user:password" encoded as Base64.
            var credentialString = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{fenriniaCredentials.Username}:{fenriniaCredentials.Password}"));
            client.Headers[HttpRequestHeader.Authorization] = "Basic " + credentialString;
            client.Headers[HttpRequestHeader.UserAgent] = userAgent;
            client.Encoding = Encoding.UTF8;
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
        }
    }
}
