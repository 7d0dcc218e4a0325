// Stand-in for the game's servers: the account paths (passcode and migration to another device, the player's name and profile comment, the AP charge, the settings kept for a migration).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		public const long PasscodeLifetimeSeconds = 86400;
		const string PasscodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		const int PasscodeLength = 8;

		partial class Player
		{
			public string passcode;
			public DateTime passcodeExpires;
			public object notices = new List<object>();
			public object option = new Dictionary<string, object>();
		}

		readonly Random m_passcodeRandom = new Random();

		/// <summary>
		/// A passcode for the signed-up player of the device, replacing the one it had.
		/// </summary>
		[Api("auth/passcode")]
		Reply Passcode(Player player, Dictionary<string, JsonElement> request)
		{
			if (player == null || !player.signedUp)
				return Refuse("UNAUTHORIZED");
			do
				player.passcode = new string(Enumerable.Range(0, PasscodeLength).Select(i => PasscodeLetters[m_passcodeRandom.Next(PasscodeLetters.Length)]).ToArray());
			while (m_players.Values.Any(other => other != player && other.passcode == player.passcode));
			player.passcodeExpires = DateTime.Now.AddSeconds(PasscodeLifetimeSeconds);
			return Json(Ok(new Dictionary<string, object> { { "passcode", player.passcode }, { "expires_in", PasscodeLifetimeSeconds } }));
		}

		/// <summary>
		/// Hands the player of a passcode over to the device that sends it: from now on that
		/// player's device id goes with the sender's secret key (the client keeps its own key and
		/// takes the old device id), and the old device's tokens and passcode end.
		/// </summary>
		[Api("auth/migrate")]
		Reply Migrate(Player player, Dictionary<string, JsonElement> request)
		{
			string passcode = Text(request, "passcode");
			Player old = player == null || string.IsNullOrEmpty(passcode) ? null
				: m_players.Values.FirstOrDefault(other => other.passcode == passcode && other.passcodeExpires > DateTime.Now);
			if (old == null || old == player)
				return Refuse("INVALID_PASSCODE");
			old.secretKey = player.secretKey;
			old.passcode = null;
			foreach (string key in m_tokens.Where(token => token.Value.player == old).Select(token => token.Key).ToList())
				m_tokens.Remove(key);
			return Json(Ok(new Dictionary<string, object> { { "old_device_id", old.deviceId } }));
		}

		/// <summary>
		/// Migration by a linked account (mail address and password); this server links none.
		/// </summary>
		[Api("api/achievement/migrate")]
		Reply AchievementMigrate(Player player, Dictionary<string, JsonElement> request)
		{
			return Refuse("NOT_FOUND");
		}

		/// <summary>
		/// The AP filled up to the level's AP max, for the gems of the Management table's
		/// ChargeAp cost (the stamina shortage dialog's full recovery).
		/// </summary>
		[Api("api/v1/player/charge")]
		Reply ChargeAp(Player player, Dictionary<string, JsonElement> request)
		{
			if (!player.SpendGem(GemCost("ChargeAp")))
				return Refuse();
			SetAp(player, Math.Max(ApNow(player), ApMax(player.Number("Level"))));
			return Json(Ok(new Dictionary<string, object> {
				{ "Ap", player.Number("Ap") }, { "ApAt", player.param["ApAt"] }, { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") } }));
		}

		/// <summary>
		/// The local notifications and the option settings, which the game keeps here when it issues a
		/// passcode and takes back after a migration.
		/// </summary>
		[Api("api/v1/common/noticeset")]
		Reply NoticeSet(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement param;
			if (request.TryGetValue("Param", out param) && param.ValueKind == JsonValueKind.Array)
				player.notices = param;
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/common/noticeget")]
		Reply NoticeGet(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "Param", player.notices } }));
		}

		[Api("api/v1/common/optionset")]
		Reply OptionSet(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement param;
			if (request.TryGetValue("Param", out param) && param.ValueKind == JsonValueKind.Object)
				player.option = param;
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/common/optionget")]
		Reply OptionGet(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "Param", player.option } }));
		}

		[Api("api/v1/player/name")]
		Reply PlayerName(Player player, Dictionary<string, JsonElement> request)
		{
			player.name = Text(request, "name") ?? string.Empty;
			player.param["Name"] = player.name;
			return Json(Ok(new Dictionary<string, object> { { "name", player.name } }));
		}

		[Api("api/v1/player/profile")]
		Reply PlayerProfile(Player player, Dictionary<string, JsonElement> request)
		{
			player.param["Comment"] = Text(request, "comment") ?? string.Empty;
			return Json(Ok(new Dictionary<string, object> { { "comment", player.param["Comment"] } }));
		}
	}
}
