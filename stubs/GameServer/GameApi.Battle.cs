// Stand-in for the game's servers: the battles of a quest (start against an enemy party of the quest's field, end with its drops).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>The result of battle/end: 1 a win, 2 a loss, 3 an escape.</summary>
		const long BattleWin = 1;

		partial class Player
		{
			public uint battleUid;
			public int battleParty = -1;
			/// <summary>The enemies (eEnemy) that the player's won battles beat, for the catalog.</summary>
			public readonly HashSet<int> beatenEnemies = new HashSet<int>();
		}

		/// <summary>A battle of the quest being played, against the party of the field that the request names.</summary>
		[Api("api/v1/battle/start")]
		Reply BattleStart(Player player, Dictionary<string, JsonElement> request)
		{
			if (player.quest == null)
				return Refuse();
			player.battleUid++;
			player.battleParty = (int)Number(request, "enemy");
			return Json(Ok(new Dictionary<string, object> { { "uid", player.battleUid } }));
		}

		/// <summary>
		/// A won battle gives the party's drops (handed over with the quest's end) and its enemies'
		/// exp to the samurai of the deck, and its enemies count as beaten.
		/// </summary>
		[Api("api/v1/battle/end")]
		Reply BattleEnd(Player player, Dictionary<string, JsonElement> request)
		{
			QuestRun run = player.quest;
			if (run == null || player.battleParty < 0 || player.battleUid != Number(request, "uid"))
				return Refuse();
			List<int> enemies = new List<int>();
			List<Dictionary<string, object>> drops = new List<Dictionary<string, object>>();
			if (Number(request, "result") == BattleWin)
			{
				Party(QuestField(run.quest), run.difficulty, player.battleParty, enemies, drops);
				player.beatenEnemies.UnionWith(enemies);
				run.samuraiExp += enemies.Sum(EnemyExp);
				run.drops.AddRange(drops);
			}
			player.battleParty = -1;
			return Json(Ok(new Dictionary<string, object> { { "reward", drops.Cast<object>().ToList() }, { "bonus", new List<object>() } }));
		}
	}
}
