/*
 * Builds the download address for the catalog of seed varieties and crops. The constructor adds
 * the current language to the base URL as a query parameter. CreateUrl appends an update timestamp
 * when one is given. The classes below hold the downloaded seeds and cultures.
 */
using System;
using System.Globalization;
using System.Web;
using ManagementBase.Backends;

namespace Pflanzenbau.Backend
{
  public class KatalogDownloader : FenriNiaDownloader
  {
    private string urlWithLanguageCode;
    private readonly string languageCodeSuffix = "lang";

    public KatalogDownloader(FenriNiaCredentials credentials, string url, string urlSuffixForUpdate, string userAgent) : base(credentials, url, urlSuffixForUpdate, userAgent)
    {
      // The language parameter is added once, here, with "?". CreateUrl can then always add
      // further parameters with "&". A later language change is not seen by this instance.
      urlWithLanguageCode = url + $"?{languageCodeSuffix}={Translate.CurrentLanguageCode}";
    }

    protected override string CreateUrl(string timestamp)
    {
      string url = urlWithLanguageCode;
      if (timestamp != null)
      {
        // The timestamp is parsed with the current culture and written in round-trip ISO 8601
        // form. It is then URL-encoded so its colons and plus sign survive in the query. Text that
        // cannot be parsed throws FormatException. A null timestamp yields the language URL alone.
        string urlEncodedTimestamp = HttpUtility.UrlEncode(DateTime.Parse(timestamp).ToString("o", CultureInfo.InvariantCulture));
        url += $"&{urlSuffixForUpdate}={urlEncodedTimestamp}";
      }

      return url;
    }
  }

  public class KatalogSorten
  {
    public System.Collections.Generic.List<KatalogSorte> seeds;
    public System.Collections.Generic.List<KatalogFrucht> cultures;
  }

  public class KatalogSorte
  {
    public string id { get; set; }
    public string name { get; set; }
    public string status { get; set; }
    public string cultureId { get; set; }
  }

  public class KatalogFrucht
  {
    public string id { get; set; }
    public string name { get; set; }
    public string abbreviation { get; set; }
    public string catagory { get; set; }
  }
}
