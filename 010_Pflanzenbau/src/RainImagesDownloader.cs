namespace Pflanzenbau
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Newtonsoft.Json.Linq;

    using PCLStorage;

    public class RainImagesDownloader
    {
        /// <summary>
        /// Downloads from the MeteoBlue precipitation radar all available rain images and saves them locally.
        /// </summary>
        public async Task<IList<IFile>> GetRainLayerFiles()
        {
            var config = await this.FetchRadarImagesConfig(this.precipitationRadarUrl);

            if (config == null)
            {
                // Null means the radar config could not be fetched or parsed; no files are
                // touched.
                return null;
            }

            // get all URLs from the radar images config file
            var radarImageUrls = GetRadarImageUrls(config);

            // use those URLs to download the rain images and save them
            await this.DownloadRadarImages(radarImageUrls);

            // Only names containing "png" are returned, sorted by name, which is time order.
            return (from file in await (await NavigateToFolder(radarImagesFolderName)).GetFilesAsync()
                    where file.Name.Contains("png")
                    orderby file.Name
                    select file).ToList();
        }

        private const string radarImagesFolderName = "precipitationRadarImages";

        private async Task StoreImagesLocally(IFolder folder, List<string> imageUrls)
        {
            try
            {
                // The folder is emptied before downloading, so only the current image set stays;
                // if a download fails partway, only the files written so far remain.
                await DeleteAllFilesInFolder(folder);
                foreach (var imageUrl in imageUrls)
                {
                    using HttpClient httpClient = new HttpClient();

                    using var response = await httpClient.GetAsync(imageUrl);
                    // A frame that is not available is left out, so the others still animate.
                    if (response.StatusCode != HttpStatusCode.OK)
                        continue;
                    var dateTime = GetDateTimeFromRadarImageUrl(imageUrl);
                    var date = dateTime.Date.ToString("yyyyMMdd");
                    // Files are named by the local date and time read from the URL, e.g.
                    // "20240101_1405.png", so sorting by name gives time order and the label
                    // shows local time.
                    var time = dateTime.TimeOfDay.ToString("hhmm");

                    var fileNameEnding = $"{date}_{time}.png";

                    IFile file = await folder.CreateFileAsync(fileNameEnding, CreationCollisionOption.ReplaceExisting);
                    using (var fileHandler = await file.OpenAsync(FileAccess.ReadAndWrite))
                    {
                        var bytes = await response.Content.ReadAsByteArrayAsync();

                        await fileHandler.WriteAsync(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (WebException)
            {
            }
            catch (Exception)
            {
            }
        }

        private static async Task DeleteAllFilesInFolder(IFolder folder)
        {
            var files = await folder.GetFilesAsync();
            foreach (var f in files)
            {
                await f.DeleteAsync();
            }
        }

        private static async Task<IFolder> NavigateToFolder(string targetFolder)
        {
            try
            {
                return await FileSystem.Current.LocalStorage.CreateFolderAsync(targetFolder, CreationCollisionOption.OpenIfExists);
            }
            catch (Exception)
            {
                // Any storage failure yields null; callers pass that folder on without a check.
                return null;
            }
        }

        private async Task<JObject> FetchRadarImagesConfig(Uri uri)
        {
            JObject json;

            var request = WebRequest.Create(uri);

            try
            {
                using (var response = (HttpWebResponse)await request.GetResponseAsync())
                {
                    request.ContentType = "application/json";
                    request.Method = "GET";

                    using (System.IO.StreamReader streamReader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                        json = JObject.Parse(result);

                        response.Close();

                        return json;
                    }
                }
            }
            catch (WebException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                // Abort runs after every path, including the successful return.
                request.Abort();
            }

            return null;
        }

        /// <summary>
        /// Parses the radar images config file which contains the URLs to the rain images for the last hours. This function retrieves the last 5 available rain images and attempts to
        /// predict the URLs for the following hours by incrementing the current time by 5 minutes.
        /// </summary>
        /// <param name="radarConfig">Complete content of the radar images config file.</param>
        /// <returns>List with all radar image URLs</returns>
        public static List<string> GetRadarImageUrls(JObject radarConfig)
        {
            List<JToken> allRadarImageUrlsInConfig = radarConfig.SelectToken("files").Children().ToList();

            try
            {
                // amount of image URLs we need
                const int imageUrlCountGoal = 6;

                // predict URLs for the following images
                DateTime recentTime = DateTime.Now;
                // Entries are compared with the local time at this moment; an entry exactly at the
                // current minute counts as not yet past.
                var radarImageUrlsInPast = allRadarImageUrlsInConfig.Where(i => GetDateTimeFromRadarImageUrl(i.ToString()) < recentTime).ToList();
                var radarImageUrlsIncludingOneInFuture = allRadarImageUrlsInConfig.Except(radarImageUrlsInPast).ToList();

                // retrieve amount of image URLs from the past we need, at least 1
                var numberOfPastImagesToDisplay = Math.Max(imageUrlCountGoal - radarImageUrlsIncludingOneInFuture.Count(), 1);

                // the image URLs we retrieved from the config
                var imageUrlsFromConfig = radarImageUrlsInPast.Reverse<JToken>().Take(numberOfPastImagesToDisplay).Reverse().ToList();
                // Up to 5 upcoming entries follow the past ones, so the list holds at most 6
                // before padding.
                imageUrlsFromConfig.AddRange(radarImageUrlsIncludingOneInFuture.Take(5));

                // convert JToken to string
                List<string> imageUrls = imageUrlsFromConfig.Select(i => i.ToString()).ToList();

                // Too few entries in the config are padded with guessed URLs in 5-minute steps
                // after the last known timestamp. Example: a last entry at 14:05 adds 14:10, 14:15
                // and so on until 6 URLs exist.
                if (imageUrls.Count < imageUrlCountGoal)
                {
                    // With no entries at all, the guessed URLs start 5 minutes after the current
                    // local time.
                    DateTime recentUrlTime = DateTime.Now;
                    if (imageUrls.Any())
                    {
                        recentUrlTime = GetDateTimeFromRadarImageUrl(imageUrls.Last());
                    }

                    var timeAdd = TimeSpan.FromMinutes(5);
                    while (imageUrls.Count < imageUrlCountGoal)
                    {
                        recentUrlTime = recentUrlTime.Add(timeAdd);
                        var radarImageUrl = BuildRadarImageUrl(recentUrlTime);
                        imageUrls.Add(radarImageUrl);
                    }
                }

                return imageUrls;
            }
            catch (Exception)
            {
                // A config without a "files" token throws before this try block, so that case is
                // not caught here.
                return null;
            }
        }

        /// <summary>
        /// Walks back from the end and returns the index of the last entry not after now, or -1 if
        /// every entry is in the future.
        /// </summary>
        private int FindIndexOfFirstItemInThePast(List<JToken> radarImageUrlsInConfig)
        {
            int index = radarImageUrlsInConfig.Count - 1;
            while (index >= 0)
            {
                DateTime radarImageRealTimestamp = GetDateTimeFromRadarImageUrl(radarImageUrlsInConfig[index].ToString());
                var now = DateTime.Now;

                if (radarImageRealTimestamp <= now)
                {
                    break;
                }

                index--;
            }

            return index;
        }

        private async Task DownloadRadarImages(List<string> imageUrls)
        {
            IFolder folder = await NavigateToFolder(radarImagesFolderName);

            await this.StoreImagesLocally(folder, imageUrls);
        }

        public static string BuildRadarImageUrl(DateTime dateTime)
        {
            // The URLs carry UTC, the times computed here are local.
            dateTime = dateTime.ToUniversalTime();
            var date = dateTime.Date.ToString("yyyyMMdd");
            var time = dateTime.TimeOfDay.ToString("hhmm");

            return $"{RadarHost}/pub/radar/{date}/RADAR_de_gmap_{time}.png";
        }

        /// <summary>
        /// Retrieves the timestamp from a radar image URL in Local Time
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromRadarImageUrl(string imageUrl)
        {
            // The greedy ".*" makes the second group take the last four digits in the URL, so the
            // time is read from the end of the file name, not from the date part.
            var match = Regex.Match(imageUrl, @"(\d{8}).*(\d{4})", RegexOptions.IgnoreCase);

            var dateUrlPart = match.Groups[1].Value;
            var year = int.Parse(dateUrlPart.Substring(0, 4));
            var month = int.Parse(dateUrlPart.Substring(4, 2));
            var day = int.Parse(dateUrlPart.Substring(6));

            var timeUrlPart = match.Groups[2].Value;
            var hour = int.Parse(timeUrlPart.Substring(0, 2));
            var minute = int.Parse(timeUrlPart.Substring(2));

            var seconds = 0;

            // URL timestamps are read as UTC and then returned in device local time.
            var date = new DateTime(year, month, day, hour, minute, seconds, DateTimeKind.Utc);
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(date, TimeZoneInfo.Local);

            return localTime;
        }

        public static string RadarHost { get; set; } = "https://static.meteoblue.com";
        private Uri precipitationRadarUrl => new Uri(RadarHost + "/pub/radar/RADAR_gmap_de.json");
    }
}
