// Stand-in for the game's servers: the API paths that the client's request classes name, answered from a small player state in memory, and the CDN's files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// Answers one request. Each API reply carries "code":"OK" and the fields that the matching
	/// response class of the client reads; a path without its own answer gets an error. Paths
	/// under api/v1/ need the access token that auth/accesstoken gave ("Authorization: galnovo TOKEN");
	/// the others (auth/..., api/achievement/...) name the device by the device_id and secret_key of
	/// their body, and their handler gets its player (null for an unknown device or a wrong key).
	/// The answers of each area stand in a partial file of their own (GameApi.Area.cs), each a
	/// method marked with the path it answers.
	/// </summary>
	public partial class GameApi
	{
		[AttributeUsage(AttributeTargets.Method)]
		sealed class ApiAttribute : Attribute
		{
			public readonly string path;

			public ApiAttribute(string path)
			{
				this.path = path;
			}
		}

		delegate Reply Handler(Player player, Dictionary<string, JsonElement> request);

		public const string DlcVersion = "1";
		public const long TokenLifetimeSeconds = 3600;
		const int GemFreeOnlyModule = 20;

		public struct Reply
		{
			public int status;
			public string contentType;
			public byte[] body;
		}

		/// <summary>
		/// A player's state. What player/param answers is kept as it is answered, in param; the
		/// areas keep the rest of their state in fields of their own partial files.
		/// </summary>
		partial class Player
		{
			public string deviceId;
			public string secretKey;
			public string udid;
			public string name = string.Empty;
			public bool signedUp;
			public uint id;
			public string lastSignedInAt = string.Empty;
			public Dictionary<string, object> param;
			public readonly List<JsonElement> reports = new List<JsonElement>();

			public long Number(string key)
			{
				return Convert.ToInt64(param[key]);
			}

			public List<object> List(string key)
			{
				return (List<object>)param[key];
			}

			/// <summary>Takes amount from a number of the param, or refuses when the player has less.</summary>
			public bool Spend(string key, long amount)
			{
				if (Number(key) < amount)
					return false;
				param[key] = Number(key) - amount;
				return true;
			}

			/// <summary>
			/// Takes amount gems as the game counts them (cPlayer.Gem): while the master data's module
			/// No020 is in service only the free gems count, else the free and then the paid ones; a
			/// paid-only cost takes paid gems alone. Refuses when the player has fewer.
			/// </summary>
			public bool SpendGem(long amount, bool paidOnly = false)
			{
				if (paidOnly)
					return Spend("GemPaid", amount);
				long free = Math.Min(Number("GemFree"), amount);
				if (free < amount && ModuleInService(GemFreeOnlyModule))
					return false;
				if (Number("GemPaid") < amount - free)
					return false;
				param["GemFree"] = Number("GemFree") - free;
				param["GemPaid"] = Number("GemPaid") - (amount - free);
				return true;
			}
		}

		sealed class Token
		{
			public Player player;
			public DateTime expires;
		}

		static readonly JsonDocumentOptions g_jsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true };

		readonly string m_cdnFolder;
		readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();
		readonly Dictionary<string, Token> m_tokens = new Dictionary<string, Token>();
		readonly Dictionary<string, Handler> m_handlers = new Dictionary<string, Handler>();
		uint m_nextPlayerId = 100001;
		string m_baseUrl;

		public GameApi(string cdnFolder)
		{
			m_cdnFolder = cdnFolder;
			foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				ApiAttribute api = method.GetCustomAttribute<ApiAttribute>();
				if (api != null)
					m_handlers.Add(api.path, (Handler)Delegate.CreateDelegate(typeof(Handler), this, method));
			}
		}

		public Reply Handle(string method, string path, string query, string host, string authorization, string body)
		{
			lock (this)
			{
				path = path.TrimStart('/');
				string baseUrl = m_baseUrl = "http://" + (string.IsNullOrEmpty(host) ? "127.0.0.1:" + Program.DefaultPort : host) + "/";
				if (path.StartsWith("cdn/"))
					return File(path.Substring("cdn/".Length));

				Dictionary<string, JsonElement> request = Parse(body);
				foreach (string pair in (query ?? string.Empty).TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] item = pair.Split('=', 2);
					request[Uri.UnescapeDataString(item[0])] = JsonSerializer.SerializeToElement(item.Length > 1 ? Uri.UnescapeDataString(item[1]) : string.Empty);
				}
				switch (path)
				{
				case "rpc/common/host":
					return Json(Ok(new Dictionary<string, object> { { "Game", baseUrl }, { "CDN", baseUrl + "cdn/" }, { "Banner", baseUrl + "cdn/banner/" } }));
				case "auth/register":
					return Register(request);
				case "auth/accesstoken":
					return AccessToken(request);
				}
				Handler handler;
				if (!path.StartsWith("api/v1/"))
					return m_handlers.TryGetValue(path, out handler) ? handler(Device(request), request) : Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });

				Token token = null;
				string key = authorization != null && authorization.StartsWith("galnovo ") ? authorization.Substring("galnovo ".Length) : null;
				if (key == null || !m_tokens.TryGetValue(key, out token) || token.expires <= DateTime.Now)
				{
					if (token != null)
						m_tokens.Remove(key);
					return Json(401, new Dictionary<string, object> { { "code", "UNAUTHORIZED" } });
				}

				if (!m_handlers.TryGetValue(path, out handler))
					return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
				token.player.NoteHeld();
				return handler(token.player, request);
			}
		}

		[Api("api/v1/officialinfo/maintenance")]
		Reply Maintenance(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "is_maintenance", false }, { "hardware_maintenance", false }, { "message_schedule", string.Empty }, { "message_body", string.Empty } }));
		}

		[Api("api/v1/common/status")]
		Reply Status(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(Status(player, m_baseUrl)));
		}

		[Api("api/v1/common/time")]
		Reply Time(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "param", Now() } }));
		}

		/// <summary>The error reports that the game pools and sends, kept with the player.</summary>
		[Api("api/v1/common/report")]
		Reply Report(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement report;
			if (!request.TryGetValue("report", out report) || report.ValueKind != JsonValueKind.Array)
				return Refuse("INVALID_REPORT");
			player.reports.AddRange(report.EnumerateArray());
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/player/param")]
		Reply PlayerParam(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "param", player.param ?? NewPlayerParam(player) } }));
		}

		Player Device(Dictionary<string, JsonElement> request)
		{
			Player player;
			string deviceId = Text(request, "device_id");
			return deviceId != null && m_players.TryGetValue(deviceId, out player) && player.secretKey == Text(request, "secret_key") ? player : null;
		}

		Reply Register(Dictionary<string, JsonElement> request)
		{
			Player player = new Player { deviceId = Guid.NewGuid().ToString("N"), secretKey = Text(request, "secret_key"), udid = Text(request, "udid") };
			m_players[player.deviceId] = player;
			return Json(Ok(new Dictionary<string, object> { { "device_id", player.deviceId } }));
		}

		/// <summary>
		/// A device this server does not know yet (the stand-in keeps no state across runs) is taken
		/// in with its secret key; a known device must give its own.
		/// </summary>
		Reply AccessToken(Dictionary<string, JsonElement> request)
		{
			string deviceId = Text(request, "device_id");
			string secretKey = Text(request, "secret_key");
			if (string.IsNullOrEmpty(deviceId))
				return Json(400, new Dictionary<string, object> { { "code", "BAD_REQUEST" } });
			Player player;
			if (!m_players.TryGetValue(deviceId, out player))
			{
				player = new Player { deviceId = deviceId, secretKey = secretKey };
				m_players[deviceId] = player;
			}
			else if (player.secretKey != secretKey)
				return Json(401, new Dictionary<string, object> { { "code", "UNAUTHORIZED" } });
			string token = Guid.NewGuid().ToString("N");
			m_tokens[token] = new Token { player = player, expires = DateTime.Now.AddSeconds(TokenLifetimeSeconds) };
			return Json(Ok(new Dictionary<string, object> { { "access_token", token }, { "expires_in", TokenLifetimeSeconds } }));
		}

		[Api("api/v1/player/signup")]
		Reply SignUp(Player player, Dictionary<string, JsonElement> request)
		{
			bool created = !player.signedUp;
			if (created)
			{
				player.signedUp = true;
				player.id = m_nextPlayerId++;
				player.name = Text(request, "name");
				player.udid = Text(request, "udid") ?? player.udid;
				player.param = NewPlayerParam(player);
			}
			return Json(Ok(new Dictionary<string, object> { { "is_created", created } }));
		}

		Dictionary<string, object> Status(Player player, string baseUrl)
		{
			return new Dictionary<string, object> {
				{ "AppVersion", string.Empty }, { "DlcVersion", DlcVersion }, { "Exist", player.signedUp },
				{ "QuestId", 0 }, { "RoomId", 0 }, { "Host", "127.0.0.1" }, { "Port", 0 },
				{ "Banned", false }, { "Closed", false }, { "CloseUntil", string.Empty },
				{ "Game", baseUrl }, { "CDN", baseUrl + "cdn/" }, { "Banner", baseUrl + "cdn/banner/" }, { "Chat", string.Empty },
				{ "FgGstatus", string.Empty }, { "FgGurl", string.Empty }, { "MultiplayStatus", string.Empty },
				{ "ShortId", player.id }, { "Terms", false } };
		}

		/// <summary>
		/// Room for samurai, weapons and runes that a new player has; the master data gives only what
		/// gems add to it and its most (Constants).
		/// </summary>
		const int FirstSlots = 50;

		/// <summary>
		/// A new player: level 1 with its AP max, no money or gems, room for FirstSlots samurai,
		/// weapons and runes, and the units that the game's first run gives (FirstUnits).
		/// </summary>
		static Dictionary<string, object> NewPlayerParam(Player player)
		{
			Dictionary<string, object> param = new Dictionary<string, object> {
				{ "ID", player.id }, { "InviteCode", player.id }, { "Name", player.name }, { "Comment", string.Empty },
				{ "Level", 1 }, { "ApAt", Now() } };
			foreach (string key in new[] { "Exp", "Money", "GemFree", "GemPaid", "MultiContinueItem", "AppealSamurai", "GachaPoint", "PresentCount",
				"Kunoichi", "UsedCount", "Ap", "Medal", "Friends", "SoulCoin", "SkillCoin", "RuneMax", "SamuraiSlots", "WeaponSlots" })
				param[key] = 0;
			foreach (string key in new[] { "KunoichiList", "SamuraiList", "WeaponList", "ItemList", "FacilityList", "Deck", "PvPAttackDeck",
				"PvPDefenceDeck", "MobileItemList", "EventItemList", "MissionList", "IntimateList", "TowerSamuraiList", "Spa", "Runes" })
				param[key] = new List<object>();
			param["SamuraiSlots"] = param["WeaponSlots"] = param["RuneMax"] = FirstSlots;
			FirstUnits(param);
			param["Ap"] = ApMax(1);
			return param;
		}

		/// <summary>
		/// The samurai (IDs of the Samurai table) that the game's first run gives a new player.
		/// </summary>
		static readonly uint[] g_firstSamurai = { 1 };

		/// <summary>
		/// The samurai that the first tutorial's gacha shows the player holding, outside the deck
		/// (cTutorialTable.getFirstTutorialSamurai; without it the tutorial ends before its quest).
		/// </summary>
		static readonly uint[] g_tutorialSamurai = { 1 };

		/// <summary>
		/// The units that the game's first run gives, as rows of the shipped master data: the first
		/// kunoichi of the Kunoichi table (row 0 is eKunoichi.None), chosen, and the samurai of
		/// g_firstSamurai, in the first deck.
		/// </summary>
		static void FirstUnits(Dictionary<string, object> param)
		{
			using (MasterTable table = MasterTable.Open("Kunoichi"))
			{
				if (table != null && table.Int() > 1)
				{
					param["Kunoichi"] = 1;
					param["KunoichiList"] = new List<object> { new Dictionary<string, object> {
						{ "ID", 1 }, { "Grade", 0 }, { "Weapon", 0 }, { "Equip", new List<object> { false, false, false, false, false, false } }, { "Skin", 0 } } };
				}
			}
			List<object> samurai = (List<object>)param["SamuraiList"];
			foreach (uint id in g_firstSamurai.Concat(g_tutorialSamurai))
			{
				Dictionary<string, object> unit = new Dictionary<string, object> { { "Serial", (uint)samurai.Count + 1 }, { "ID", id }, { "Level", 1 },
					{ "TrainingFinish", string.Empty }, { "Star5Action", false }, { "CooperateAction", false }, { "VigilityAction", false } };
				foreach (string key in new[] { "Type", "Rank", "EquipComp", "Team", "Luck", "Weapon", "Exp", "Parts", "QuestCount", "Training", "CustomCommand",
					"aHP", "aMP", "aAtk", "aDef", "aMAtk", "aMDef", "aAgi", "aLuck", "aFaith", "aCare" })
					unit[key] = 0;
				foreach (string key in new[] { "CommandLevel", "CommandExp", "Runes", "SamuraiSkill" })
					unit[key] = new List<object>();
				unit["Equip"] = new List<object> { false, false, false, false, false, false };
				samurai.Add(unit);
			}
			List<object> deck = new List<object>();
			foreach (Dictionary<string, object> unit in samurai.Take(g_firstSamurai.Length))
				deck.Add(unit["Serial"]);
			((List<object>)param["Deck"]).Add(new Dictionary<string, object> { { "Samurai", deck }, { "Sub", new List<object>() } });
		}

		/// <summary>
		/// A file of the CDN folder: the address below cdn/ is its path in the folder (banners are
		/// in its banner/ folder).
		/// </summary>
		Reply File(string path)
		{
			string full = Path.GetFullPath(Path.Combine(m_cdnFolder, path));
			if (!full.StartsWith(m_cdnFolder + Path.DirectorySeparatorChar) || !System.IO.File.Exists(full))
				return new Reply { status = 404, contentType = "text/plain", body = Encoding.UTF8.GetBytes("not found") };
			return new Reply { status = 200, contentType = "application/octet-stream", body = System.IO.File.ReadAllBytes(full) };
		}

		static Dictionary<string, object> Ok(Dictionary<string, object> fields)
		{
			fields["code"] = "OK";
			fields["Notices"] = new object[0];
			return fields;
		}

		static Reply Json(Dictionary<string, object> fields)
		{
			return Json(200, fields);
		}

		static Reply Json(int status, Dictionary<string, object> fields)
		{
			return new Reply { status = status, contentType = "application/json", body = JsonSerializer.SerializeToUtf8Bytes(fields) };
		}

		/// <summary>
		/// The client writes its bodies with a comma after the last member, which is allowed here.
		/// </summary>
		static Dictionary<string, JsonElement> Parse(string body)
		{
			Dictionary<string, JsonElement> result = new Dictionary<string, JsonElement>();
			if (string.IsNullOrWhiteSpace(body))
				return result;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(body, g_jsonOptions))
				{
					if (document.RootElement.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty property in document.RootElement.EnumerateObject())
							result[property.Name] = property.Value.Clone();
				}
			}
			catch (JsonException)
			{
			}
			return result;
		}

		/// <summary>
		/// A refusal. With a code, the reply carries it: a caller takes its own branch for a code that
		/// the response class's eCode names (QuestApFew, FriendNoCapacity, ...), and a caller that checks
		/// the request's isError sees a failure for any code. Without one, for a caller that applies the
		/// reply when its code reads as OK (the eCodes of the spending paths name only OK, and the client
		/// reads a name it does not know as OK), 412: the client's cancel path shows its dialog and hands
		/// the caller a code that is not OK, so the caller applies nothing.
		/// </summary>
		static Reply Refuse(string code = null)
		{
			if (code == null)
				return Json(412, new Dictionary<string, object> { { "code", "PRECONDITION_FAILED" } });
			return Json(new Dictionary<string, object> { { "code", code }, { "Notices", new object[0] } });
		}

		static long Number(Dictionary<string, JsonElement> request, string key)
		{
			JsonElement value;
			if (!request.TryGetValue(key, out value))
				return 0;
			long number;
			return value.ValueKind == JsonValueKind.Number ? value.GetInt64() : long.TryParse(value.ValueKind == JsonValueKind.String ? value.GetString() : null, out number) ? number : 0;
		}

		static long[] Numbers(Dictionary<string, JsonElement> request, string key)
		{
			JsonElement value;
			if (!request.TryGetValue(key, out value) || value.ValueKind != JsonValueKind.Array)
				return new long[0];
			return value.EnumerateArray().Select(v => v.ValueKind == JsonValueKind.True ? 1 : v.ValueKind == JsonValueKind.Number ? v.GetInt64() : 0).ToArray();
		}

		static string Text(Dictionary<string, JsonElement> request, string key)
		{
			JsonElement value;
			return request.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
		}

		static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
		}
	}
}
