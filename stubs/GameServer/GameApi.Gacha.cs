// Stand-in for the game's servers: the gacha, offered and drawn from the shipped GachaOperation table, paid from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>Gems (or points) that one draw costs.</summary>
		public const int GachaGemCost = 50, GachaPointCost = 200;

		static readonly Random g_random = new Random();

		/// <summary>
		/// The gachas of the GachaOperation table (as cGachaOperationData.load reads it): the ID,
		/// the type and the units its CM entries name, which are what it draws.
		/// </summary>
		static List<Tuple<uint, short, List<int[]>>> GachaTable()
		{
			List<Tuple<uint, short, List<int[]>>> gachas = new List<Tuple<uint, short, List<int[]>>>();
			using (MasterTable table = MasterTable.Open("GachaOperation"))
			{
				if (table == null)
					return gachas;
				uint count = table.UInt();
				for (uint i = 0; i < count; i++)
				{
					uint id = table.UInt();
					table.UShort();
					short type = table.Short();
					table.Text(16);
					table.Text(16);
					List<int[]> units = new List<int[]>();
					for (int cm = 0; cm < 6; cm++)
					{
						int[] entry = { table.Short(), table.Short(), table.Short(), table.Short() };
						if (entry[0] == CategorySamurai || entry[0] == CategoryWeapon)
							units.Add(entry);
					}
					gachas.Add(Tuple.Create(id, type, units));
				}
			}
			return gachas;
		}

		/// <summary>One button per gacha that draws something: a single draw for gems (Bet "Gem").</summary>
		[Api("api/v1/lottery/param")]
		Reply GachaParam(Player player, Dictionary<string, JsonElement> request)
		{
			List<object> param = new List<object>();
			foreach (Tuple<uint, short, List<int[]>> gacha in GachaTable().Where(x => x.Item3.Count > 0))
				param.Add(new Dictionary<string, object> {
					{ "Id", gacha.Item1 }, { "EndAt", DateTime.Now.AddDays(30).ToString("yyyy-MM-ddTHH:mm:ss") }, { "DetailList", new List<object>() },
					{ "Buttons", new List<object> { new Dictionary<string, object> {
						{ "ID", 1 }, { "Bet", "Gem" }, { "Ticket", 0 }, { "ButtonID", 0 }, { "Option", string.Empty },
						{ "BetNum", GachaGemCost }, { "GetNum", 1 }, { "Count", 1 }, { "StepNum", 0 }, { "MaxStepNum", 0 } } } } });
			return Json(Ok(new Dictionary<string, object> { { "Param", param } }));
		}

		/// <summary>
		/// Draws button.GetNum times button.Count units of the gacha's table after taking the bet;
		/// a new unit's serial is the Count of its item, as the demo and the result read it.
		/// </summary>
		[Api("api/v1/lottery/play")]
		Reply GachaPlay(Player player, Dictionary<string, JsonElement> request)
		{
			uint id = (uint)Number(request, "Id");
			Tuple<uint, short, List<int[]>> gacha = GachaTable().FirstOrDefault(x => x.Item1 == id && x.Item3.Count > 0);
			JsonElement button;
			if (gacha == null || !request.TryGetValue("button", out button) || button.ValueKind != JsonValueKind.Object)
				return Refuse();
			Dictionary<string, JsonElement> bet = button.EnumerateObject().ToDictionary(x => x.Name, x => x.Value);
			long draws = Math.Max(1, Number(bet, "GetNum") * Math.Max(1, Number(bet, "Count")));
			string kind = Text(bet, "Bet");
			bool paid = kind == "Gem" ? player.SpendGem(GachaGemCost * draws) : kind == "PaidGem" ? player.SpendGem(GachaGemCost * draws, true)
				: kind == "Point" && player.Spend("GachaPoint", GachaPointCost * draws);
			if (!paid)
				return Refuse();
			List<object> items = new List<object>(), samurais = new List<object>(), weapons = new List<object>();
			for (long i = 0; i < draws; i++)
			{
				int[] unit = gacha.Item3[g_random.Next(gacha.Item3.Count)];
				Dictionary<string, object> drawn = unit[0] == CategorySamurai ? NewSamurai(player, (uint)unit[1]) : NewWeapon(player, (uint)unit[1]);
				(unit[0] == CategorySamurai ? samurais : weapons).Add(drawn);
				items.Add(Item(unit[0], (uint)unit[1], Convert.ToUInt32(drawn["Serial"])));
			}
			return Json(Ok(new Dictionary<string, object> {
				{ "Items", items }, { "SetItems", new List<object>() }, { "AddItems", new List<object>() },
				{ "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") }, { "Point", player.Number("GachaPoint") },
				{ "samurais", samurais }, { "weapons", weapons } }));
		}
	}
}
