/*
 * Talks to a versioned dispatcher web service for two jobs: exchanging string content and its
 * per-device status among a set of target devices, and pairing devices through a TAN. Each
 * operation builds a slash-joined URI from the base address, the fixed version segment and
 * call-specific segments. It then sends the request through the overridable CreateClient, which
 * applies the stored credentials and optional timeout. JSON responses are parsed, and status and
 * queue results are regrouped by device id. Content calls need a non-null DeviceIds array, which
 * instances from CreateForPairing do not have.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace BraroNia.Network
{
    public class DispatcherClient
    {
        /// <summary>
        /// Inserted by CreateUri directly after the base address of every request.
        /// </summary>
        const string apiVersion = "v001";

        /// <summary>
        /// Kept without trailing slashes so CreateUri's join never produces a double slash.
        /// </summary>
        public readonly string DispatcherBaseAddress;
        public readonly NetworkCredential Credentials;

        public readonly string Channel;
        /// <summary>
        /// Order matters: the first element is the DeviceId used by single-device download, status
        /// and queue calls.
        /// </summary>
        public readonly Guid[] DeviceIds;

        /// <summary>
        /// When null, CreateClient leaves the client's own timeout untouched.
        /// </summary>
        public int? Timeout;


        DispatcherClient(string dispatcherBaseAddress, NetworkCredential credentials, string channel, Guid[] deviceIds)
        {
            // TrimEnd strips every trailing slash, so "host/api//" becomes "host/api".
            DispatcherBaseAddress = dispatcherBaseAddress.TrimEnd('/');
            Credentials = credentials;
            Channel = channel;
            DeviceIds = deviceIds;
        }


        /// <summary>
        /// The credential's user name is the accessing device's Guid string; targets may be
        /// omitted.
        /// </summary>
        public DispatcherClient(string dispatcherBaseAddress, Guid accessingDeviceId, string password, string channel, Guid[] targetDeviceIds = null) 
            : this(dispatcherBaseAddress, new NetworkCredential(accessingDeviceId.ToString(), password), channel, targetDeviceIds) { }


        public static DispatcherClient CreateForContent(string dispatcherBaseAddress, NetworkCredential credentials, string channel, Guid[] deviceIds)
        {
            // An empty array is rejected here; a null array throws at Length instead.
            if (deviceIds.Length < 1) throw new ApplicationException("DispatcherClient: At least on DeviceId is required.");
            return new DispatcherClient(dispatcherBaseAddress, credentials, channel, deviceIds);
        }


        public static DispatcherClient CreateForContent(string dispatcherBaseAddress, NetworkCredential credentials, string channel, Guid deviceId)
        {
            return new DispatcherClient(dispatcherBaseAddress, credentials, channel, new[] {deviceId});
        }


        /// <summary>
        /// No device ids are stored, so only the pairing calls can be used with this instance.
        /// </summary>
        public static DispatcherClient CreateForPairing(string dispatcherBaseAddress, NetworkCredential credentials, string channel) => new DispatcherClient(dispatcherBaseAddress, credentials, channel, null);


        #region Content

        public Guid DeviceId => DeviceIds[0];


        public void UploadString(string contentId, string content)
        {
            // The uppercase hex MD5 becomes a path segment; download and status calls take the
            // same value to address this content.
            string md5 = MD5ChecksumForStringContent(content);

            // Shape: base/v001/content/upload/{channel}/{md5}/{id1}/{id2}..., one segment per
            // target device.
            string uri = CreateUri("content/upload", Channel, md5, SlashSeparatedDeviceIds);
            var postData = new Dictionary<string, string>
            {
                {"contentId", contentId},
                {"content", content}
            };

            // The content id and text travel in the request body, not in the URI.
            CreateClient(uri).Post(postData);
        }


        public string DownloadString(string md5, string contentId)
        {
            // Only the first configured device is addressed.
            string uri = CreateUri("content/download", Channel, md5, contentId, DeviceId);
            return CreateClient(uri).Get();
        }


        public ContentStatus ReceiveStatus(string md5, string contentId)
        {
            var contentStatus = ReceiveAllStatus(md5, contentId);
            // A missing key means the response carried no entry for this client's first device.
            if (!contentStatus.ContainsKey(DeviceId)) throw new ApplicationException($"ReceiveStatus called for nonexistent content.");

            return contentStatus[DeviceId];
        }


        public Dictionary<Guid, ContentStatus> ReceiveAllStatus(string md5, string contentId)
        {
            string uri = CreateUri("content/status", Channel, md5, contentId, SlashSeparatedDeviceIds);
            var contentStatusReceived = CreateClient(uri).Get().JsonConvertTo<List<ContentStatusWrapper>>();
            return SortByDeviceId(contentStatusReceived);
        }


        /// <summary>
        /// Serializing this instead of a bare list makes the JSON an object with a "list" property,
        /// because ToJson camel-cases names.
        /// </summary>
        public class ContentStatusWrapperList
        {
            public ContentStatusWrapperList(List<ContentStatusWrapper> list)
            {
                List = list;
            }

            public List<ContentStatusWrapper> List { get; set; }
        }


        public class ContentStatusWrapper
        {
            /// <summary>
            /// Gives JSON deserialization in ReceiveAllStatus a parameterless constructor to use.
            /// </summary>
            public ContentStatusWrapper() { }

            public ContentStatusWrapper(Guid deviceId, ContentStatus status)
            {
                DeviceId = deviceId;
                Status = status;
            }


            public Guid DeviceId { get; set; }

            public ContentStatus Status { get; set; }

            /// <summary>
            /// Uses default serializer settings, so names stay Pascal-cased, unlike ToJson.
            /// </summary>
            public override string ToString() => GetType().Name + "  " + JsonConvert.SerializeObject(this);
        }


        public void SendStatus(string md5, string contentId, ContentStatus status)
        {
            // Device ids are not in the path; they go in the body instead.
            string uri = CreateUri("content/status", Channel, md5, contentId);

            // One wrapper per configured device, all carrying the same status.
            var contentStatusWrapperList = new ContentStatusWrapperList(DeviceIds.Select(id => new ContentStatusWrapper(id, status)).ToList());
            CreateClient(uri).Put("application/json", ToJson(contentStatusWrapperList));
        }


        #endregion


        public List<DataQueueElement> ReceiveDataQueue()
        {
            // The key is always present, because SortForConfiguredDevices seeds every configured
            // id; a device without elements yields an empty list.
            return ReceiveAllDataQueues()[DeviceId];
        }


        public Dictionary<Guid, List<DataQueueElement>> ReceiveAllDataQueues()
        {
            string uri = CreateUri("content/queue", Channel, SlashSeparatedDeviceIds);
            var interleavedDataQueues = CreateClient(uri).Get().JsonConvertTo<List<DataQueueElement>>();
            return SortForConfiguredDevices(interleavedDataQueues);
        }


        #region Pairing


        public Guid ReceiveInitialPairingDevice(string licenseKey = null)
        {
            // No channel segment; a license key is appended as a query parameter exactly as given.
            string uri = CreateUri("pairing/init/device");
            if (licenseKey != null)
                uri += $"?licenseKey={licenseKey}";

            // The response text is parsed as a Guid identifying the device.
            return CreateClient(uri).Get().ToGuid();
        }


        public void UpdatePairingDevice(Guid deviceId, string licenseKey)
        {
            string uri = CreateUri("pairing/update", deviceId);

            // The license key is the raw PUT body, labelled as JSON.
            CreateClient(uri).Put("application/json", licenseKey);
        }


        public int RequestTAN(Guid initiatorDeviceId)
        {
            string uri = CreateUri("pairing/tan", Channel, initiatorDeviceId);
            // The response text is parsed as the integer TAN.
            return CreateClient(uri).Get().ToInt32();
        }


        public Pairing RequestPairing(int tan, bool isInitiator)
        {
            // The bool formats through ToString, so a path ends in e.g.
            // ".../pairing/request/ch/4711/True".
            string uri = CreateUri("pairing/request", Channel, tan, isInitiator);
            return CreateClient(uri).Get().JsonConvertTo<Pairing>();
        }


        public PairingStatus CommitPairing(int tan, bool isInitiator)
        {
            string uri = CreateUri("pairing/commit", Channel, tan, isInitiator);
            // Uses the same segments as RequestPairing; only the endpoint differs.
            return CreateClient(uri).Get().JsonConvertTo<PairingStatus>();
        }


        public PairingStatus ReceivePairingStatus(int tan, bool isInitiator)
        {
            string uri = CreateUri("pairing/status", Channel, tan, isInitiator);
            return CreateClient(uri).Get().JsonConvertTo<PairingStatus>();
        }


        #endregion


        /// <summary>
        /// Uppercasing keeps checksums from this method comparable with the ones used in URIs by
        /// UploadString.
        /// </summary>
        public static string MD5ChecksumForStringContent(string content) => content.GetMD5ChecksumHex().ToUpper();


        /// <summary>
        /// Example: base "h" with ("content/download", "ch", "AB", "c1", id) gives
        /// "h/v001/content/download/ch/AB/c1/{id}"; each argument is turned into text with
        /// ToString.
        /// </summary>
        string CreateUri(params object[] args) => string.Join("/", DispatcherBaseAddress, apiVersion, string.Join("/", args));



        /// <summary>
        /// Every request goes through here, so an override changes how all calls are sent.
        /// </summary>
        protected virtual HttpClient CreateClient(string uri)
        {
            var client = new HttpClient(uri);
            client.Credentials = Credentials;

            if (Timeout != null)
                client.Timeout = (int)Timeout;

            return client;
        }


        static string ToJson(object value)
        {
            // Camel-casing turns DeviceId into deviceId and Status into status.
            var jsonSerializerSettings = new JsonSerializerSettings {ContractResolver = new CamelCasePropertyNamesContractResolver()};
            return JsonConvert.SerializeObject(value, jsonSerializerSettings);
        }


        /// <summary>
        /// Two ids give "{id1}/{id2}"; a null array throws.
        /// </summary>
        string SlashSeparatedDeviceIds => string.Join("/", DeviceIds.Select(id => id.ToString()).ToList());


        Dictionary<Guid, List<DataQueueElement>> SortForConfiguredDevices(List<DataQueueElement> interleavedDataQueues)
        {
            var dict = new Dictionary<Guid, List<DataQueueElement>>();
            // Seeding every configured id keeps devices with no queued elements in the result as
            // empty lists.
            DeviceIds.ToList().ForEach(id => { dict.Add(id, new List<DataQueueElement>()); });
            // An element whose ReceiverId is not configured makes the indexer throw
            // KeyNotFoundException.
            interleavedDataQueues.ForEach(e => dict[e.ReceiverId].Add(e));
            return dict;
        }


        Dictionary<Guid, ContentStatus> SortByDeviceId(List<ContentStatusWrapper> contentStatus)
        {
            var dict = new Dictionary<Guid, ContentStatus>();
            // For a duplicate device id, the last entry wins; devices absent from the response get
            // no key.
            contentStatus.ForEach(s => { dict[s.DeviceId] = s.Status; });
            return dict;
        }


        #region Task-based Asynchronous Pattern methods

        /// <summary>
        /// Each Async method runs its synchronous counterpart on the thread pool.
        /// ConfigureAwait(false) avoids resuming on the caller's context. Exceptions surface when
        /// the task is awaited.
        /// </summary>
        public async Task<string> DownloadStringAsync(string md5, string contentId) => await Task.Run(() => DownloadString(md5, contentId)).ConfigureAwait(false);

        public async Task UploadStringAsync(string contentId, string content) => await Task.Run(() => UploadString(contentId, content)).ConfigureAwait(false);

        public async Task<ContentStatus> ReceiveStatusAsync(string md5, string contentId) => await Task.Run(() => ReceiveStatus(md5, contentId)).ConfigureAwait(false);

        public async Task<Dictionary<Guid, ContentStatus>> ReceiveAllStatusAsync(string md5, string contentId) => await Task.Run(() => ReceiveAllStatus(md5, contentId)).ConfigureAwait(false);

        public async Task SendStatusAsync(string md5, string contentId, ContentStatus status) => await Task.Run(() => SendStatus(md5, contentId, status)).ConfigureAwait(false);

        public async Task<List<DataQueueElement>> ReceiveDataQueueAsync() => await Task.Run(() => ReceiveDataQueue()).ConfigureAwait(false);

        public async Task<Dictionary<Guid, List<DataQueueElement>>> ReceiveAllDataQueuesAsync() => await Task.Run(() => ReceiveAllDataQueues()).ConfigureAwait(false);

        public async Task<int> RequestTANAsync(Guid initiatorDeviceId) => await Task.Run(() => RequestTAN(initiatorDeviceId)).ConfigureAwait(false);

        public async Task<Pairing> RequestPairingAsync(int tan, bool isInitiator) => await Task.Run(() => RequestPairing(tan, isInitiator)).ConfigureAwait(false);

        public async Task<PairingStatus> CommitPairingAsync(int tan, bool isInitiator) => await Task.Run(() => CommitPairing(tan, isInitiator)).ConfigureAwait(false);

        public async Task<PairingStatus> ReceivePairingStatusAsync(int tan, bool isInitiator) => await Task.Run(() => ReceivePairingStatus(tan, isInitiator)).ConfigureAwait(false);

        #endregion
    }
}
