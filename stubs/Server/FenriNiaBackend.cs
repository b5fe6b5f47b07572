// Replaces the FenriNia farm backend the app reaches through FenriNiaHost: sign-in check (/fmng/v1.0/head),
// master data, field cards, open tasks, operation upload (/cropmnp/v1.0/...), catalogue and activation
// (/catalog/v1.0/...). Data comes from the data folder; answers are computed from it and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class FenriNiaBackend
	{
		static readonly object gate = new object();
		static JObject config, master, cards, catalog;
		static JArray tasks;
		static DateTime loaded, masterChanged, cardsChanged, catalogLoaded, catalogStamp;
		static string catalogFile;
		static readonly List<JObject> operations = new List<JObject>();
		static readonly string[] nutrients = { "n", "p2o5", "k2o", "mgo", "cao", "s", "b" };

		/// <summary>Operations received since start, in order.</summary>
		public static IReadOnlyList<JObject> Operations { get { lock (gate) return operations.ToList(); } }

		public static void Load(string dataDir)
		{
			lock (gate)
			{
				config = Read(dataDir, "config.json");
				master = Read(dataDir, "masterdata.json");
				cards = Read(dataDir, "fieldcards.json");
				catalogFile = Path.Combine(dataDir, "catalog.json");
				catalogStamp = default;
				ReloadCatalog();
				tasks = JArray.Parse(File.ReadAllText(Path.Combine(dataDir, "tasks.json")));
				loaded = masterChanged = cardsChanged = DateTime.UtcNow;
				operations.Clear();
			}
		}

		/// <summary>The catalogue file is read again when it was changed; its undated items count as new from then.</summary>
		static void ReloadCatalog()
		{
			var stamp = File.GetLastWriteTimeUtc(catalogFile);
			if (stamp == catalogStamp) return;
			catalog = JObject.Parse(File.ReadAllText(catalogFile));
			catalogStamp = stamp;
			catalogLoaded = DateTime.UtcNow;
		}

		static JObject Read(string dir, string name) => JObject.Parse(File.ReadAllText(Path.Combine(dir, name)));

		public static bool Handle(HttpListenerContext ctx)
		{
			var path = Server.PathOf(ctx);
			var p = path.Trim('/').Split('/');
			if (p.Length < 3 || p[1] != "v1.0" || (p[0] != "fmng" && p[0] != "cropmnp" && p[0] != "catalog")) return false;
			if (!Authorized(ctx.Request))
			{
				Server.Send(ctx, 401, "Unauthorized");
				return true;
			}
			var method = ctx.Request.HttpMethod;
			var now = DateTime.UtcNow;
			lock (gate)
			{
				ReloadCatalog();
				if (p[0] == "fmng" && p[2] == "head" && p.Length == 3)
					Server.Send(ctx, 200, "", date: now);
				else if (p[0] == "cropmnp" && p[2] == "masterData" && method == "GET")
					SendIfChanged(ctx, p, 3, "changeDate", masterChanged, master, now);
				else if (p[0] == "cropmnp" && p[2] == "fieldcards" && method == "GET")
					SendIfChanged(ctx, p, 3, "fromDate", cardsChanged, cards, now);
				else if (p[0] == "cropmnp" && p[2] == "tasks" && p.Length > 3 && p[3] == "open" && method == "GET")
					SendOpenTasks(ctx, p, now);
				else if (p[0] == "cropmnp" && p[2] == "operations" && p.Length == 3 && method == "POST")
					ReceiveOperations(ctx, now);
				else if (p[0] == "catalog" && catalog[p[2]] is JArray && p.Length == 3 && method == "GET")
					SendCatalog(ctx, p[2], now);
				else if (p[0] == "catalog" && catalog[p[2]] is JArray && p.Length == 4 && p[3] == "activate" && method == "POST")
					Activate(ctx, p[2], now);
				else
					Server.Send(ctx, 404, "no such resource: " + method + " " + path);
			}
			return true;
		}

		/// <summary>Basic auth against the one configured user and password.</summary>
		static bool Authorized(HttpListenerRequest request)
		{
			var header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Basic ")) return false;
			string pair;
			try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())); }
			catch (FormatException) { return false; }
			return pair == config.Value<string>("user") + ":" + config.Value<string>("password");
		}

		/// <summary>Reads a date as the app sends it back (the Date header, or its "o" form); null when unreadable.</summary>
		static DateTime? ParseDate(string text)
		{
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d)) return d;
			return null;
		}

		static DateTime Time(JToken token, DateTime fallback) => token == null ? fallback : ParseDate(token.ToString()) ?? fallback;

		/// <summary>
		/// The app replaces its whole master data / field register with each download, so an incremental
		/// request gets the full document if anything changed since its date, otherwise 304.
		/// </summary>
		static void SendIfChanged(HttpListenerContext ctx, string[] p, int at, string suffix, DateTime changed, JObject doc, DateTime now)
		{
			if (p.Length == at)
			{
				Server.Send(ctx, 200, doc.ToString(Formatting.None), "application/json", now);
				return;
			}
			var since = p.Length == at + 2 && p[at] == suffix ? ParseDate(p[at + 1]) : null;
			if (since == null)
				Server.Send(ctx, 400, "expected /" + suffix + "/<date>");
			else if (changed >= since.Value)
				Server.Send(ctx, 200, doc.ToString(Formatting.None), "application/json", now);
			else
				Server.Send(ctx, 304, (string)null, date: now);
		}

		/// <summary>Open tasks; with /fromDate/{date} only those changed since then.</summary>
		static void SendOpenTasks(HttpListenerContext ctx, string[] p, DateTime now)
		{
			DateTime? since = null;
			if (p.Length == 6 && p[4] == "fromDate") since = ParseDate(p[5]);
			if (p.Length != 4 && since == null)
			{
				Server.Send(ctx, 400, "expected /tasks/open[/fromDate/<date>]");
				return;
			}
			var open = new JArray();
			foreach (JObject task in tasks)
			{
				if (task.Value<bool?>("closed") == true) continue;
				if (since != null && Time(task["changed"], loaded) < since.Value) continue;
				var copy = (JObject)task.DeepClone();
				copy.Remove("changed");
				copy.Remove("closed");
				open.Add(copy);
			}
			Server.Send(ctx, 200, open.ToString(Formatting.None), "application/json", now);
		}

		static string Text(JToken token, string lang)
		{
			if (token is JObject texts)
				return (string)(texts[lang ?? ""] ?? texts["de"] ?? texts.Properties().FirstOrDefault()?.Value);
			return (string)token;
		}

		/// <summary>
		/// Catalogue diff: without "since" every live item as NEW; with it the items changed since then as
		/// NEW, UPDATED or DELETED. Names follow "lang". Seeds come with the cultures they name.
		/// </summary>
		static void SendCatalog(HttpListenerContext ctx, string type, DateTime now)
		{
			var query = ctx.Request.QueryString;
			var lang = query["lang"];
			DateTime? since = null;
			if (query["since"] != null && (since = ParseDate(query["since"])) == null)
			{
				Server.Send(ctx, 400, "unreadable since: " + query["since"]);
				return;
			}
			var items = new JArray();
			foreach (JObject item in catalog[type])
			{
				var created = Time(item["created"], catalogLoaded);
				var deleted = item.Value<bool?>("deleted") == true;
				string status;
				if (since == null)
				{
					if (deleted) continue;
					status = "NEW";
				}
				else if (Time(item["changed"], created) < since.Value) continue;
				else status = deleted ? "DELETED" : created >= since.Value ? "NEW" : "UPDATED";
				var entry = new JObject { ["id"] = item["id"], ["status"] = status };
				foreach (var prop in item.Properties().Where(x => x.Name != "created" && x.Name != "changed" && x.Name != "deleted" && x.Name != "id"))
					entry[prop.Name] = prop.Name == "name" || prop.Name == "tradename" ? Text(prop.Value, lang) : prop.Value.DeepClone();
				items.Add(entry);
			}
			var result = new JObject { [type] = items };
			if (type == "seeds")
			{
				var ids = items.Where(s => (string)s["status"] != "DELETED").Select(s => (string)s["cultureId"]).ToList();
				result["cultures"] = new JArray(catalog["cultures"].Where(c => ids.Contains((string)c["id"]))
					.Select(c => new JObject { ["id"] = c["id"], ["name"] = Text(c["name"], lang), ["abbreviation"] = c["abbreviation"], ["catagory"] = c["catagory"] }));
			}
			Server.Send(ctx, 200, result.ToString(Formatting.None), "application/json", now);
		}

		/// <summary>
		/// Body ["uuid", ...]: each live catalogue item becomes master data (seeds also bring their culture).
		/// Answers the activated ids; "[]" when none. 403 when the configured user may not activate.
		/// </summary>
		static void Activate(HttpListenerContext ctx, string type, DateTime now)
		{
			if (config.Value<bool?>("canActivate") == false)
			{
				Server.Send(ctx, 403, "no right to activate consumables");
				return;
			}
			JArray ids;
			try { ids = JArray.Parse(Server.ReadBody(ctx)); }
			catch (JsonException) { Server.Send(ctx, 400, "expected a JSON array of ids"); return; }
			var listName = type == "seeds" ? "SEEDS" : type == "fertilizers" ? "FERTILIZERS" : "PLANT_PROTECTANTS";
			var list = master[listName] as JArray ?? (JArray)(master[listName] = new JArray());
			var activated = new JArray();
			foreach (var uuid in ids.Select(i => (string)i))
			{
				var item = catalog[type].FirstOrDefault(c => (string)c["id"] == uuid && c.Value<bool?>("deleted") != true) as JObject;
				if (item == null) continue;
				activated.Add(uuid);
				if (list.Any(m => (string)m["catalogId"] == uuid)) continue;
				var entry = new JObject { ["id"] = listName.ToLowerInvariant() + "-" + uuid, ["catalogId"] = uuid };
				foreach (var prop in item.Properties().Where(x => x.Name != "created" && x.Name != "changed" && x.Name != "deleted" && x.Name != "id"))
					entry[prop.Name] = prop.Name == "name" || prop.Name == "tradename" ? Text(prop.Value, null) : prop.Value.DeepClone();
				if (type == "seeds") AddSeedCulture(entry);
				list.Add(entry);
				masterChanged = now;
			}
			Server.Send(ctx, 200, activated.ToString(Formatting.None), "application/json", now);
		}

		static void AddSeedCulture(JObject seed)
		{
			var cultureId = (string)seed["cultureId"];
			var culture = catalog["cultures"].FirstOrDefault(c => (string)c["id"] == cultureId);
			var cultures = master["CULTURES"] as JArray ?? (JArray)(master["CULTURES"] = new JArray());
			var cultureName = Text(culture?["name"], null) ?? "";
			seed["displayName"] = (cultureName + " " + seed["name"]).Trim();
			seed["harvestUnit"] = seed["harvestUnit"] ?? "MASS_DT";
			if (culture == null || cultures.Any(c => (string)c["id"] == cultureId)) return;
			cultures.Add(new JObject { ["id"] = cultureId, ["name"] = cultureName, ["color"] = culture["color"] ?? "#808080", ["abbrFruit"] = culture["abbreviation"] });
		}

		/// <summary>
		/// Body: one operation (or an array) in the operation-activity shape of the master data. Stored, closes
		/// the open task with the same id, and is booked into the field cards of its fields.
		/// </summary>
		static void ReceiveOperations(HttpListenerContext ctx, DateTime now)
		{
			JToken body;
			try { body = JToken.Parse(Server.ReadBody(ctx)); }
			catch (JsonException) { Server.Send(ctx, 400, "expected JSON"); return; }
			var ops = body is JArray array ? array.ToList() : new List<JToken> { body };
			foreach (var op in ops)
			{
				var fieldIds = (op as JObject)?["assets"]?.Where(a => (string)a["assetType"] == "FIELD").Select(a => (string)a["id"]).ToList();
				if (fieldIds == null || fieldIds.Count == 0)
				{
					Server.Send(ctx, 400, "an operation needs assets with at least one FIELD");
					return;
				}
				var unknown = fieldIds.FirstOrDefault(id => Find("FIELDS", id) == null);
				if (unknown != null)
				{
					Server.Send(ctx, 400, "unknown field " + unknown);
					return;
				}
			}
			foreach (JObject op in ops)
			{
				operations.Add(op);
				Console.WriteLine("operation received: " + op.ToString(Formatting.None));
				foreach (JObject task in tasks.Where(t => (string)t["id"] == (string)(op["taskId"] ?? op["id"])))
				{
					task["closed"] = true;
					task["changed"] = now.ToString("o");
				}
				Book(op, now);
			}
			cardsChanged = now;
			Server.Send(ctx, 200, "OK", date: now);
		}

		static JObject Find(string list, string id) => master[list]?.FirstOrDefault(x => (string)x["id"] == id) as JObject;

		static double Round(double v) => Math.Round(v, 3);

		/// <summary>Books one operation into the field card of each of its fields, season = year of its date.</summary>
		static void Book(JObject op, DateTime now)
		{
			var start = op.Value<long?>("startDate");
			var date = start > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(start.Value).UtcDateTime : now;
			var day = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			var activityName = (string)op["activityName"] ?? (string)Find("OPERATION_ACTIVITIES", (string)op["activityId"])?["activityName"] ?? "";
			var assets = op["assets"].Where(a => (string)a["assetType"] == "FIELD").ToList();
			var areas = assets.Select(a => a.Value<double?>("amount") ?? Find("FIELDS", (string)a["id"]).Value<double>("sizeOfArea")).ToList();
			for (int i = 0; i < assets.Count; i++)
			{
				var asset = assets[i];
				var field = Find("FIELDS", (string)asset["id"]);
				var card = Card(date.Year.ToString(CultureInfo.InvariantCulture), field);
				var fieldArea = card["field"].Value<double?>("area") ?? field.Value<double>("sizeOfArea");
				var area = areas[i];
				var share = fieldArea > 0 ? area / fieldArea : 1;
				// Resource time and worked area are split over the fields by their part of the operation's area.
				var part = areas.Sum() > 0 ? area / areas.Sum() : 1.0 / areas.Count;
				foreach (var supply in op["supplies"] ?? new JArray())
					BookSupply(card, field, supply, day, area, share, now);
				foreach (var product in op["products"] ?? new JArray())
				{
					var total = product.Value<double?>("amount") ?? (product.Value<double?>("amountPerArea") ?? 0) * area;
					((JArray)card["harvestList"]).Add(new JObject
					{
						["date"] = day, ["object_name"] = (string)Find("CULTURES", (string)product["productId"])?["name"] ?? (string)product["productId"],
						["unit"] = product["unit"], ["amount_per_area"] = Round(area > 0 ? total / area : 0), ["amount"] = Round(total), ["operated_area"] = area,
					});
				}
				var resources = new JArray();
				foreach (var resource in op["resources"] ?? new JArray())
				{
					var isPerson = (string)resource["resourceType"] == "PERSON";
					var r = Find(isPerson ? "PERSONS" : "MACHINES", (string)resource["resourceId"]);
					if (r == null) continue;
					var amount = Round((resource.Value<double?>("amount") ?? 0) * part);
					var worked = Round(resource.Value<double?>("workedArea") * part ?? area);
					resources.Add(new JObject
					{
						["name"] = isPerson ? $"{r["firstName"]} {r["lastName"]}" : (string)r["name"],
						["operated_area"] = worked,
						["grossvalue_per_area"] = Round(worked > 0 ? amount * (r.Value<double?>("costPerUnit") ?? 0) / worked : 0),
						["value"] = new JObject { ["unit"] = resource["unit"] ?? r["unit"], ["amount"] = amount },
					});
				}
				if (resources.Count > 0)
					((JArray)card["activityList"]).Add(new JObject { ["date"] = new DateTimeOffset(date).ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture), ["resources"] = resources });
				var comment = (string)op["comment"]?["comment"];
				if (!string.IsNullOrEmpty(comment))
					((JArray)card["commentList"]).Add(new JObject { ["date"] = day, ["activity"] = activityName, ["comment"] = comment });
			}
		}

		static void BookSupply(JObject card, JObject field, JToken supply, string day, double area, double share, DateTime now)
		{
			var type = (string)supply["supplyType"];
			var perArea = supply.Value<double?>("amountPerArea") ?? 0;
			if (type == "FERTILIZER")
			{
				var fert = Find("FERTILIZERS", (string)supply["supplyId"]);
				var entry = new JObject { ["date"] = day, ["object_name"] = (string)fert?["name"], ["unit"] = supply["unit"] ?? fert?["unit"], ["amount_per_area"] = perArea, ["operated_area"] = area };
				foreach (var n in nutrients)
				{
					var kgPerHa = Round(perArea * (fert?["nutrients"]?.Value<double?>(n) ?? 0));
					entry[n] = kgPerHa;
					card["fieldSum"][n] = Round((card["fieldSum"].Value<double?>(n) ?? 0) + kgPerHa * share);
				}
				((JArray)card["fertilizationList"]).Add(entry);
			}
			else if (type == "PLANTPROTECTANT")
			{
				var pp = Find("PLANT_PROTECTANTS", (string)supply["supplyId"]);
				var cost = Round(perArea * (pp?.Value<double?>("price") ?? 0));
				((JArray)card["plantprotectionList"]).Add(new JObject
				{
					["date"] = day, ["object_name"] = (string)pp?["tradename"], ["operated_area"] = area, ["amount_per_area"] = perArea,
					["unit"] = supply["unit"] ?? pp?["unit"], ["grossvalue_per_area"] = cost,
				});
				var scope = (string)pp?["scope"];
				var key = scope == "HERBICIDE" ? "herbizide_area" : scope == "FUNGICIDE" ? "fungizide_area" : scope == "INSECTICIDE" ? "insektizide_area"
					: scope == "GROWTH_REGULATOR" ? "wachstumsregler_area" : "sonstige_area";
				var detail = card["EUR/ha"]["psmdetail"];
				detail[key] = Round((detail.Value<double?>(key) ?? 0) + cost * share);
			}
			else if (type == "SEED")
			{
				var seed = Find("SEEDS", (string)supply["supplyId"]);
				((JArray)card["sowingList"]).Add(new JObject
				{
					["date"] = day, ["object_name"] = (string)seed?["displayName"] ?? (string)seed?["name"], ["unit"] = supply["unit"] ?? seed?["unit"],
					["amount_per_area"] = perArea, ["amount"] = Round(perArea * area), ["operated_area"] = area,
				});
				var crop = (string)Find("CULTURES", (string)seed?["cultureId"])?["name"];
				if (seed == null || crop == null) return;
				// The sown crop becomes the field's current crop, in the card and in the master data.
				card["field"]["hauptFruchtName"] = crop;
				card["field"]["hauptFruchtKultur"] = crop;
				field["currentSeed"] = new JObject { ["id"] = seed["id"], ["cultureId"] = seed["cultureId"], ["active"] = true };
				field["currentCrop"] = new JObject { ["id"] = seed["cultureId"], ["active"] = true };
				masterChanged = now;
			}
		}

		/// <summary>The field's card of a season; a missing one is made from the master data.</summary>
		static JObject Card(string season, JObject field)
		{
			var id = (string)field["id"];
			var seasonCards = cards[season] as JObject ?? (JObject)(cards[season] = new JObject());
			if (seasonCards[id] is JObject card) return card;
			var seed = field["currentSeed"]?.Value<bool?>("active") == true ? field["currentSeed"] : null;
			var cropId = (string)seed?["cultureId"] ?? (field["currentCrop"]?.Value<bool?>("active") == true ? (string)field["currentCrop"]["id"] : null);
			var crop = (string)Find("CULTURES", cropId)?["name"];
			var before = cards.Properties().Where(s => string.CompareOrdinal(s.Name, season) < 0).OrderBy(s => s.Name).LastOrDefault()?.Value[id]?["field"];
			var fieldInfo = new JObject
			{
				["name"] = field["name"], ["number"] = field["fieldId"], ["farmName"] = Find("FARMS", (string)field["farmId"])?["name"],
				["vorFruchtName"] = before?["hauptFruchtName"] ?? "", ["area"] = field["sizeOfArea"],
			};
			if (crop != null)
			{
				fieldInfo["hauptFruchtName"] = crop;
				fieldInfo["hauptFruchtKultur"] = crop;
			}
			card = new JObject
			{
				["field"] = fieldInfo,
				["EUR/ha"] = new JObject { ["psmdetail"] = new JObject { ["herbizide_area"] = 0, ["fungizide_area"] = 0, ["insektizide_area"] = 0, ["wachstumsregler_area"] = 0, ["sonstige_area"] = 0 } },
				["fieldSum"] = new JObject(nutrients.Select(n => new JProperty(n, 0))),
				["plantprotectionList"] = new JArray(), ["fertilizationList"] = new JArray(), ["sowingList"] = new JArray(),
				["harvestList"] = new JArray(), ["activityList"] = new JArray(), ["commentList"] = new JArray(),
			};
			seasonCards[id] = card;
			return card;
		}
	}
}
