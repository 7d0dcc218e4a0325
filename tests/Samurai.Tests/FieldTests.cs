using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The game run in a test process of its own against the server stand-in, from its boot scene: signed
	/// up, its player read, and a quest entered as the quest select hands it on
	/// (cQuestEntryUtil.GotoField). The touch screen is stood in for as the start does it.
	/// </summary>
	sealed class QuestGame : IDisposable
	{
		public readonly LocalGame server = new LocalGame();

		public QuestGame()
		{
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, server.url);
			UnityEngine.Player.dataFolder = LocalGame.NewDataFolder();
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == cSceneFactory.BOOT_SCENE_NAME)
					new GameObject("Supervisor").AddComponent<cMbSupervisor>();
			};
			SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
			Until(() => SceneManager.GetActiveScene().name == "TitleMain", 60);
			Frames(60);
			cNetworkManager network = cNetworkManager.GetInstance();
			Run(network.RequestSignUp("quest"));
			Run(Params.GameServer.syncPlayer());
		}

		/// <summary>The boot scene's supervisor, without a server, once in this process.</summary>
		public static void Boot()
		{
			if (cGameManager.GetInstance() != null)
				return;
			UnityEngine.Player.dataFolder = LocalGame.NewDataFolder();
			new GameObject("Supervisor").AddComponent<cMbSupervisor>();
			UnityEngine.Player.Step();
		}

		const string OwnProcessVariable = "SAMURAI_QUEST_TEST";

		/// <summary>
		/// The game is one per process: a test that plays it runs in a test process of its own, which
		/// boots it from its boot scene. True in that process; in the calling one, runs it there and
		/// checks that it passed.
		/// </summary>
		public static bool InOwnProcess(string test)
		{
			if (Environment.GetEnvironmentVariable(OwnProcessVariable) != null)
				return true;
			ProcessStartInfo info = new ProcessStartInfo("dotnet");
			foreach (string arg in new[] { "test", typeof(QuestGame).Assembly.Location, "--filter", "FullyQualifiedName~" + test })
				info.ArgumentList.Add(arg);
			info.Environment[OwnProcessVariable] = "1";
			info.RedirectStandardOutput = true;
			using (Process run = Process.Start(info))
			{
				string log = run.StandardOutput.ReadToEnd();
				run.WaitForExit();
				Assert.True(run.ExitCode == 0 && log.Contains("Passed!"), log);
			}
			return false;
		}

		public static cGameParamManager Params { get { return cGameManager.GetInstance().ParamManager; } }

		public string Scene { get { return SceneManager.GetActiveScene().name; } }

		/// <summary>Enters a quest as the quest select does, and waits until its field takes input.</summary>
		public void Enter(int quest)
		{
			Run(cQuestEntryUtil.GotoField(quest, eQuestDifficulty.Normal, null, false));
			Until(() => Scene == "FieldMain" && Params.FieldData != null && Input != null && Input.Enable, 60);
			Frames(150);
		}

		internal static cFieldUIController Input
		{
			get
			{
				cPrefabControllerFieldUIMain main = cGameManager.GetInstance().SceneManager.CurrentSceneController.GetType()
					.GetField("m_Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.GetValue(cGameManager.GetInstance().SceneManager.CurrentSceneController) as cPrefabControllerFieldUIMain;
				return main == null ? null : main.Controller;
			}
		}

		public int X { get { return Params.FieldData.getPlayerInfo().X; } }
		public int Y { get { return Params.FieldData.getPlayerInfo().Y; } }

		/// <summary>A tap: press, release and click on the object of that path.</summary>
		public void Tap(string path)
		{
			GameObject target = Find(path);
			Assert.True(target != null, path + " is not on the screen");
			Click(target);
			Frames(45);
		}

		/// <summary>Press, release and click on the object, as NGUI raises a tap.</summary>
		public static void Click(GameObject target)
		{
			UICamera.Notify(target, "OnPress", true);
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
		}

		/// <summary>A touch held for a frame before it is lifted, as the field's walk input reads it.</summary>
		public static void Touch(string path)
		{
			GameObject target = Find(path);
			Assert.True(target != null, path + " is not on the screen");
			UICamera.Notify(target, "OnPress", true);
			Frames(2);
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
			Frames(45);
		}

		public static GameObject Find(string path)
		{
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.gameObject.activeInHierarchy && (PathOf(t) == path || PathOf(t).EndsWith("/" + path)))
					return t.gameObject;
			return null;
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>Frames at the pace of real time, as the start runs them.</summary>
		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				UnityEngine.Player.Step();
				System.Threading.Thread.Sleep((int)(UnityEngine.Player.frameTime * 1000));
			}
		}

		/// <summary>Taps the foe at each target select until the won battle's quest shows its result.</summary>
		public static void FightToTheResult()
		{
			Until(() =>
			{
				if (Find("UITargetOne/Button") != null)
					Click(Find("UITargetOne/Button"));
				Frames(60);
				return SceneManager.GetActiveScene().name == "FieldResult";
			}, 180);
		}

		public static void Until(Func<bool> done, int seconds = 20)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.Elapsed.TotalSeconds < seconds)
				Frames(1);
			Assert.True(done());
		}

		public static void Run(IEnumerator routine)
		{
			bool done = false;
			cGameManager.StartCoroutine(Finish(routine, () => done = true));
			Until(() => done);
		}

		public static IEnumerator Finish(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, null);
			server.Dispose();
		}
	}

	/// <summary>
	/// The field of quest 1 (src/Resources/Quest/Quest0001): a room with the start (3,9) and switch
	/// 1 (4,8), gate 1 (3,7), a corridor, and the boss (3,4).
	/// </summary>
	public class FieldTests
	{
		/// <summary>
		/// Entering the quest spends its AP. The field's member change shows the party's members, the
		/// leader and the samurai that the party organization put in the party's second slot; a cancel
		/// keeps the party, and the leader swapped with him leaves him at the head of the party. The
		/// closed gate stops the walk until the switch beside it is stepped on; walking on meets the
		/// boss, and the battle scene follows, with the swapped-in samurai first in its turn order, and
		/// goes on with its two samurai: an attack on the boss takes his HP.
		/// </summary>
		[Fact]
		public void QuestFieldOpensItsGateByTheSwitchAndLeadsToTheBoss()
		{
			if (!QuestGame.InOwnProcess(nameof(QuestFieldOpensItsGateByTheSwitchAndLeadsToTheBoss)))
				return;
			using (QuestGame game = new QuestGame())
			{
				cDeck deck = QuestGame.Params.Player.Deck;
				cSamurai leader = deck.getSamurai(0);
				cSamurai sub = QuestGame.Params.Player.SamuraiList.Find(s => s.Serial != leader.Serial);
				cGameManager.GetInstance().SceneManager.NextScene("HomePartyOrganization");
				QuestGame.Until(() => QuestGame.Find("mbMemberBack02/Button") != null, 30);
				QuestGame.Frames(120);
				game.Tap("mbMemberBack02/Button");
				QuestGame.Until(() => QuestGame.Find("VGrid/SamuraiThumb(Clone)") != null, 30);
				QuestGame.Click(QuestGame.Find("VGrid").transform.GetChild(1).gameObject);
				QuestGame.Frames(45);
				game.Tap("UIPartyOrganization/Btn_return");
				QuestGame.Until(() => game.Scene == "HomeMain", 30);
				deck = QuestGame.Params.Player.Deck;
				Assert.Equal(sub.Serial, deck.getSamurai(1).Serial);
				leader = deck.getSamurai(0);
				sub = deck.getSamurai(1);
				int ap = QuestGame.Params.Player.Ap;
				game.Enter(1);
				Assert.Equal(ap - 5, QuestGame.Params.Player.Ap);
				Assert.Equal(new[] { 3, 9 }, new[] { game.X, game.Y });

				Func<Transform> open = () =>
				{
					game.Tap("UIMemberChange/Button");
					QuestGame.Until(() => QuestGame.Find("UIMemberChangeDialog/OK") != null, 30);
					return QuestGame.Find("UIMemberChangeDialog/Members").transform;
				};
				Action<Transform> tap = one =>
				{
					QuestGame.Click(one.Find("Button").gameObject);
					QuestGame.Frames(45);
				};
				Transform members = open();
				for (int slot = 0; slot < 7; slot++)
					Assert.Equal(slot < 2, members.GetChild(slot).Find("HPMP").gameObject.activeSelf);
				Assert.Equal(leader.HP.ToString(), members.GetChild(0).Find("HPMP/HPNow").GetComponent<UILabel>().text);
				tap(members.GetChild(0));
				game.Tap("UIMemberChangeDialog/Cancel");
				QuestGame.Until(() => QuestGame.Find("UIMemberChangeDialog") == null, 30);
				Assert.Same(leader, deck.getSamurai(0));
				members = open();
				tap(members.GetChild(0));
				tap(members.GetChild(1));
				game.Tap("UIMemberChangeDialog/OK");
				QuestGame.Until(() => deck.getSamurai(0) == sub, 30);
				Assert.Same(leader, deck.getSamurai(1));
				QuestGame.Frames(60);

				QuestGame.Touch("UIMain/Touch");
				QuestGame.Touch("UIMain/Touch");
				Assert.Equal(new[] { 3, 8 }, new[] { game.X, game.Y });

				game.Tap("UIMain/StepR");
				Assert.Equal(new[] { 4, 8 }, new[] { game.X, game.Y });
				game.Tap("UIMain/StepL");
				for (int i = 0; i < 4; i++)
					QuestGame.Touch("UIMain/Touch");
				Assert.Equal(new[] { 3, 4 }, new[] { game.X, game.Y });

				QuestGame.Until(() => game.Scene == "BattleMain", 30);
				QuestGame.Until(() => FirstInOrder() != null, 60);
				Assert.Same(sub, FirstInOrder());
				cEnemy boss = (cGameManager.GetInstance().SceneManager.CurrentSceneController as Samurai.App.Battle.cSceneControllerBattleMain).BattleCalc.Enemy[0];
				QuestGame.Until(() =>
				{
					if (QuestGame.Find("UITargetOne/Button") != null)
						QuestGame.Click(QuestGame.Find("UITargetOne/Button"));
					QuestGame.Frames(30);
					return boss.HP < boss.HPMax;
				}, 60);
			}
		}

		/// <summary>
		/// Quest 1 ended lost (quest/endmap) and then ended again, as the field ends it: the server, which holds
		/// no quest of the player any more, refuses the second end, whose dialog the player closes. The refused
		/// end applies nothing: the player keeps his money and the quest's flags.
		/// </summary>
		[Fact]
		public void RefusedMapQuestEndKeepsTheMoneyAndQuestFlags()
		{
			if (!QuestGame.InOwnProcess(nameof(RefusedMapQuestEndKeepsTheMoneyAndQuestFlags)))
				return;
			using (QuestGame game = new QuestGame())
			{
				game.Enter(1);
				cFieldData data = QuestGame.Params.FieldData;
				QuestGame.Run(QuestGame.Params.GameServer.endQuest(data, eResultStatus.Lose, 0, null));
				int money = QuestGame.Params.Player.Money;
				uint flag = QuestGame.Params.QuestTable.getQuestFlag(1);
				bool done = false;
				cGameManager.StartCoroutine(QuestGame.Finish(QuestGame.Params.GameServer.endQuest(data, eResultStatus.Lose, 0, null), () => done = true));
				QuestGame.Until(() => QuestGame.Find("CommonDialog/Window/BottomParts/Agree/AgreeButton") != null, 30);
				game.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
				QuestGame.Until(() => done, 30);
				Assert.Equal(money, QuestGame.Params.Player.Money);
				Assert.Equal(flag, QuestGame.Params.QuestTable.getQuestFlag(1));
			}
		}

		/// <summary>The samurai of the battle's first turn order thumb.</summary>
		static cSamurai FirstInOrder()
		{
			const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			Samurai.App.Battle.cSceneControllerBattleMain battle
				= cGameManager.GetInstance().SceneManager.CurrentSceneController as Samurai.App.Battle.cSceneControllerBattleMain;
			Type main = typeof(Samurai.App.Battle.cPrefabControllerBattleUIMain);
			if (battle == null || battle.UIMain == null || main.GetField("m_SoloLoader", hidden).GetValue(battle.UIMain) == null)
				return null;
			Samurai.App.Battle.cPrefabControllerBattleUIOrderItem[] items
				= main.GetProperty("SamuraiItem", hidden).GetValue(battle.UIMain) as Samurai.App.Battle.cPrefabControllerBattleUIOrderItem[];
			return items == null || items[0] == null ? null : items[0].Samurai;
		}

		/// <summary>
		/// The gift box's mobile item 1 (attack up for the whole party), picked at quest 1's entry through its mobile
		/// item row and the item select dialog, is used on quest 1's field through the status bar's Item button: the party's samurai take its attack up and one of the three carried is spent; in the boss
		/// battle the kunoichi's item icon opens the same view, and a second one is spent there; the quest's
		/// end reports both to the server, which keeps the one left and adds the boss's drop of one.
		/// </summary>
		[Fact]
		public void MobileItemUsedOnTheFieldAndInBattleIsSpent()
		{
			if (!QuestGame.InOwnProcess(nameof(MobileItemUsedOnTheFieldAndInBattleIsSpent)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.ReceivePresents();
			player.Scene("HomeQuestSelect");
			player.Tap("UIScenarioPartSelect/Part1");
			player.Tap("UIQuestStageItem/Back");
			player.TapUntil("UIMobileItem/Button", "ItemGrid/ItemThumb(Clone)");
			player.Tap("ItemGrid/ItemThumb(Clone)");
			player.Tap("UIItemSelectDialog/DecideButton");
			HomePlayer.Until(() => HomePlayer.Find("UIItemSelectDialog/DecideButton") == null);
			Assert.Equal(3, player.Player.MobileItemList.getCount(0));
			player.Tap("UIQuestEntry/EntryButton");
			QuestGame.Until(() => SceneManager.GetActiveScene().name == "FieldMain" && QuestGame.Input != null && QuestGame.Input.Enable, 60);
			QuestGame.Frames(150);
			player.TapUntil("UIStatus/Item", "UIItemTargetDialog/ButtonAllField");
			Assert.False(player.Player.Deck.getSamurai(0).checkBattleStatus(eBattleStatus.Atk_Up));
			player.Tap("UIItemTargetDialog/ButtonAllField");
			HomePlayer.Until(() => player.Player.MobileItemList.getCount(0) == 2);
			Assert.True(player.Player.Deck.getSamurai(0).checkBattleStatus(eBattleStatus.Atk_Up));
			player.Tap("UIUseMobileItem/Close");
			HomePlayer.Until(() => HomePlayer.Find("UIUseMobileItem/Close") == null);

			player.WalkToQuestOneBoss();
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "BattleMain");
			QuestGame.Frames(300);
			player.Tap("SwButton");
			player.TapUntil("Icon1/Additional/Button", "UIItemTargetDialog/ButtonAllBattle");
			player.Tap("UIItemTargetDialog/ButtonAllBattle");
			HomePlayer.Until(() => player.Player.MobileItemList.getCount(0) == 1);
			HomePlayer.Until(() => HomePlayer.Find("UIItemTargetDialog/ButtonAllBattle") == null);

			QuestGame.FightToTheResult();
			QuestGame.Run(QuestGame.Params.GameServer.syncPlayer());
			Assert.Equal(2, player.Player.MobileItemList.getCount(0));
		}
	}
}
