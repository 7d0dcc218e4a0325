using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.Network;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The shop, gem purchase and gacha jobs through the game's own classes: cGameServer's calls
	/// answered by an HTTP listener on this machine, and cMbPayment with the store and account
	/// SDKs, which answer unpaid unless a test sets their answer.
	/// </summary>
	public class ShopTests
	{
		/// <summary>
		/// Answers each path with its reply and records the paths and bodies it was sent.
		/// </summary>
		sealed class LocalServer : IDisposable
		{
			readonly HttpListener m_listener = new HttpListener();
			readonly Dictionary<string, string> m_replies;
			public readonly List<string> paths = new List<string>();
			public readonly List<string> bodies = new List<string>();
			public readonly string url;

			public LocalServer(Dictionary<string, string> replies)
			{
				m_replies = replies;
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				url = "http://127.0.0.1:" + port + "/";
				m_listener.Prefixes.Add(url);
				m_listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			void Serve()
			{
				while (true)
				{
					HttpListenerContext context;
					try
					{
						context = m_listener.GetContext();
					}
					catch (Exception)
					{
						return;
					}
					string path = context.Request.Url.AbsolutePath.TrimStart('/');
					string reply;
					lock (this)
					{
						paths.Add(path);
						bodies.Add(new StreamReader(context.Request.InputStream).ReadToEnd());
						if (!m_replies.TryGetValue(path, out reply))
							reply = null;
					}
					byte[] body = Encoding.UTF8.GetBytes(reply ?? "{}");
					try
					{
						context.Response.StatusCode = reply == null ? 404 : 200;
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
					catch (Exception)
					{
						// the game gave up on this request (a timeout): nothing to answer
					}
				}
			}

			public string BodyOf(string path)
			{
				lock (this)
					return bodies[paths.IndexOf(path)];
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		sealed class Host : aMb
		{
		}

		/// <summary>The game's binary reader over a master data file held in memory.</summary>
		sealed class BytesReader : cBinaryReader
		{
			public BytesReader(byte[] bytes)
			{
				m_Stream = new MemoryStream(bytes);
				m_BinaryReader = new BinaryReader(m_Stream);
				m_IsOpen = true;
			}
		}

		const string Gem01Product = "jp.samurai.gem01";
		const string Gem02Product = "jp.samurai.gem02";

		/// <summary>
		/// The management table as the game reads it: the purchase shop rows (flag, category,
		/// gems, bonus gems, price in yen, iOS and Android product ids); the tables after them
		/// read as empty.
		/// </summary>
		static byte[] ManagementFile()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream);
			for (int i = 0; i < 19; i++)
			{
				string product = i == (int)ePurchaseShopItem.Gem01 ? Gem01Product : i == (int)ePurchaseShopItem.Gem02 ? Gem02Product : "";
				w.Write((short)1);
				w.Write((ushort)ePurchaseCategory.Gem);
				w.Write((short)0);
				w.Write((short)0);
				w.Write(0);
				w.Write(Encoding.Unicode.GetBytes("ios." + product + "\0"));
				w.Write(Encoding.Unicode.GetBytes(product + "\0"));
			}
			w.Flush();
			return stream.ToArray();
		}

		/// <summary>The purchase shop as the server opens it: 50+10 gems for 480 yen, 500 gems for 4800 yen.</summary>
		const string PurchaseParamReply = "{\"code\":\"OK\",\"BannerName\":\"banner\",\"OfficialInfoURL\":\"\",\"Notices\":[],\"ItemList\":[" +
			"{\"ID\":1,\"Category\":1,\"Price\":480,\"Number\":50,\"Addition\":10,\"ProductId\":\"\",\"Bonus\":0,\"CampaignText\":\"\",\"Description\":\"\",\"SpriteName\":\"\",\"Priority\":0}," +
			"{\"ID\":2,\"Category\":1,\"Price\":4800,\"Number\":500,\"Addition\":0,\"ProductId\":\"\",\"Bonus\":0,\"CampaignText\":\"\",\"Description\":\"\",\"SpriteName\":\"\",\"Priority\":0}]}";

		const string AccessTokenReply = "{\"code\":\"OK\",\"access_token\":\"T1\",\"expires_in\":3600}";

		static cGameParamManager Params
		{
			get { return cGameManager.GetInstance().ParamManager; }
		}

		/// <summary>
		/// The game's managers started once, the management table and an empty mission table
		/// loaded, and a network manager of the test's own, with its request queue running,
		/// pointed at the listener. Disposing it also clears the store and account answers, ends
		/// the payment object and gives the game back the network manager it had.
		/// </summary>
		sealed class Session : IDisposable
		{
			static readonly FieldInfo s_Instance = typeof(cNetworkManager).GetField("g_instance", BindingFlags.NonPublic | BindingFlags.Static);
			public readonly LocalServer Server;
			readonly Host m_host;
			readonly cNetworkManager m_previous;

			public Session(Dictionary<string, string> replies)
			{
				UnityEngine.Player.dataFolder = Path.Combine(Path.GetTempPath(), "SamuraiShopTests");
				if (cGameManager.GetInstance() == null)
				{
					new GameObject("Supervisor").AddComponent<cMbSupervisor>();
					UnityEngine.Player.Step();
				}
				UnityEngine.Time.timeScale = 1f;
				m_previous = cNetworkManager.GetInstance();
				Params.ManagementData.load(new BytesReader(ManagementFile()));
				Params.Mission.Load(new BytesReader(new byte[4]));
				Server = new LocalServer(replies);
				Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, Server.url);
				m_host = new GameObject("shop test").AddComponent<Host>();
				m_host.StartCoroutine(new cNetworkManager(m_host).apply());
			}

			public void Dispose()
			{
				gu3.Payment.PaymentKit.ProductsForTests = null;
				gu3.Payment.PaymentKit.PurchaseForTests = null;
				gu3.gacct.Client.ChargeLimitForTests = null;
				gu3.gacct.Client.VerifyForTests = null;
				if (cMbPayment.getInstance() != null)
					cMbPayment.DestroyInstance();
				Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, null);
				UnityEngine.Object.Destroy(m_host.gameObject);
				UnityEngine.Player.Step();
				s_Instance.SetValue(null, m_previous);
				Server.Dispose();
			}
		}

		static void Run(IEnumerator routine)
		{
			bool done = false;
			cGameManager.StartCoroutine(Finish(routine, () => done = true));
			StepUntil(() => done);
		}

		static IEnumerator Finish(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
		}

		static void StepUntil(Func<bool> done)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.Elapsed.TotalSeconds < 5)
			{
				UnityEngine.Player.Step();
				Thread.Sleep((int)(UnityEngine.Player.frameTime * 1000));
			}
			Assert.True(done());
		}

		static int ItemCount(eItemCategory category, uint id)
		{
			cItem item = Params.Player.ItemList.find(category, id);
			return item == null ? 0 : item.Count;
		}

		//-----------------------------------------------------------------------------------------
		// Gacha
		//-----------------------------------------------------------------------------------------

		[Fact]
		public void GachaDrawWithGemsTakesTheBalancesAndItemsTheServerAnswers()
		{
			Dictionary<string, string> replies = new Dictionary<string, string> {
				{ "api/v1/lottery/param", "{\"code\":\"OK\",\"Notices\":[],\"Param\":[{\"Id\":3,\"EndAt\":\"\",\"DetailList\":[],\"Buttons\":[" +
					"{\"ID\":1,\"Bet\":\"Gem\",\"Ticket\":0,\"ButtonID\":1,\"Option\":\"\",\"BetNum\":50,\"GetNum\":1,\"Count\":1,\"StepNum\":0,\"MaxStepNum\":0}]}]}" },
				{ "api/v1/lottery/play", "{\"code\":\"OK\",\"Notices\":[],\"GemPaid\":60,\"GemFree\":10,\"Point\":8,\"samurais\":[],\"weapons\":[]," +
					"\"Items\":[{\"Category\":1,\"ID\":7,\"Count\":2}],\"AddItems\":[{\"Category\":14,\"ID\":1,\"Count\":5}],\"SetItems\":[{\"Category\":1,\"ID\":7,\"Count\":1}]}" },
			};
			using (Session shop = new Session(replies))
			{
				cPlayer player = Params.Player;
				player.setGem(100, 20);
				int boosts = ItemCount(eItemCategory.Boost, 7);
				cGameServer game = Params.GameServer;

				Run(game.getGachaParam());
				cGachaParam gacha = Assert.Single(game.GachaParam);
				cApiGachaPlayRequest request = new cApiGachaPlayRequest();
				request.Id = gacha.Id;
				request.button = gacha.Buttons[0];
				Run(game.execGacha(request));

				Assert.Equal(new[] { "api/v1/lottery/param", "api/v1/lottery/play" }, shop.Server.paths);
				Assert.StartsWith("{\"Id\":3,\"button\":{\"ID\":1,\"Bet\":\"Gem\"", shop.Server.BodyOf("api/v1/lottery/play"));
				// The bonus gems of AddItems go to the present box, not to the balance.
				Assert.Equal(60, player.PaidGem);
				Assert.Equal(10, player.FreeGem);
				Assert.Equal(8, player.GachaPoint);
				Assert.Equal(boosts + 3, ItemCount(eItemCategory.Boost, 7));
				Assert.Equal(7u, Assert.Single(game.GachaItems).ID);
			}
		}

		//-----------------------------------------------------------------------------------------
		// Market
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// The market's stock comes from the server; a gem item is bought only when the player
		/// has the gems, and then the item and the server's gem balance are taken.
		/// </summary>
		[Fact]
		public void MarketBuysAGemItemOnlyWhenThePlayerHasTheGems()
		{
			Dictionary<string, string> replies = new Dictionary<string, string> {
				{ "api/v1/market/display", "{\"code\":\"OK\",\"Notices\":[],\"time\":\"2020-01-01T00:00:00Z\",\"param\":{\"UpdateCount\":0,\"Cost\":10,\"Currency\":0}," +
					"\"item\":[{\"Category\":1,\"ID\":7,\"Count\":3,\"Currency\":1,\"Price\":30,\"Soldout\":false,\"Slot\":4}]}" },
				{ "api/v1/market/buy", "{\"code\":\"OK\",\"Notices\":[],\"kunoichi\":[],\"money\":0,\"gem\":70,\"gem_free\":0,\"Items\":[{\"Category\":1,\"ID\":7,\"Count\":3}]}" },
			};
			using (Session shop = new Session(replies))
			{
				cPlayer player = Params.Player;
				int boosts = ItemCount(eItemCategory.Boost, 7);
				cFacilityMarket market = new cFacilityMarket(false);
				Run(market.syncStock());

				player.setGem(20, 0);
				Run(market.buy(0));
				Assert.False(market.Result);
				Assert.DoesNotContain("api/v1/market/buy", shop.Server.paths);

				player.setGem(100, 0);
				Run(market.buy(0));

				Assert.True(market.Result);
				Assert.True(market.isSoldOut(0));
				Assert.Contains("\"slot\":4", shop.Server.BodyOf("api/v1/market/buy"));
				Assert.Equal(70, player.PaidGem);
				Assert.Equal(boosts + 3, ItemCount(eItemCategory.Boost, 7));
			}
		}

		//-----------------------------------------------------------------------------------------
		// Gem purchase
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// The gem shop's steps: the server opens the purchase items and the payment object
		/// starts. The store SDK's stand-in never reports the end of its setup, so the test makes
		/// that report, upon which the game asks the store for its products.
		/// </summary>
		static cMbPayment OpenGemShop()
		{
			Run(Params.GameServer.syncPurchaseShopItem(new cPrefabControllerCommonUIGemShop.PurchaseCampaign()));
			Run(cMbPayment.CreateInstance());
			gu3.Payment.PaymentKit.EventListener.OnSetupSucceeded("store ready");
			return cMbPayment.getInstance();
		}

		[Fact]
		public void PurchaseWithoutAStoreBuysNothing()
		{
			using (Session shop = new Session(new Dictionary<string, string> { { "api/v1/shop/purchaseparam", PurchaseParamReply } }))
			{
				Params.Player.setGem(100, 20);
				cMbPayment payment = OpenGemShop();
				Run(payment.purchase(ePurchaseShopItem.Gem01));

				Assert.Equal(-1, payment.getProductValue(Gem01Product));
				Assert.Equal(cMbPayment.ePaymentResult.PaymentError, payment.PaymentResult);
				Assert.False(payment.AddedGemInfo.isSendVerify);
				Assert.Equal(100, Params.Player.PaidGem);
				Assert.Equal(20, Params.Player.FreeGem);
			}
		}

		/// <summary>
		/// A purchase that the store completes is reported for verification under a fresh access
		/// token, and the player's gems become the balance that the verification answers.
		/// </summary>
		[Fact]
		public void CompletedPurchaseIsVerifiedAndTheVerifiedBalanceIsCredited()
		{
			Dictionary<string, string> replies = new Dictionary<string, string> {
				{ "api/v1/shop/purchaseparam", PurchaseParamReply }, { "auth/accesstoken", AccessTokenReply },
			};
			using (Session shop = new Session(replies))
			{
				Params.Player.setGem(100, 20);
				gu3.Payment.Product product = new gu3.Payment.Product { id = Gem01Product, price = 480, currency = "JPY", localizedPrice = "480 yen" };
				gu3.Payment.PaymentKit.ProductsForTests = new gu3.Payment.ProductContainer { Contents = new[] { product } };
				gu3.Payment.PaymentKit.PurchaseForTests = new gu3.Payment.PurchaseContainer {
					Contents = new[] { new gu3.Payment.Purchase { productId = Gem01Product, orderId = "GPA.1", data = "{}", androidSignature = "sig" } },
				};
				gu3.gacct.VerifyResponse verify = new gu3.gacct.VerifyResponse();
				verify.Meta.CurrentPaidCoin = 150;
				verify.Meta.CurrentFreeCoin = 30;
				verify.Meta.AdditionalPaidCoin = 50;
				verify.Meta.AdditionalFreeCoin = 10;
				verify.Contents = new[] { new gu3.gacct.Verify { productId = Gem01Product, orderId = "GPA.1" } };
				gu3.gacct.Client.VerifyForTests = verify;

				cMbPayment payment = OpenGemShop();
				Assert.Equal("480 yen", payment.getProductLocalizedPrice(Gem01Product));
				Run(payment.purchase(ePurchaseShopItem.Gem01));
				StepUntil(() => payment.AddedGemInfo.isGetResponse);

				Assert.Equal(cMbPayment.ePaymentResult.OK, payment.PaymentResult);
				Assert.True(payment.AddedGemInfo.isSendVerify);
				Assert.Contains("auth/accesstoken", shop.Server.paths);
				Assert.Equal(120, payment.AddedGemInfo.BeforeCoin);
				Assert.Equal(150, Params.Player.PaidGem);
				Assert.Equal(30, Params.Player.FreeGem);
			}
		}

		/// <summary>
		/// The gem shop sells only what the account's charge limit allows: nothing while the
		/// account service cannot be reached, and up to the highest active price once it answers.
		/// </summary>
		[Fact]
		public void ChargeLimitRefusesItemsAboveTheActivePrices()
		{
			Dictionary<string, string> replies = new Dictionary<string, string> {
				{ "api/v1/shop/purchaseparam", PurchaseParamReply }, { "auth/accesstoken", AccessTokenReply },
			};
			using (Session shop = new Session(replies))
			{
				cMbPayment payment = OpenGemShop();
				Run(payment.updateAccountInfo());
				Assert.False(payment.isPossiblePurchase(ePurchaseShopItem.Gem01));

				gu3.gacct.ChargeLimitResponse limit = new gu3.gacct.ChargeLimitResponse();
				limit.Meta.age = 15;
				limit.Contents = new[] {
					new gu3.gacct.ChargeLimit { active = true, price = 480 },
					new gu3.gacct.ChargeLimit { active = false, price = 4800 },
				};
				gu3.gacct.Client.ChargeLimitForTests = limit;
				Run(payment.updateAccountInfo());

				Assert.Equal(15, payment.Age);
				Assert.True(payment.isPossiblePurchase(ePurchaseShopItem.Gem01));
				Assert.False(payment.isPossiblePurchase(ePurchaseShopItem.Gem02));
			}
		}
	}
}
