// Stand-in for the game's servers: the title's answers (tutorial progress, sign-in with the day's login bonus, campaigns, official news, quest flags, the help pages).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		partial class Player
		{
			public int tutorialProcess;
			public bool tutorialFinish;
			public string tutorialUpdatedAt;
			/// <summary>The login bonus days taken, and the date of the last one (yyyy-MM-dd).</summary>
			public int bonusDays;
			public string bonusDate;
		}

		/// <summary>
		/// The login bonus: one entry a day, in turn, starting again after the last (category and ID
		/// as the game's eItemCategory and item tables name them).
		/// </summary>
		static readonly (int category, uint id, uint count)[] g_loginBonus = {
			(CategoryMoney, 0, 1000), (CategoryMoney, 0, 2000), (CategoryGem, 0, 1), (CategoryMoney, 0, 3000), (CategoryMoney, 0, 4000), (CategoryMoney, 0, 5000), (CategoryGem, 0, 3) };

		const uint LoginBonusId = 1;

		/// <summary>
		/// The help pages' texts by their ID (cPrefabControllerCommonWebDetailDialog.InfoId plus 1: the tower,
		/// the grade-up and the rune help), as plain placeholders.
		/// </summary>
		static readonly string[] g_information = { "Tower help text.", "Grade-up help text.", "Rune help text." };

		[Api("api/v1/tutorial/get")]
		Reply TutorialGet(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "process", player.tutorialProcess }, { "finish", player.tutorialFinish }, { "updated_at", player.tutorialUpdatedAt ?? Now() } }));
		}

		[Api("api/v1/tutorial/set")]
		Reply TutorialSet(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement finish;
			player.tutorialProcess = (int)Number(request, "process");
			player.tutorialFinish = request.TryGetValue("finish", out finish) && finish.ValueKind == JsonValueKind.True;
			player.tutorialUpdatedAt = Now();
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>The first sign-in of a day takes that day's login bonus into the player's money or gems.</summary>
		[Api("api/v1/player/signin")]
		Reply SignIn(Player player, Dictionary<string, JsonElement> request)
		{
			player.lastSignedInAt = Now();
			List<object> bonuses = new List<object>();
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			if (player.param != null && player.bonusDate != today)
			{
				player.bonusDate = today;
				player.bonusDays++;
				int day = (player.bonusDays - 1) % g_loginBonus.Length;
				var bonus = g_loginBonus[day];
				string key = bonus.category == CategoryGem ? "GemFree" : "Money";
				player.param[key] = player.Number(key) + bonus.count;
				List<object> entities = new List<object>();
				for (int i = 0; i < g_loginBonus.Length; i++)
					entities.Add(new Dictionary<string, object> { { "Number", i + 1 }, { "IsRecommended", false }, { "Items", new List<object> {
						new Dictionary<string, object> { { "Category", g_loginBonus[i].category }, { "ID", g_loginBonus[i].id }, { "Count", g_loginBonus[i].count } } } } });
				bonuses.Add(new Dictionary<string, object> {
					{ "ID", LoginBonusId }, { "CurrentNumber", day + 1 }, { "Entities", entities }, { "IsBanner", false }, { "Title", string.Empty } });
			}
			return Json(Ok(new Dictionary<string, object> { { "last_signed_in_at", player.lastSignedInAt }, { "bonuses", bonuses } }));
		}

		/// <summary>The flags of the quests from start_id to end_id that the QuestTable holds.</summary>
		[Api("api/v1/quest/flagpart")]
		Reply QuestFlagPart(Player player, Dictionary<string, JsonElement> request)
		{
			int questMax = 0;
			using (MasterTable table = MasterTable.Open("QuestTable"))
				if (table != null)
					questMax = table.Int();
			List<object> flags = new List<object>();
			for (long id = Number(request, "start_id"); id <= Number(request, "end_id") && id < questMax; id++)
				flags.Add(player.QuestFlag((int)id));
			return Json(Ok(new Dictionary<string, object> { { "flag", flags } }));
		}

		/// <summary>The campaigns of the Campaign table (cCampaignData rows) in service now.</summary>
		[Api("api/v1/common/campaign")]
		Reply Campaign(Player player, Dictionary<string, JsonElement> request)
		{
			List<object> campaigns = new List<object>();
			using (MasterTable table = MasterTable.Open("Campaign"))
			{
				for (int i = 0, count = table == null ? 0 : table.Int(); i < count; i++)
				{
					DateTime start = Minute(table), end = Minute(table);
					List<object> values = new List<object>();
					for (int j = 0; j < 5; j++)
						values.Add(table.Short());
					short link = table.Short(), type = table.Short();
					ushort flag = table.UShort();
					table.Int();
					string banner = table.Text();
					if ((flag & 1) == 0 || DateTime.Now < start || DateTime.Now >= end)
						continue;
					campaigns.Add(new Dictionary<string, object> {
						{ "ID", i }, { "Priority", i }, { "Banner", banner }, { "Scene", string.Empty }, { "StartTime", start.ToString("yyyy-MM-ddTHH:mm:ss") },
						{ "EndTime", end.ToString("yyyy-MM-ddTHH:mm:ss") }, { "CampaignType", type }, { "Params", values } });
				}
			}
			return Json(Ok(new Dictionary<string, object> { { "Param", campaigns } }));
		}

		static DateTime Minute(MasterTable table)
		{
			ushort year = table.UShort();
			byte month = table.Byte(), day = table.Byte(), hour = table.Byte(), minute = table.Byte();
			try
			{
				return new DateTime(year, month, day, hour, minute, 0);
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>No news is published here: the newest news ID is 0.</summary>
		[Api("api/v1/officialinfo/simple")]
		Reply OfficialInfoSimple(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "newestID", 0 } }));
		}

		[Api("api/v1/officialinfo/appeal")]
		Reply OfficialInfoAppeal(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "appealList", new List<object>() } }));
		}

		/// <summary>A help page: its text (detail type 2) by the request's Id.</summary>
		[Api("api/v1/common/information")]
		Reply CommonInformation(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "Id");
			if (id < 1 || id > g_information.Length)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			return Json(Ok(new Dictionary<string, object> { { "Details", new List<object> {
				new Dictionary<string, object> { { "Type", 2 }, { "Value", g_information[id - 1] } } } } }));
		}
	}
}
