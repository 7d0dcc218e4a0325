using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The account jobs, from the start with taps against the server stand-in, and a spend that
	/// the server refuses, through the game's own calls.
	/// </summary>
	public class AccountTests
	{
		sealed class Host : aMb
		{
		}
		const string SignUp = "tap StartButton\ntap YesButton\ntap Random\ntap SignUp\nscreen\ntap ButtonRoot/Button\nscreen\n" + LocalGame.TutorialQuest + "tap ButtonRoot/Button\nscreen\nquit\n";
		const string IssueCode = "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\nscreen\nscreen\ntap Btn_Option\ntap Button06\ntap IssueButton\nscreen\nquit\n";

		static string Inherit(string code)
		{
			return "tap InheritButton\ntap YesButton\ntap CodeInheritSprite\ntap ScrollView/Code\ntype " + code + "\ntap YesButton\nscreen\nquit\n";
		}

		static string Pref(string dataFolder, string key)
		{
			using (JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "files", "PlayerPrefs.json"))))
				return prefs.RootElement.GetProperty("strings").GetProperty(key).GetString();
		}

		/// <summary>
		/// A passcode that the first player issues on the migrate screen moves them to a second
		/// device, which then signs in as them; a wrong code shows the failure and leaves the
		/// device as it was.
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

				Assert.Contains("label The data could not be transferred.", game.Start(second, Inherit("ABCD2345")));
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

		static void Boot(Scene scene, LoadSceneMode mode)
		{
			if (scene.name == cSceneFactory.BOOT_SCENE_NAME)
				new GameObject("Supervisor").AddComponent<cMbSupervisor>();
		}

		static void StepUntil(Func<bool> done)
		{
			for (int i = 0; i < 30 * 60 && !done(); i++)
			{
				UnityEngine.Player.Step();
				Thread.Sleep((int)(UnityEngine.Player.frameTime * 1000));
			}
			Assert.True(done());
		}

		static void Run(MonoBehaviour host, IEnumerator routine)
		{
			bool done = false;
			host.StartCoroutine(Then(routine, () => done = true));
			StepUntil(() => done);
		}

		static IEnumerator Then(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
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
			using (LocalGame game = new LocalGame())
			{
				Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, game.url);
				UnityEngine.Player.dataFolder = LocalGame.NewDataFolder();
				if (cGameManager.GetInstance() == null)
				{
					SceneManager.sceneLoaded += Boot;
					SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
					StepUntil(() => SceneManager.GetActiveScene().name == "TitleMain");
					SceneManager.sceneLoaded -= Boot;
				}
				StepUntil(() => cGameManager.GetInstance().GenericUI.IsInitialize);
				FieldInfo instance = typeof(cNetworkManager).GetField("g_instance", BindingFlags.NonPublic | BindingFlags.Static);
				cNetworkManager previous = cNetworkManager.GetInstance();
				Host host = new GameObject("account test").AddComponent<Host>();
				cNetworkManager network = new cNetworkManager(host);
				host.StartCoroutine(network.apply());
				try
				{
					Run(host, network.RequestAuthRegister());
					Run(host, network.RequestAccessToken());
					cApiSignupRequest signup = new cApiSignupRequest();
					signup.name = "Short";
					signup.udid = string.Empty;
					cNetworkRequest request = network.request(signup);
					StepUntil(() => request.isDone);

					cGameParamManager param = cGameManager.GetInstance().ParamManager;
					param.Player.setGem(3, 4);
					bool done = false;
					host.StartCoroutine(Then(param.GameServer.ChargeAp(), () => done = true));
					StepUntil(() => cGameManager.GetInstance().GenericUI.IsShowDialog);
					GameObject ok = GameObject.Find("CommonDialog").transform.Find("Window/BottomParts/Agree/AgreeButton").gameObject;
					UICamera.Notify(ok, "OnPress", true);
					UICamera.Notify(ok, "OnPress", false);
					UICamera.Notify(ok, "OnClick", null);
					StepUntil(() => done);

					Assert.NotEqual(eApiResponseCode.OK, param.GameServer.ResponseCode);
					Assert.Equal(3, param.Player.PaidGem);
					Assert.Equal(4, param.Player.FreeGem);
				}
				finally
				{
					Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, null);
					UnityEngine.Object.Destroy(host.gameObject);
					instance.SetValue(null, previous);
				}
			}
		}
	}
}
