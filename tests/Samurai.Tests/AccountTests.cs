using System;
using System.IO;
using System.Text.Json;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The account jobs, from the start with taps against the server stand-in, and a spend that
	/// the server refuses, through the game's own calls.
	/// </summary>
	public class AccountTests
	{
		const string SignUp = "tap StartButton\ntap YesButton\ntap Random\ntap SignUp\nscreen\ntap ButtonRoot/Button\nscreen\n" + LocalGame.TutorialQuest + "tap ButtonRoot/Button\nscreen\nquit\n";
		const string IssueCode = "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\nscreen\nscreen\ntap Btn_Option\ntap Button06\ntap IssueButton\nscreen\nquit\n";

		static string Inherit(string code)
		{
			return "tap InheritButton\ntap YesButton\ntap CodeInheritSprite\ntap ScrollView/Code\ntype " + code + "\nscreen\ntap YesButton\nscreen\nquit\n";
		}

		static string Pref(string dataFolder, string key)
		{
			using (JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "files", "PlayerPrefs.json"))))
				return prefs.RootElement.GetProperty("strings").GetProperty(key).GetString();
		}

		/// <summary>
		/// A passcode that the first player issues on the migrate screen, typed on a second device
		/// where it shows in its input, moves them to that device, which then signs in as them; a
		/// wrong code shows the failure and leaves the device as it was.
		/// </summary>
		[Fact]
		public void APasscodeMovesThePlayerToAnotherDevice()
		{
			using (LocalGame game = new LocalGame())
			{
				string first = LocalGame.NewDataFolder(), second = LocalGame.NewDataFolder();
				game.Start(first, SignUp);
				string device = Pref(first, "PLAYERPREFS_DEVICE_ID");
				string[] screen = game.Start(first, IssueCode).Split('\n');
				string passcode = screen[Array.IndexOf(screen, "  label Your Transfer Code") + 1].Substring("  label ".Length);

				string wrong = game.Start(second, Inherit("ABCD2345"));
				Assert.Contains("  label ABCD2345\n", wrong);
				Assert.Contains("label The data could not be transferred.", wrong);
				string own = Pref(second, "PLAYERPREFS_DEVICE_ID");
				Assert.NotEqual(device, own);

				Assert.Contains("label The data was transferred.", game.Start(second, Inherit(passcode)));
				Assert.Equal(device, Pref(second, "PLAYERPREFS_DEVICE_ID"));
				lock (game.paths)
					game.paths.Clear();
				game.Start(second, "tap StartButton\nscreen\nquit\n");
				lock (game.paths)
					Assert.Contains("api/v1/player/signin", game.paths);
			}
		}

		/// <summary>
		/// An AP charge that the player's gems do not cover is refused: the game shows its cancel
		/// dialog and keeps the gems it had (a refusal read as OK would zero them).
		/// </summary>
		[Fact]
		public void AChargeThePlayerCannotPayIsRefusedAndChangesNothing()
		{
			if (!QuestGame.InOwnProcess(nameof(AChargeThePlayerCannotPayIsRefusedAndChangesNothing)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.Player.setGem(3, 4);
			bool done = false;
			cGameManager.StartCoroutine(QuestGame.Finish(player.Game.ParamManager.GameServer.ChargeAp(), () => done = true));
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			HomePlayer.Until(() => done);

			Assert.NotEqual(eApiResponseCode.OK, player.Game.ParamManager.GameServer.ResponseCode);
			Assert.Equal(3, player.Player.PaidGem);
			Assert.Equal(4, player.Player.FreeGem);
		}

		/// <summary>
		/// An open event mission (clear quest 1 three times) cleared once more while its first clear
		/// is being sent keeps that clear to send, and the next send takes it.
		/// </summary>
		[Fact]
		public void EventMissionProgressMadeWhileASendWaitsIsSentNextTime()
		{
			if (!QuestGame.InOwnProcess(nameof(EventMissionProgressMadeWhileASendWaitsIsSentNextTime)))
				return;
			HomePlayer.Get();
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", "AccountTests", "EventMission.bytes");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (BinaryWriter w = new BinaryWriter(File.Create(file)))
			{
				w.Write(1);
				foreach (short v in new short[] { 1, 1, 3, 1, 0, 0, 2000, 0x0101, 0, 2099, 0x1f0c, 0, 0, 0, 0, 0 })
					w.Write(v);
			}
			cBinaryReader reader = new cBinaryReader();
			reader.loadAndOpen("AccountTests/EventMission");
			HomePlayer.Until(() => !reader.IsLoading);
			cEventMission missions = new cEventMission();
			missions.load(reader);

			missions.clearUniqueQuest(1);
			bool sent = false;
			cGameManager.StartCoroutine(QuestGame.Finish(missions.send(), () => sent = true));
			missions.clearUniqueQuest(1);
			HomePlayer.Until(() => sent);
			Assert.True(missions.checkReserved());
			HomePlayer.Run(missions.send());
			Assert.False(missions.checkReserved());
		}

		/// <summary>
		/// The options fetched from the server after a move take only the push setting from it:
		/// battle effects the player turned off stay off and auto battle stays on.
		/// </summary>
		[Fact]
		public void OptionsFromTheServerKeepThePlayersOwnSettings()
		{
			QuestGame.Boot();
			cPlayerOption option = cGameManager.GetInstance().ParamManager.Option;
			try
			{
				option.SetFlag(ePlayerOptionFlag.BattleEffect, false);
				option.SetFlag(ePlayerOptionFlag.AutoBattle, true);
				option.Update(new cOptionParam { BgmVol = 10, SeVol = 10, VoiceVol = 10, PushFlag = 0 });
				Assert.False(option.GetFlag(ePlayerOptionFlag.BattleEffect));
				Assert.True(option.GetFlag(ePlayerOptionFlag.AutoBattle));
				Assert.False(option.GetFlag(ePlayerOptionFlag.Push1));
			}
			finally
			{
				option.Reset();
			}
		}
	}
}
