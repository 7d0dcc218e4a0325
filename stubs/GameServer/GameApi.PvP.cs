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

		/// <summary>A deck's combat power as the ranking's detail adds it up: that of its first four samurai.</summary>
		static long PvPPower(Player player, string deckKey, long index)
		{
			return PvPDeck(player, deckKey, index).Take(4).Sum(s => TotalPower(player, s));
		}

		/// <summary>
		/// A samurai's combat power as cSamurai.TotalPower counts it out of battle (no kunoichi, trap
		/// or battle status), with the weapon and the runes of his slots: each stat (eBattleParameter Hp
		/// to Sp_MDef) is the Constants' stat expression of his Samurai row's value, his growth and parts
		/// bonus (the Exp table), his equip items and his type's factor, plus his additive, his runes'
		/// and their sets' bonus (not for faith and special magic attack and defence) and his weapon's
		/// (its row's value raised by its level's growth); his MP takes his grade's bonus CP. The stats
		/// are weighed by the battle constants' power rates.
		/// </summary>
		static int TotalPower(Player player, Dictionary<string, object> samurai)
		{
			byte[] row = null;
			using (MasterTable table = MasterTable.Open("Samurai"))
			{
				long id = Field(samurai, "ID");
				if (table != null && id > 0 && id < table.Int())
				{
					table.Skip((int)id * 186);
					row = Enumerable.Range(0, 186).Select(x => table.Byte()).ToArray();
				}
			}
			if (row == null)
				return 0;
			string expression;
			int[] gradeCp = new int[2];
			Dictionary<int, int[]> typeMags = new Dictionary<int, int[]>();
			Dictionary<int, uint> battle = new Dictionary<int, uint>();
			using (MasterTable table = MasterTable.Open("Constants"))
			{
				table.Skip(4 * 4);
				expression = table.Text(1024);
				table.Skip(4 * 2048 + 5 * 8 + 5 * 8 + 8 * 4 + 15 * 4 + 4);
				gradeCp[0] = table.Byte();
				gradeCp[1] = table.Byte();
				table.SkipTables(6);
				table.Skip(17 * 4 + 2048);
				for (int i = 0; i < 7; i++)
					typeMags[table.Int()] = Enumerable.Range(0, 14).Select(x => table.Int()).ToArray();
				table.Skip(2048);
				foreach (int value in Enum.GetValues(typeof(Samurai.App.Common.eBattleConstantsData)).Cast<int>().TakeWhile(x => x < 270))
					battle[value] = table.UInt();
			}
			List<float[]> growths = new List<float[]>(), parts = new List<float[]>(), weaponGrowths = new List<float[]>();
			using (MasterTable table = MasterTable.Open("Exp"))
			{
				for (int i = table.Int(); i > 0; i--)
				{
					table.Skip(8);
					growths.Add(Enumerable.Range(0, 25).Select(x => table.Short() / 1000.0f).ToArray());
				}
				table.Skip(8 * table.Int());
				for (int i = table.Int(); i > 0; i--)
				{
					table.Skip(8);
					parts.Add(Enumerable.Range(0, 3).Select(x => table.Short() / 100.0f).ToArray());
					table.Skip(6);
				}
				table.Skip(8 * table.Int());
				table.Skip(16 * table.Int());
				table.Skip(8 * table.Int());
				table.Skip(8 * table.Int());
				for (int i = table.Int(); i > 0; i--)
					weaponGrowths.Add(Enumerable.Range(0, 14).Select(x => table.UShort() * 0.001f).ToArray());
			}

			samurai = Complete(samurai);
			int level = (int)Field(samurai, "Level"), rank = (int)Field(samurai, "Rank"), grade = (int)Field(samurai, "EquipComp");
			int rare = Math.Min((int)row[116], 4), growthType = row[118];
			List<object> equipped = (List<object>)samurai["Equip"];
			float[] growth = level >= 0 && level <= growths.Count - 1 ? growths[level] : new float[25];
			int[] equip = new int[14];
			for (int i = 0; i <= grade && i < 13; i++)
				for (int j = 0; j < 6; j++)
				{
					long item = i == grade && !Convert.ToBoolean(equipped[j].ToString()) ? 0 : EquipCompItem(BitConverter.ToUInt16(row, 23 + 2 * i), j);
					int[] stats = item == 0 ? null : EquipItemStats(item);
					for (int k = 0; stats != null && k < 14; k++)
						equip[k] += stats[k] * (i < grade ? 2 : 1);
				}
			int[] weapon = new int[14];
			Dictionary<string, object> held = Find(player.List("WeaponList"), "Serial", Field(samurai, "Weapon"));
			int[] weaponRow = held == null ? null : WeaponStats(Field(held, "ID"));
			for (int k = 0; weaponRow != null && k < 14; k++)
			{
				int weaponLevel = (int)Field(held, "Level");
				weapon[k] = (int)(weaponRow[k] * (1.0f + (weaponLevel >= 0 && weaponLevel < weaponGrowths.Count ? weaponGrowths[weaponLevel][k] : 0.0f)));
			}
			Dictionary<int, Dictionary<string, object>> runes = new Dictionary<int, Dictionary<string, object>>();
			foreach (Dictionary<string, object> slot in ((IEnumerable<object>)samurai["Runes"]).Cast<Dictionary<string, object>>())
			{
				Dictionary<string, object> rune = Find(player.List("Runes"), "Serial", Field(slot, "Serial"));
				int[] data = rune == null ? null : RuneData(Field(rune, "ID"));
				if (data != null)
					runes[data[0]] = rune;
			}
			List<int[]> sets = RuneSets(runes.Values.Select(x => RuneEffectType(Field(x, "ID"))));

			string[] additive = { "aHP", "aMP", "aAtk", "aDef", "aMAtk", "aMDef", "aAgi", "aLuck", "aFaith", "aCare" };
			float total = 0;
			for (int k = 0; k < 14; k++)
			{
				float grow = k == 6 ? growth[15 + rare] : k == 9 ? growth[20 + rare] : growth[rare * 3 + growthType];
				float bonus = rank < parts.Count ? parts[rank][k == 6 ? 1 : k == 9 ? 2 : 0] : 0;
				float typeMag = typeMags[(int)Field(samurai, "Type")][k] / 100.0f;
				float baseParam = (float)Samurai.cMath.Evaluate(expression.Replace("SS_Param", BitConverter.ToInt16(row, 49 + 2 * k).ToString())
					.Replace("SS_GrowValue", grow.ToString()).Replace("SS_PartsBonus", bonus.ToString())
					.Replace("SS_EquipItemParam", equip[k].ToString()).Replace("SS_TypeMag", typeMag.ToString())) + (k < 10 ? (int)Field(samurai, additive[k]) : 0);
				int rune = 0;
				if (g_runeParam[k] != 0)
				{
					foreach (Dictionary<string, object> worn in runes.Values)
					{
						int[] main = RuneEffect("RuneEffect", Field(worn, "MainEffectID"));
						if (main != null)
							rune += RuneBonus(k, baseParam, main[0], ((Field(worn, "Level") - 1) * (float)(main[2] - main[1]) / 15f) + main[1]);
						foreach (Dictionary<string, object> sub in ((IEnumerable<object>)worn["SubEffects"]).Cast<Dictionary<string, object>>())
						{
							int[] effect = RuneEffect("RuneSubEffect", Field(sub, "ID"));
							if (effect != null)
								rune += RuneBonus(k, baseParam, effect[0], effect[1]);
						}
					}
					rune += sets.Sum(x => RuneBonus(k, baseParam, x[2], x[3]));
				}
				int stat = (int)((baseParam + rune + weapon[k]) * 1f * 1f) + (k == 1 ? (grade >= 3 ? gradeCp[0] : 0) + (grade >= 7 ? gradeCp[1] : 0) : 0);
				total += battle[(int)Samurai.App.Common.eBattleConstantsData.POWER_RATE_HP + k] * 0.01f * stat;
			}
			return (int)total;
		}

		/// <summary>The rune type (eRuneParamType) of a stat's flat bonus, 0 where runes add none; its rate bonus is 11 types after.</summary>
		static readonly int[] g_runeParam = { 1, 2, 3, 4, 5, 6, 7, 8, 0, 9, 10, 11, 0, 0 };

		/// <summary>What a rune effect of that type adds to the stat (cRune.calcRuneParamByType): a flat value rounded up, or a rate of its base.</summary>
		static int RuneBonus(int stat, float baseParam, int type, float value)
		{
			if (type == g_runeParam[stat])
				return (int)Math.Ceiling(value);
			if (type == g_runeParam[stat] + 11)
				return (int)Math.Ceiling(value * 10.0f * baseParam / 1000.0f);
			return 0;
		}

		/// <summary>The type, initial and final value of the row of the ID in a rune effect table (cRuneEffectData, cRuneSubEffectData), or null.</summary>
		static int[] RuneEffect(string name, long id)
		{
			using (MasterTable table = MasterTable.Open(name))
			{
				for (int i = table == null ? 0 : table.Int(); i > 0; i--)
				{
					int rowId = table.UShort();
					int[] effect = { table.Byte(), table.UShort(), table.UShort() };
					table.Skip(2);
					if (rowId == id)
						return effect;
				}
			}
			return null;
		}

		/// <summary>The effect type of a row of the Rune table (cRuneData.RuneEffectType).</summary>
		static int RuneEffectType(long id)
		{
			using (MasterTable table = MasterTable.Open("Rune"))
			{
				for (int i = table == null ? 0 : table.Int(); i > 0; i--)
				{
					int rowId = table.UShort();
					table.Skip(1);
					int type = table.UShort();
					table.Skip(6);
					if (rowId == id)
						return type;
				}
			}
			return 0;
		}

		/// <summary>
		/// The sets (effect, need, type, value of the RuneSet table) that runes of those effect types
		/// make, as cSamurai.getRuneSetData counts them: per effect, the largest sets first.
		/// </summary>
		static List<int[]> RuneSets(IEnumerable<int> types)
		{
			Dictionary<int, int> counts = types.GroupBy(x => x).ToDictionary(x => x.Key, x => x.Count());
			List<int[]> rows = new List<int[]>();
			using (MasterTable table = MasterTable.Open("RuneSet"))
			{
				for (int i = table == null ? 0 : table.Int(); i > 0; i--)
				{
					table.Skip(2);
					rows.Add(new int[] { table.Byte(), table.Byte(), table.UShort(), table.UShort() });
				}
			}
			List<int[]> sets = new List<int[]>();
			foreach (IGrouping<int, int[]> effect in rows.Where(x => counts.ContainsKey(x[0]) && x[1] <= counts[x[0]]).GroupBy(x => x[0]))
			{
				int need = counts[effect.Key];
				foreach (int[] set in effect.OrderByDescending(x => x[1]))
				{
					int value = need / set[1];
					need -= set[1] * value;
					sets.AddRange(Enumerable.Repeat(set, value));
					if (need < 2)
						break;
				}
			}
			return sets;
		}

		/// <summary>The 14 stats of an equip item's row in the Item table (cEquipItemData: 83 bytes a row), or null.</summary>
		static int[] EquipItemStats(long id)
		{
			using (MasterTable table = MasterTable.Open("Item"))
			{
				for (int i = table.Int(); i > 0; i--)
				{
					table.Skip(93);
					table.Text();
				}
				table.Skip(10 * table.Int());
				table.Skip(12 * table.Int());
				table.Skip(38 * table.Int());
				int rows = table.Int();
				if (id < 0 || id >= rows)
					return null;
				table.Skip((int)id * 83 + 8);
				return Enumerable.Range(0, 14).Select(x => table.Int()).ToArray();
			}
		}

		/// <summary>The 14 stats of a weapon's row in the Item table (cWeaponData.load), or null.</summary>
		static int[] WeaponStats(long id)
		{
			using (MasterTable table = MasterTable.Open("Item"))
			{
				int rows = table.Int();
				if (id < 0 || id >= rows)
					return null;
				for (int i = 0; i < id; i++)
				{
					table.Skip(93);
					table.Text();
				}
				table.Skip(14);
				return Enumerable.Range(0, 14).Select(x => table.Int()).ToArray();
			}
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
				{ "Rank", p.pvpRanking }, { "Name", p.name }, { "Level", p.Number("Level") }, { "OffenceCombatPower", PvPPower(p, "PvPAttackDeck", p.pvpAttackDeckIndex) },
				{ "DefenceCombatPower", PvPPower(p, "PvPDefenceDeck", p.pvpDefenceDeckIndex) }, { "ID", p.id.ToString() } }).ToList();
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
