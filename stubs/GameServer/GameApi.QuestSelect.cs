// Stand-in for the game's servers: what the quest select reads (play counts per quest and difficulty, the point quest's state).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>The client's eQuestDifficulty: Normal, Hard, VeryHard.</summary>
		const int DifficultyCount = 3;

		partial class Player
		{
			/// <summary>How often each quest was entered, per difficulty (the quest area counts them).</summary>
			public readonly Dictionary<int, int[]> playCounts = new Dictionary<int, int[]>();

			public int[] PlayCount(int quest)
			{
				int[] counts;
				return playCounts.TryGetValue(quest, out counts) ? counts : new int[DifficultyCount];
			}
		}

		/// <summary>The quest IDs of a query "id=1,2,3".</summary>
		static IEnumerable<int> QuestIds(Dictionary<string, JsonElement> request)
		{
			string ids = Text(request, "id") ?? string.Empty;
			return ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
		}

		[Api("api/v1/quest/playcount")]
		Reply QuestPlayCount(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "count", QuestIds(request).Select(id => player.PlayCount(id)[0]).ToList() } }));
		}

		[Api("api/v1/quest/playcount2")]
		Reply QuestPlayCount2(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "count", QuestIds(request).Select(id => new Dictionary<string, object> { { "PlayCount", player.PlayCount(id) } }).ToList() } }));
		}

		/// <summary>
		/// A point quest's state as the player starts it: no points and no rewards yet, open for a
		/// week.
		/// </summary>
		[Api("api/v1/pointquest")]
		Reply PointQuest(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "EndAt", DateTime.Now.AddDays(7).ToString("yyyy-MM-ddTHH:mm:ss") }, { "Rewards", new List<object>() },
				{ "InfoID", Number(request, "ID") }, { "TotalPoint", 0 }, { "BonusUnitList", new List<object>() } }));
		}
	}
}
