// Replacement of the BraroNia dispatcher service: answers the /v001/content and /v001/pairing calls that
// BraroNia.Network.DispatcherClient makes, from the content, status, queues and pairings it holds in memory
// per channel. The caller is the Basic-auth user name (a device id); the password is not checked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace StubServer
{
	public static class Dispatcher
	{
		class Channel
		{
			public readonly Dictionary<string, string> Contents = new Dictionary<string, string>();
			// key: md5 + "\n" + contentId + "\n" + deviceId
			public readonly Dictionary<string, string> Status = new Dictionary<string, string>();
			public readonly List<JObject> Queue = new List<JObject>();
			public readonly Dictionary<int, Pairing> Pairings = new Dictionary<int, Pairing>();
		}

		class Pairing
		{
			public string Channel;
			public int Tan;
			public Guid InitiatorId;
			public Guid ResponderId;
			public string Status;
			[JsonIgnore] public bool InitiatorCommitted, ResponderCommitted;
		}

		class Reply : Exception
		{
			public readonly int Code;
			public Reply(int code, string message) : base(message) { Code = code; }
		}

		static readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
		static readonly Dictionary<Guid, string> deviceLicenseKeys = new Dictionary<Guid, string>();
		static readonly Random random = new Random();
		static readonly JsonSerializerSettings camelCase = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };

		public static bool Handle(HttpListenerContext ctx)
		{
			var path = ctx.Request.Url.AbsolutePath;
			if (!path.StartsWith("/v001/content/") && !path.StartsWith("/v001/pairing/"))
				return false;

			var segments = path.Substring("/v001/".Length).TrimEnd('/').Split('/').Select(Uri.UnescapeDataString).ToList();
			string body = Server.ReadBody(ctx);
			int code = 200;
			string answer;
			try
			{
				var user = CallerName(ctx.Request) ?? throw new Reply(401, "credentials required");
				lock (channels)
					answer = segments[0] == "content" ? Content(ctx.Request.HttpMethod, segments, user, body) : PairingCall(ctx.Request, segments, body);
			}
			catch (Reply r)
			{
				code = r.Code;
				answer = r.Message;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException || e is JsonException)
			{
				code = 400;
				answer = e.Message;
			}
			if (code == 401)
				ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"dispatcher\"");
			Server.Send(ctx, code, answer, "application/json; charset=utf-8");
			return true;
		}

		static string CallerName(HttpListenerRequest request)
		{
			var header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Basic "))
				return null;
			var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
			int colon = pair.IndexOf(':');
			return colon > 0 ? pair.Substring(0, colon) : null;
		}

		static Channel GetChannel(string name)
		{
			if (!channels.TryGetValue(name, out var channel))
				channels[name] = channel = new Channel();
			return channel;
		}

		static string Key(string md5, string contentId, Guid device) => md5 + "\n" + contentId + "\n" + device;

		/// <summary>Trailing segments that are ids name devices; the segments between md5 and them form the content id, which may hold "/".</summary>
		static (string contentId, List<Guid> devices) ContentIdAndDevices(List<string> rest)
		{
			int split = rest.Count;
			while (split > 1 && Guid.TryParse(rest[split - 1], out _))
				split--;
			return (string.Join("/", rest.Take(split)), rest.Skip(split).Select(Guid.Parse).ToList());
		}

		// content/{upload|download|status|queue}/{channel}/...
		static string Content(string method, List<string> s, string user, string body)
		{
			if (s.Count < 4)
				throw new Reply(404, "unknown call");
			var channel = GetChannel(s[2]);
			string md5 = s[3];
			switch (s[1] + " " + method)
			{
				case "upload POST":
				{
					var form = ParseForm(body);
					if (!form.TryGetValue("contentId", out var contentId) || !form.TryGetValue("content", out var content))
						throw new Reply(400, "contentId and content required");
					if (!string.Equals(Md5Hex(content), md5, StringComparison.OrdinalIgnoreCase))
						throw new Reply(400, "checksum does not match the content");
					var devices = s.Skip(4).Select(Guid.Parse).ToList();
					if (devices.Count == 0)
						throw new Reply(400, "no target device");
					channel.Contents[md5] = content;
					Guid.TryParse(user, out var sender);
					foreach (var device in devices)
					{
						channel.Status[Key(md5, contentId, device)] = "Queued";
						channel.Queue.RemoveAll(e => IsElement(e, md5, contentId, device));
						channel.Queue.Add(JObject.FromObject(new { senderId = sender, receiverId = device, md5, contentId, identifier = md5, created = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), priority = 0L }));
					}
					return "";
				}
				case "download GET":
				{
					var (contentId, devices) = ContentIdAndDevices(s.Skip(4).ToList());
					if (devices.Count != 1 || !channel.Status.ContainsKey(Key(md5, contentId, devices[0])) || !channel.Contents.TryGetValue(md5, out var content))
						throw new Reply(404, "no such content for this device");
					channel.Status[Key(md5, contentId, devices[0])] = "Downloaded";
					channel.Queue.RemoveAll(e => IsElement(e, md5, contentId, devices[0]));
					return content;
				}
				case "status GET":
				{
					var (contentId, devices) = ContentIdAndDevices(s.Skip(4).ToList());
					var list = devices.Where(d => channel.Status.ContainsKey(Key(md5, contentId, d)))
						.Select(d => new { deviceId = d, status = channel.Status[Key(md5, contentId, d)] });
					return JsonConvert.SerializeObject(list);
				}
				case "status PUT":
				{
					string contentId = string.Join("/", s.Skip(4));
					var entries = JObject.Parse(body)["list"] ?? throw new Reply(400, "list required");
					var updates = entries.Select(e => (device: e["deviceId"].ToObject<Guid>(), status: (string)e["status"])).ToList();
					if (updates.Any(u => !channel.Status.ContainsKey(Key(md5, contentId, u.device))))
						throw new Reply(404, "no such content for a device");
					foreach (var u in updates)
						channel.Status[Key(md5, contentId, u.device)] = u.status;
					return "";
				}
				case "queue GET":
				{
					var devices = s.Skip(3).Select(Guid.Parse).ToList();
					var elements = channel.Queue.Where(e => devices.Contains(e["receiverId"].ToObject<Guid>()))
						.OrderByDescending(e => (long)e["priority"]).ThenBy(e => (long)e["created"]);
					return JsonConvert.SerializeObject(elements);
				}
			}
			throw new Reply(404, "unknown call");
		}

		static bool IsElement(JObject e, string md5, string contentId, Guid device)
			=> (string)e["md5"] == md5 && (string)e["contentId"] == contentId && e["receiverId"].ToObject<Guid>() == device;

		// pairing/init/device, pairing/update/{device}, pairing/{tan|request|commit|status}/{channel}/...
		static string PairingCall(HttpListenerRequest request, List<string> s, string body)
		{
			string call = s[1] + " " + request.HttpMethod;
			if (call == "init GET" && s.Count == 3 && s[2] == "device")
			{
				var device = Guid.NewGuid();
				deviceLicenseKeys[device] = request.QueryString["licenseKey"];
				return JsonConvert.SerializeObject(device);
			}
			if (call == "update PUT" && s.Count == 3)
			{
				var device = Guid.Parse(s[2]);
				if (!deviceLicenseKeys.ContainsKey(device))
					throw new Reply(404, "unknown device");
				deviceLicenseKeys[device] = body;
				return "";
			}
			if (request.HttpMethod != "GET" || s.Count < 4)
				throw new Reply(404, "unknown call");

			var channel = GetChannel(s[2]);
			var caller = Guid.Parse(CallerName(request));
			if (s[1] == "tan")
			{
				var initiator = Guid.Parse(s[3]);
				if (initiator != caller)
					throw new Reply(403, "only the initiator asks for its TAN");
				int tan;
				do tan = random.Next(100000, 1000000); while (channel.Pairings.ContainsKey(tan));
				channel.Pairings[tan] = new Pairing { Channel = s[2], Tan = tan, InitiatorId = initiator, Status = "Open" };
				return tan.ToString();
			}

			if (s.Count != 5 || !channel.Pairings.TryGetValue(int.Parse(s[3]), out var pairing))
				throw new Reply(404, "unknown TAN");
			bool isInitiator = bool.Parse(s[4]);
			if (isInitiator ? caller != pairing.InitiatorId : pairing.ResponderId != Guid.Empty && caller != pairing.ResponderId)
				throw new Reply(403, "device is not part of this pairing");
			switch (s[1])
			{
				case "request":
					if (!isInitiator && pairing.ResponderId == Guid.Empty)
					{
						if (caller == pairing.InitiatorId)
							throw new Reply(409, "a device cannot pair with itself");
						pairing.ResponderId = caller;
						pairing.Status = "Requested";
					}
					return JsonConvert.SerializeObject(pairing, camelCase);
				case "commit":
					if (pairing.ResponderId == Guid.Empty)
						throw new Reply(409, "no partner has joined yet");
					if (isInitiator) pairing.InitiatorCommitted = true; else pairing.ResponderCommitted = true;
					pairing.Status = pairing.InitiatorCommitted && pairing.ResponderCommitted ? "Paired" : "Committed";
					return JsonConvert.SerializeObject(pairing.Status);
				case "status":
					return JsonConvert.SerializeObject(pairing.Status);
			}
			throw new Reply(404, "unknown call");
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			return body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
				.ToDictionary(p => Decode(p[0]), p => p.Length > 1 ? Decode(p[1]) : "");
		}

		static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

		static string Md5Hex(string content) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(content)));
	}
}
