// Stand-in for the game's servers: friends (lists, search by ID, requests, accept, remove), kept between the players in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>
		/// The FriendType that cFriendParam carries: the relation of the other player to this one.
		/// </summary>
		enum eFriendType
		{
			Self = 0,
			Friend = 1,
			Requesting = 2,
			Requested = 3,
			Stranger = 4,
		}

		/// <summary>The lists that friend/list's id names (the client's eFriendList).</summary>
		enum eFriendList
		{
			Normal,
			Request,
			Requested,
			Quest,
		}

		partial class Player
		{
			public readonly HashSet<uint> friends = new HashSet<uint>();
			public readonly HashSet<uint> requests = new HashSet<uint>();
			public readonly HashSet<uint> requested = new HashSet<uint>();
		}

		Player FindPlayer(uint id)
		{
			return m_players.Values.FirstOrDefault(p => p.signedUp && p.id == id);
		}

		static eFriendType Relation(Player player, Player other)
		{
			if (other == player)
				return eFriendType.Self;
			if (player.friends.Contains(other.id))
				return eFriendType.Friend;
			if (player.requests.Contains(other.id))
				return eFriendType.Requesting;
			if (player.requested.Contains(other.id))
				return eFriendType.Requested;
			return eFriendType.Stranger;
		}

		/// <summary>Every field of cSamuraiParam, as a samurai that the state holds leaves it unset.</summary>
		static readonly Dictionary<string, object> g_samuraiDefaults = new Dictionary<string, object> {
			{ "Serial", 0 }, { "ID", 0 }, { "Level", 1 }, { "Type", 0 }, { "Rank", 0 }, { "EquipComp", 0 }, { "Team", 0 }, { "Luck", 0 },
			{ "Weapon", 0 }, { "Exp", 0 }, { "Parts", 0 }, { "Equip", new bool[6] }, { "CommandLevel", new object[0] }, { "CommandExp", new object[0] },
			{ "QuestCount", 0 }, { "Training", 0 }, { "TrainingFinish", Now() }, { "Star5Action", false }, { "CustomCommand", 0 },
			{ "aHP", 0 }, { "aMP", 0 }, { "aAtk", 0 }, { "aDef", 0 }, { "aMAtk", 0 }, { "aMDef", 0 }, { "aAgi", 0 }, { "aLuck", 0 }, { "aFaith", 0 }, { "aCare", 0 },
			{ "Runes", new object[0] }, { "SamuraiSkill", new object[0] }, { "CooperateAction", false }, { "VigilityAction", false } };

		/// <summary>Every field of cWeaponParam, for a samurai that holds no weapon.</summary>
		static readonly Dictionary<string, object> g_noWeapon = new Dictionary<string, object> {
			{ "Serial", 0 }, { "ID", 0 }, { "Level", 0 }, { "Exp", 0 }, { "Effect", 0 }, { "EffectRatio", 0 }, { "Team", 0 }, { "DrillSet", 0 } };

		/// <summary>
		/// The other player as cFriendParam reads him: his first samurai with its weapon and runes.
		/// </summary>
		static Dictionary<string, object> FriendParam(Player player, Player other)
		{
			Dictionary<string, object> samurai = new Dictionary<string, object>(g_samuraiDefaults);
			foreach (KeyValuePair<string, object> field in other.List("SamuraiList").Cast<Dictionary<string, object>>().FirstOrDefault() ?? new Dictionary<string, object>())
				samurai[field.Key] = field.Value;
			object serial;
			Dictionary<string, object> weapon = samurai.TryGetValue("Weapon", out serial)
				? other.List("WeaponList").Cast<Dictionary<string, object>>().FirstOrDefault(w => System.Convert.ToInt64(w["Serial"]) == System.Convert.ToInt64(serial))
				: null;
			return new Dictionary<string, object> {
				{ "ID", other.id }, { "Level", other.Number("Level") }, { "Name", other.name }, { "Comment", other.param["Comment"] },
				{ "Samurai", samurai }, { "Weapon", weapon ?? g_noWeapon }, { "Runes", new List<object>() },
				{ "Time", string.IsNullOrEmpty(other.lastSignedInAt) ? Now() : other.lastSignedInAt }, { "FriendType", (int)Relation(player, other) } };
		}

		void CountFriends(Player player)
		{
			player.param["Friends"] = player.friends.Count;
		}

		[Api("api/v1/friend/list")]
		Reply FriendList(Player player, Dictionary<string, JsonElement> request)
		{
			HashSet<uint> ids;
			switch ((eFriendList)Number(request, "id"))
			{
			case eFriendList.Request:
				ids = player.requests;
				break;
			case eFriendList.Requested:
				ids = player.requested;
				break;
			default:
				ids = player.friends;
				break;
			}
			List<object> friends = ids.Select(FindPlayer).Where(p => p != null).Select(p => (object)FriendParam(player, p)).ToList();
			return Json(Ok(new Dictionary<string, object> { { "friends", friends } }));
		}

		[Api("api/v1/friend/get")]
		Reply FriendGet(Player player, Dictionary<string, JsonElement> request)
		{
			Player other = FindPlayer((uint)Number(request, "id"));
			return Json(Ok(new Dictionary<string, object> {
				{ "exist", other != null }, { "param", other != null ? FriendParam(player, other) : new Dictionary<string, object>() } }));
		}

		[Api("api/v1/friend/request")]
		Reply FriendRequest(Player player, Dictionary<string, JsonElement> request)
		{
			Player other = FindPlayer((uint)Number(request, "player_id"));
			if (other == null || other == player)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			if (player.friends.Contains(other.id))
				return Refuse("FriendAlreadyFriend");
			if (player.requested.Contains(other.id))
				return Accept(player, other, true);
			player.requests.Add(other.id);
			other.requested.Add(player.id);
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/friend/requestget")]
		Reply FriendRequestCount(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "count", player.requested.Count } }));
		}

		[Api("api/v1/friend/accept")]
		Reply FriendAccept(Player player, Dictionary<string, JsonElement> request)
		{
			Player other = FindPlayer((uint)Number(request, "player_id"));
			if (other != null && player.friends.Contains(other.id))
				return Refuse("FriendAlreadyFriend");
			return Accept(player, other, request.TryGetValue("accept", out JsonElement accept) && accept.ValueKind == JsonValueKind.True);
		}

		[Api("api/v1/friend/acceptlist")]
		Reply FriendAcceptList(Player player, Dictionary<string, JsonElement> request)
		{
			bool accept = request.TryGetValue("accept", out JsonElement flag) && flag.ValueKind == JsonValueKind.True;
			if (request.TryGetValue("player_id", out JsonElement ids) && ids.ValueKind == JsonValueKind.Array)
				foreach (JsonElement id in ids.EnumerateArray())
					Accept(player, FindPlayer(id.GetUInt32()), accept);
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>Takes up (or turns down) a request that the other player sent.</summary>
		Reply Accept(Player player, Player other, bool accept)
		{
			if (other != null && player.requested.Remove(other.id))
			{
				other.requests.Remove(player.id);
				if (accept)
				{
					player.friends.Add(other.id);
					other.friends.Add(player.id);
					CountFriends(player);
					CountFriends(other);
				}
			}
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/friend/cancel")]
		Reply FriendCancel(Player player, Dictionary<string, JsonElement> request)
		{
			Player other = FindPlayer((uint)Number(request, "id"));
			if (other != null && player.requests.Remove(other.id))
				other.requested.Remove(player.id);
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/friend/remove")]
		Reply FriendRemove(Player player, Dictionary<string, JsonElement> request)
		{
			Player other = FindPlayer((uint)Number(request, "player_id"));
			if (other == null || !player.friends.Remove(other.id))
				return Refuse("FriendAlreadyRemoved");
			other.friends.Remove(player.id);
			CountFriends(player);
			CountFriends(other);
			return Json(Ok(new Dictionary<string, object>()));
		}
	}
}
