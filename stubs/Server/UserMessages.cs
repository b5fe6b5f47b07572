// Replaces the operator-message server (messages host, folders cropapp/, cropapp-test/, and the local
// UserMessage/ of non-mobile runs): serves userMessage_{os}_{version}.json from the data folder's messages/.
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace StubServer
{
	public static class UserMessages
	{
		static readonly Regex route = new Regex(@"^/(cropapp|cropapp-test|UserMessage)/(userMessage_[a-z]+_[0-9A-Za-z.\-]+\.json)$");

		/// <summary>A folder's own file wins over the shared one in messages/; none gives 404 (the app then shows nothing).</summary>
		public static bool Handle(HttpListenerContext ctx)
		{
			var m = route.Match(Server.PathOf(ctx));
			if (!m.Success || ctx.Request.HttpMethod != "GET") return false;
			var dir = Path.Combine(Server.DataDir, "messages");
			var file = Path.Combine(dir, m.Groups[1].Value, m.Groups[2].Value);
			if (!File.Exists(file)) file = Path.Combine(dir, m.Groups[2].Value);
			if (File.Exists(file))
				Server.Send(ctx, 200, File.ReadAllBytes(file), "application/json");
			else
				Server.Send(ctx, 404, "no message for " + m.Groups[2].Value);
			return true;
		}
	}
}
