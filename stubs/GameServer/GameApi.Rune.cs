// Stand-in for the game's servers: the runes the player gets, their favourite and their sale price, from the shipped Rune tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		const int CategoryRune = 25;

		/// <summary>The (slot, price) of a row of the Rune table (cRuneData.load, 11 bytes a row), or null.</summary>
		static int[] RuneData(long id)
		{
			using (MasterTable table = MasterTable.Open("Rune"))
			{
				for (int i = table == null ? 0 : table.Int(); i > 0; i--)
				{
					int rowId = table.UShort();
					table.Skip(1 + 2 + 2 + 1);
					int slot = table.Byte(), price = table.UShort();
					if (rowId == id)
						return new int[] { slot, price };
				}
			}
			return null;
		}

		/// <summary>The price of the row of the ID in a rune effect table (cRuneEffectData, cRuneSubEffectData: 9 bytes a row).</summary>
		static int RuneEffectPrice(string name, long id)
		{
			using (MasterTable table = MasterTable.Open(name))
			{
				for (int i = table == null ? 0 : table.Int(); i > 0; i--)
				{
					int rowId = table.UShort();
					table.Skip(1 + 2 + 2);
					int price = table.UShort();
					if (rowId == id)
						return price;
				}
			}
			return 0;
		}

		/// <summary>A rune pays what it costs to make (cRune.Prise): its own price, its main effect's and its sub effects'.</summary>
		static long RunePrice(Dictionary<string, object> rune)
		{
			int[] data = RuneData(Field(rune, "ID"));
			return (data == null ? 0 : data[1]) + RuneEffectPrice("RuneEffect", Field(rune, "MainEffectID"))
				+ ((IEnumerable<object>)rune["SubEffects"]).Sum(x => RuneEffectPrice("RuneSubEffect", Field((Dictionary<string, object>)x, "ID")));
		}

		/// <summary>A new rune of the Rune table's ID at level 1, with the main effect of the same ID, as rune params answer it.</summary>
		static Dictionary<string, object> NewRune(Player player, uint id)
		{
			int[] data = RuneData(id);
			Dictionary<string, object> rune = new Dictionary<string, object> {
				{ "Serial", NextSerial(player.List("Runes")) }, { "ID", id }, { "MainEffectID", id }, { "Exp", 0 }, { "Level", 1 },
				{ "Slot", data == null ? 0 : data[0] }, { "SubEffects", new List<object>() }, { "Favorite", false } };
			player.List("Runes").Add(rune);
			return rune;
		}

		/// <summary>The rune's favourite, kept for player/param and rune/params.</summary>
		[Api("api/v1/rune/favorite")]
		Reply RuneFavorite(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> rune = FindSerial(player, "Runes", Number(request, "Rune"));
			JsonElement favorite;
			if (rune == null || !request.TryGetValue("Favorite", out favorite) || (favorite.ValueKind != JsonValueKind.True && favorite.ValueKind != JsonValueKind.False))
				return Refuse();
			rune["Favorite"] = favorite.GetBoolean();
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/rune/params")]
		Reply RuneParams(Player player, Dictionary<string, JsonElement> request)
		{
			List<Dictionary<string, object>> runes = Numbers(request, "Serials").Select(x => FindSerial(player, "Runes", x)).ToList();
			if (runes.Contains(null))
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "Runes", runes } }));
		}
	}
}
