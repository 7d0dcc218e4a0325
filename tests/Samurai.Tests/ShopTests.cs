using System;
using System.Collections;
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
	/// A player of the game's own boot, signed up and in through its own requests against the server
	/// stand-in, who goes to a home scene by the name the game loads it by and taps its shipped views.
	/// </summary>
	sealed class HomePlayer
	{
		static HomePlayer g_player;
		readonly GameServer.GameApi m_api = new GameServer.GameApi(LocalGame.Repo("stubs/GameServer/cdn"));
		readonly System.Net.HttpListener m_listener = new System.Net.HttpListener();

		/// <summary>The one player of the test process.</summary>
		public static HomePlayer Get()
		{
			if (g_player == null)
				g_player = new HomePlayer();
			return g_player;
		}

		/// <summary>
		/// The server stand-in at the address that the game took from its host answer when it booted
		/// (else on a free port, which the settings name).
		/// </summary>
		HomePlayer()
		{
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, null);
			string booted = cGameManager.GetInstance() != null ? cNetworkManager.GetInstance().gameURL : null;
			string url = booted != null && booted != cServerSettings.gameURL ? booted : FreeUrl();
			m_listener.Prefixes.Add(url);
			m_listener.Start();
			new Thread(() =>
			{
				while (m_listener.IsListening)
				{
					try
					{
						GameServer.Program.Serve(m_api, m_listener.GetContext());
					}
					catch (Exception)
					{
					}
				}
			}) { IsBackground = true }.Start();
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, url);
			if (cGameManager.GetInstance() == null)
			{
				UnityEngine.Player.dataFolder = LocalGame.NewDataFolder();
				SceneManager.sceneLoaded += Boot;
				SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
				Until(() => SceneManager.GetActiveScene().name == "TitleMain");
			}
			Run(cNetworkManager.GetInstance().RequestSignUp("gift"));
			Run(cNetworkManager.GetInstance().RequestSignIn());
			Until(() => Game.ParamManager.IsLoadFinished);
			Run(Game.ParamManager.GameServer.syncPlayer());
		}

		static string FreeUrl()
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			return url;
		}

		static void Boot(Scene scene, LoadSceneMode mode)
		{
			if (scene.name == cSceneFactory.BOOT_SCENE_NAME)
				new GameObject("Supervisor").AddComponent<cMbSupervisor>();
		}

		public cGameManager Game
		{
			get { return cGameManager.GetInstance(); }
		}

		public cPlayer Player
		{
			get { return Game.ParamManager.Player; }
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				Frame();
		}

		static void Frame()
		{
			UnityEngine.Player.Step();
			Thread.Sleep((int)(UnityEngine.Player.frameTime * 1000));
		}

		public static void Until(Func<bool> done)
		{
			for (int i = 0; i < 900 && !done(); i++)
				Frame();
			Assert.True(done());
		}

		public static void Run(IEnumerator routine)
		{
			bool done = false;
			cGameManager.StartCoroutine(Finish(routine, () => done = true));
			Until(() => done);
		}

		static IEnumerator Finish(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
		}

		public void Scene(string name)
		{
			Game.SceneManager.NextScene(name);
			Until(() => SceneManager.GetActiveScene().name == name);
			for (int i = 0; i < 120; i++)
				Frame();
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		public static GameObject Find(string path)
		{
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.gameObject.activeInHierarchy && ("/" + PathOf(t)).EndsWith("/" + path))
					return t.gameObject;
			return null;
		}

		/// <summary>What a touch raises on the object once it is on the screen: press, release, click.</summary>
		public void Tap(string path)
		{
			GameObject target = null;
			Until(() => (target = Find(path)) != null);
			for (int i = 0; i < 10; i++)
				Frame();
			UICamera.Notify(target, "OnPress", true);
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
			for (int i = 0; i < 20; i++)
				Frame();
		}

		public bool Shows(string text)
		{
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (label.gameObject.activeInHierarchy && label.text == text)
					return true;
			return false;
		}

	}

	/// <summary>
	/// The shops through their shipped views: the market and the medal store take their price, the
	/// gem shop refuses a purchase that the store does not pay.
	/// </summary>
	public class ShopTests
	{
		[Fact]
		public void MarketAndMedalStoreTakeTheirPriceAndTheGemShopIsRefused()
		{
			HomePlayer player = HomePlayer.Get();
			int money = player.Player.Money;

			player.Scene("HomeMarket");
			player.Tap("Goods/UIFacilityMarketGoods(Clone)/Button");
			player.Tap("UIFacilitySinglePurchaseDialog/BuyButton");
			HomePlayer.Until(() => player.Player.Money == money - 100);

			player.Scene("HomeMedalStore");
			player.Tap("UIFacilityShopBannerItem/Root");
			player.Tap("Goods/grid/Item(Clone)/Button");
			player.Tap("UIFacilityMultiplePurchaseDialog/BuyButton");
			HomePlayer.Until(() => player.Player.Money == money - 200);

			int gems = player.Player.Gem;
			player.Scene("HomeMyPageStore");
			player.Tap("UIMyPageStore/Slot1");
			HomePlayer.Frames(60);
			player.Tap("UIGemShopItem/Btn");
			HomePlayer.Until(() => player.Shows("GemStoreChargeLimit"));
			Assert.Equal(gems, player.Player.Gem);
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			player.Tap("UIGemShop/CloseButton");
		}
	}
}
