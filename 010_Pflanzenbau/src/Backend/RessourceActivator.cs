/*
 * Publishes a locally created master-data record by activating it on the server. Publish
 * deserializes the item's JSON and picks an endpoint from the kind of record. It then posts the
 * record's UUID as a one-element JSON array to that endpoint's "/activate" address. Crops, and any
 * kind other than varieties and agents, return true without a request. Before each upload,
 * ConfigureWebclient sets Basic authentication, the user agent and the JSON content type on the
 * shared WebClient. A WebException yields false, with a user notification when the server answers
 * 403 Forbidden.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ManagementBase;
using ManagementBase.Backends;
using Newtonsoft.Json;
using Pflanzenbau.Data;

namespace Pflanzenbau.Backend
{
  public class RessourceActivator : ContentPublisher
  {
    private readonly WebClient client;
    private readonly FenriNiaCredentials fenriniaCredentials;
    private readonly string uri;
    private readonly string userAgent;

    public RessourceActivator(ConnectionInformation connectionInformation, FenriNiaCredentials credentials, string uri,
      string userAgent) : base(connectionInformation)
    {
      fenriniaCredentials = credentials;
      this.uri = uri;
      this.userAgent = userAgent;
      client = new WebClient();
    }

    protected override async Task<bool> Publish(IPublishableItem item)
    {
      try
      {
        NeuesStammdatum stammdatum = JsonConvert.DeserializeObject<NeuesStammdatum>(item.Content);
        // Crops are reported as published straight away, without contacting the server.
        if (stammdatum.Frucht != null)
        {
          return true;
        }

        string path = "";
        string activationType = "";
        string uuid = "";
        if (stammdatum.Sorte != null)
        {
          uuid = stammdatum.Sorte.UUID;
          path = "/seeds";
          activationType = "seeds";
        }
        else if (stammdatum.Mittel != null)
        {
          uuid = stammdatum.Mittel.UUID;
          // Only fertilizers and plant protectants can be activated. Any other main type returns
          // false without sending a request.
          string mittelType = DataRetriever.GetMittelMainType(stammdatum.Mittel);
          if (mittelType == "FERTILIZERS")
          {
            path = "/fertilizers";
            activationType = "fertilizer";
          }
          else if (mittelType == "PLANT_PROTECTANTS")
          {
            path = "/plantProtectants";
            activationType = "plant_protectant";
          }
          else
          {
            return false;
          }
        }
        else
        {
          // Other master data has no activation on the server; like crops it counts as published.
          return true;
        }

        // The blocking upload runs on a thread-pool thread. A WebException thrown inside comes
        // back through await and is handled by the catch below.
        return await Task.Run(() =>
        {
          // The body is built by hand, e.g. uuid abc becomes ["abc"].
          string json = "[\"" + uuid + "\"]";
          BrabeTia.Report.BusinessLogic(this, "Sending stammdatum");
          ConfigureWebclient();
          // An empty JSON array in the response counts as failure. Any other response body counts
          // as success and is logged as an analytics event with the activation type.
          if (client.UploadString(uri + path + "/activate", json) == "[]")
          {
            return false;
          }

          BrabeTia.SharedApp.Analytics.LogEvent("ressource_activate", new Dictionary<string, object> { { "type", activationType } });
          BrabeTia.Report.BusinessLogic(this, "Published local stammdatum");
          return true;
        });
      }
      catch (WebException ex)
      {
        Console.WriteLine(ex.Message);
        // A 403 response means the user lacks the right to activate, and they are told so. Other
        // web errors return false after the console message.
        if ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden)
        {
          BrabeTia.Notification.Schedule(Translate.NoRightToActivateConsumables);
          return false;
        }

        return false;
      }
    }

    private void ConfigureWebclient()
    {
      // Basic authentication: "user:password" is encoded as UTF-8, then Base64. For example, "a:b"
      // becomes "YTpi". The headers are set again before every upload.
      string authInfo = fenriniaCredentials.Username + ":" + fenriniaCredentials.Password;
      authInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
      client.Headers[HttpRequestHeader.Authorization] = "Basic " + authInfo;
      client.Headers[HttpRequestHeader.UserAgent] = userAgent;
      client.Encoding = Encoding.UTF8;
      client.Headers[HttpRequestHeader.ContentType] = "application/json";
    }
  }
}
