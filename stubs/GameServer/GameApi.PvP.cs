// Stand-in for the game's servers: PvP's answers (pvp/*, deck/pvpdeck), from the players' PvP state and the shipped defence decks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		const int PvPBpMax = 5;
		const int PvPBpRecoveryGems = 5;

		partial class Player
		{
			public long pvpRanking;
			public long pvpMaxRanking;
			public long pvpBp = PvPBpMax;
			public long pvpAttackPower, pvpDefencePower;
			public long pvpAttackDeckIndex, pvpDefenceDeckIndex;
			public DateTime pvpBpDay = DateTime.Today;
			public List<object> pvpOpponents = new List<object>();
			public readonly List<object> pvpRecord = new List<object>();
		}

		/// <summary>
		/// A player's rank: the first time PvP is opened, below every ranked player. Battle points
		/// come back in full each day.
		/// </summary>
		long PvPRanking(Player player)
		{
			if (player.pvpRanking == 0)
				player.pvpRanking = player.pvpMaxRanking = m_players.Values.Distinct().Count(p => p.pvpRanking != 0) + 1;
			if (player.pvpBpDay != DateTime.Today)
			{
				player.pvpBpDay = DateTime.Today;
				player.pvpBp = PvPBpMax;
			}
			return player.pvpRanking;
		}

		static Dictionary<string, object> Find(List<object> list, string key, long value)
		{
			return list.Cast<Dictionary<string, object>>().FirstOrDefault(e => Convert.ToInt64(e[key]) == value);
		}

		/// <summary>The samurai of a player's deck (deck param "PvPAttackDeck" or "PvPDefenceDeck"), main ones then subs.</summary>
		static List<Dictionary<string, object>> PvPDeck(Player player, string deckKey, long index)
		{
			List<object> decks = player.List(deckKey);
			Dictionary<string, object> deck = index < decks.Count ? decks[(int)index] as Dictionary<string, object> : null;
			if (deck == null)
				return new List<Dictionary<string, object>>();
			return ((IEnumerable<object>)deck["Samurai"]).Concat((IEnumerable<object>)deck["Sub"]).Select(Convert.ToInt64).Where(s => s != 0)
				.Select(s => Find(player.List("SamuraiList"), "Serial", s)).Where(s => s != null).ToList();
		}

		/// <summary>An opponent of the list as cPvpPlayerListParam reads it: the defence deck's samurai and their weapons.</summary>
		static Dictionary<string, object> PvPOpponent(Player other)
		{
			List<Dictionary<string, object>> samurai = PvPDeck(other, "PvPDefenceDeck", other.pvpDefenceDeckIndex);
			List<object> weapons = samurai.Select(s => Find(other.List("WeaponList"), "Serial", Convert.ToInt64(s["Weapon"]))).Where(w => w != null).Cast<object>().ToList();
			return new Dictionary<string, object> {
				{ "ID", other.id.ToString() }, { "Name", other.name }, { "Level", other.Number("Level") }, { "Rank", other.pvpRanking },
				{ "Samurai", samurai }, { "Weapon", weapons }, { "Runes", new object[0] } };
		}

		/// <summary>
		/// The defence decks of the master data (Param/PvPDefenceDeck: a count, then per deck its
		/// name, player level, rank and samurai count, and per samurai its ID and level).
		/// </summary>
		static List<object> PvPMasterOpponents()
		{
			List<object> opponents = new List<object>();
			using (MasterTable table = MasterTable.Open("PvPDefenceDeck"))
			{
				int count = table == null ? 0 : table.Int();
				for (int i = 0; i < count; i++)
				{
					Dictionary<string, object> opponent = new Dictionary<string, object> {
						{ "ID", "npc" + (i + 1) }, { "Name", table.Text() }, { "Level", table.Byte() }, { "Rank", table.UInt() }, { "Weapon", new object[0] }, { "Runes", new object[0] } };
					List<object> samurai = new List<object>();
					for (int n = table.Byte(), s = 0; s < n; s++)
						samurai.Add(Complete(new Dictionary<string, object> { { "Serial", s + 1 }, { "ID", table.UInt() }, { "Level", table.Byte() } }));
					opponent["Samurai"] = samurai;
					opponents.Add(opponent);
				}
			}
			return opponents;
		}

		static Dictionary<string, object> NoWeapon()
		{
			return new[] { "Serial", "ID", "Level", "Exp", "Effect", "EffectRatio", "Team", "DrillSet" }.ToDictionary(key => key, key => (object)0);
		}

		Dictionary<string, object> PvPState(Player player)
		{
			return new Dictionary<string, object> {
				{ "Bp", player.pvpBp }, { "AttackDeckIndex", player.pvpAttackDeckIndex }, { "DefenceDeckIndex", player.pvpDefenceDeckIndex },
				{ "Ranking", PvPRanking(player) }, { "StartBattleAt", Now() } };
		}

		[Api("api/v1/pvp/param")]
		Reply PvPParam(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(PvPState(player)));
		}

		/// <summary>The opponents: other players with a defence deck, else the master data's defence decks.</summary>
		[Api("api/v1/pvp/listupdate")]
		Reply PvPListUpdate(Player player, Dictionary<string, JsonElement> request)
		{
			PvPRanking(player);
			player.pvpOpponents = m_players.Values.Distinct().Where(p => p != player && p.param != null && PvPDeck(p, "PvPDefenceDeck", p.pvpDefenceDeckIndex).Count > 0)
				.Select(p => { PvPRanking(p); return (object)PvPOpponent(p); }).ToList();
			if (player.pvpOpponents.Count == 0)
				player.pvpOpponents = PvPMasterOpponents();
			return Json(Ok(new Dictionary<string, object> { { "OpponentPlayers", player.pvpOpponents }, { "Bp", player.pvpBp } }));
		}

		[Api("api/v1/deck/pvpdeck")]
		Reply PvPDeckSet(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement deck;
			long index = Number(request, "index");
			if (!request.TryGetValue("deck", out deck) || deck.ValueKind != JsonValueKind.Object || index < 0 || index > 9)
				return Refuse();
			List<object> decks = player.List(Number(request, "type") == 0 ? "PvPAttackDeck" : "PvPDefenceDeck");
			while (decks.Count <= index)
				decks.Add(new Dictionary<string, object> { { "Samurai", new List<object>() }, { "Sub", new List<object>() } });
			decks[(int)index] = new Dictionary<string, object> {
				{ "Samurai", deck.GetProperty("Samurai").EnumerateArray().Select(s => (object)s.GetInt64()).ToList() },
				{ "Sub", deck.GetProperty("Sub").EnumerateArray().Select(s => (object)s.GetInt64()).ToList() } };
			if (Number(request, "type") == 0)
				player.pvpAttackDeckIndex = index;
			else
				player.pvpDefenceDeckIndex = index;
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>
		/// Opens the record that cPVPEncrypt seals (the IV, then the MD5 of the fields, the fields and
		/// a tab, enciphered) and gives its fields when the hash matches them, else null.
		/// </summary>
		static string[] PvPOpen(string sealedRecord)
		{
			try
			{
				byte[] data = Convert.FromBase64String(sealedRecord);
				using (Aes aes = Aes.Create())
				{
					aes.Key = new byte[32];
					byte[] plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
					string text = Encoding.UTF8.GetString(plain);
					int split = text.IndexOf('\t');
					string fields = text.Substring(split + 1, text.Length - split - 2);
					string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(fields))).ToLowerInvariant();
					return hash == text.Substring(0, split) ? fields.Split('\t', 14) : null;
				}
			}
			catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
			{
				return null;
			}
		}

		/// <summary>
		/// A versus battle as the client fought it: against an opponent of the player's list, with
		/// a battle point. A win over a better ranked player takes that player's rank, who gets the
		/// winner's; both keep it in their record.
		/// </summary>
		[Api("api/v1/pvp/battle")]
		Reply PvPBattle(Player player, Dictionary<string, JsonElement> request)
		{
			string[] record = PvPOpen(Text(request, "EncryptedData") ?? string.Empty);
			if (record == null || record.Length < 13)
				return Refuse();
			PvPRanking(player);
			Dictionary<string, object> opponent = player.pvpOpponents.Cast<Dictionary<string, object>>().FirstOrDefault(o => (string)o["ID"] == record[2]);
			if (opponent == null)
				return Refuse("PvPOpponentNoBattle");
			if (player.pvpBp <= 0)
				return Refuse();
			player.pvpBp--;
			bool win = record[8] == "1";
			player.pvpAttackDeckIndex = long.Parse(record[9]);
			player.pvpAttackPower = long.Parse(record[11]);
			player.pvpDefencePower = long.Parse(record[12]);
			Player other = m_players.Values.FirstOrDefault(p => p.id.ToString() == record[2] && p.pvpRanking != 0);
			long before = player.pvpRanking;
			long otherBefore = other != null ? other.pvpRanking : 0;
			if (win && other != null && other.pvpRanking < player.pvpRanking)
			{
				player.pvpRanking = other.pvpRanking;
				other.pvpRanking = before;
			}
			player.pvpMaxRanking = Math.Min(player.pvpMaxRanking, player.pvpRanking);
			IEnumerable<object> samurai = (IEnumerable<object>)opponent["Samurai"];
			player.pvpRecord.Insert(0, new Dictionary<string, object> {
				{ "ID", opponent["ID"] }, { "IsAttack", true }, { "IsWin", win }, { "RankUpValue", before - player.pvpRanking },
				{ "Samurai", samurai.FirstOrDefault() }, { "Name", opponent["Name"] }, { "Level", opponent["Level"] }, { "DateTime", Now() } });
			if (other != null)
				other.pvpRecord.Insert(0, new Dictionary<string, object> {
					{ "ID", player.id.ToString() }, { "IsAttack", false }, { "IsWin", !win }, { "RankUpValue", other.pvpRanking - otherBefore },
					{ "Samurai", PvPDeck(player, "PvPAttackDeck", player.pvpAttackDeckIndex).FirstOrDefault() }, { "Name", player.name }, { "Level", player.Number("Level") }, { "DateTime", Now() } });

			List<Dictionary<string, object>> deck = PvPDeck(player, "PvPAttackDeck", player.pvpAttackDeckIndex);
			Dictionary<string, object> answer = PvPState(player);
			answer["IsWin"] = win;
			answer["SamuraiExp"] = deck.Select(s => 0).ToList();
			answer["RankUpReward"] = new object[0];
			answer["Samurais"] = deck;
			answer["FriendParam"] = new Dictionary<string, object> {
				{ "ID", other != null ? other.id : 0 }, { "Level", opponent["Level"] }, { "Name", opponent["Name"] }, { "Comment", string.Empty },
				{ "Samurai", samurai.FirstOrDefault() }, { "Weapon", ((IEnumerable<object>)opponent["Weapon"]).FirstOrDefault() ?? NoWeapon() }, { "Runes", new object[0] }, { "Time", Now() }, { "FriendType", 4 } };
			return Json(Ok(answer));
		}

		/// <summary>Battle points back in full, for gems; refused when the player has fewer.</summary>
		[Api("api/v1/pvp/bprecovery")]
		Reply PvPBpRecovery(Player player, Dictionary<string, JsonElement> request)
		{
			if (!player.SpendGem(PvPBpRecoveryGems))
				return Refuse();
			player.pvpBp = PvPBpMax;
			return Json(Ok(new Dictionary<string, object> { { "Bp", player.pvpBp }, { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") } }));
		}

		[Api("api/v1/pvp/record")]
		Reply PvPRecord(Player player, Dictionary<string, JsonElement> request)
		{
			PvPRanking(player);
			return Json(Ok(new Dictionary<string, object> { { "Record", player.pvpRecord }, { "MaxRanking", player.pvpMaxRanking } }));
		}

		[Api("api/v1/pvp/ranking")]
		Reply PvPRankingList(Player player, Dictionary<string, JsonElement> request)
		{
			PvPRanking(player);
			List<object> rankings = m_players.Values.Distinct().Where(p => p.pvpRanking != 0).OrderBy(p => p.pvpRanking).Select(p => (object)new Dictionary<string, object> {
				{ "SamuraiData", PvPDeck(p, "PvPDefenceDeck", p.pvpDefenceDeckIndex).FirstOrDefault() ?? Complete(new Dictionary<string, object> { { "Serial", 0 }, { "ID", 0 } }) },
				{ "Rank", p.pvpRanking }, { "Name", p.name }, { "Level", p.Number("Level") }, { "OffenceCombatPower", p.pvpAttackPower },
				{ "DefenceCombatPower", p.pvpDefencePower }, { "ID", p.id.ToString() } }).ToList();
			return Json(Ok(new Dictionary<string, object> { { "Rankings", rankings }, { "Ranking", player.pvpRanking } }));
		}

		/// <summary>
		/// A ranked player's decks (the request's ID), as the ranking's detail shows them: the samurai of
		/// his attack and defence decks, with their weapons and the runes in their slots.
		/// </summary>
		[Api("api/v1/pvp/rankingdetail")]
		Reply PvPRankingDetail(Player player, Dictionary<string, JsonElement> request)
		{
			Player other = m_players.Values.FirstOrDefault(p => p.id.ToString() == Text(request, "ID") && p.pvpRanking != 0);
			if (other == null)
				return Refuse();
			Dictionary<string, object> answer = new Dictionary<string, object>();
			foreach ((string name, string key, long index) deck in new[] { ("Offence", "PvPAttackDeck", other.pvpAttackDeckIndex), ("Defence", "PvPDefenceDeck", other.pvpDefenceDeckIndex) })
			{
				List<Dictionary<string, object>> samurai = PvPDeck(other, deck.key, deck.index);
				answer[deck.name] = samurai;
				answer[deck.name + "Weapon"] = samurai.Select(s => Find(other.List("WeaponList"), "Serial", Convert.ToInt64(s["Weapon"]))).Where(w => w != null).ToList();
				answer[deck.name + "Rune"] = samurai.SelectMany(s => (IEnumerable<object>)s["Runes"])
					.Select(r => Find(other.List("Runes"), "Serial", Field((Dictionary<string, object>)r, "Serial"))).Where(r => r != null).ToList();
			}
			return Json(Ok(answer));
		}
	}
}
