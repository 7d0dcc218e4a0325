/*
 * Connects a store purchase kit and an account-service client to the game through one persistent
 * MonoBehaviour. CreateInstance creates that object, and its Start registers the object as the
 * listener for both services. Product details for the opened shop items are loaded first.
 * Purchases are then started, and the receipts are sent to the game server for verification. The
 * same object also queries age and charge limits. Each coroutine (request, purchase, sendAge,
 * updateAccountInfo) starts an asynchronous call and then polls a flag that the matching listener
 * callback sets. Server calls go through updateAccessToken first and proceed only when a valid
 * token is available.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.Network
{
	public class cMbPayment : MonoBehaviour , gu3.Payment.IPaymentListener , gu3.gacct.IGacctListener
	{
		/// <summary>
		/// Outcome of the last store purchase as reported by the listener callbacks; purchase
		/// resets it to PaymentError before each attempt.
		/// </summary>
		public enum ePaymentResult
		{
			OK,
			Cancel,
			PaymentError,
			PaymentDeferred
		}

		private const string APINAME = "api/v1/charge";

		/// <summary>
		/// Starts as PaymentError, so a purchase that returns early without any callback still
		/// reads as an error.
		/// </summary>
		private ePaymentResult		m_PaymentResult = ePaymentResult.PaymentError;
		public  ePaymentResult		PaymentResult { get { return m_PaymentResult; } }

		[SerializeField]
		private bool				m_enableBirthDay;
		public  bool enableBirthDay {get{return m_enableBirthDay;}}

		private int					m_Age;
		public  int Age       { get { return m_Age; } }

		/// <summary>
		/// Highest price among active charge limits from the last successful OnChargeLimitResponse;
		/// an error response leaves the previous value in place.
		/// </summary>
		private int					m_PriceMax;
		public  int PriceMax { get { return m_PriceMax; } }

		/// <summary>
		/// Product IDs of the opened shop items, built in OnSetupSucceeded; remains null until a
		/// game manager is available.
		/// </summary>
		private string[]			m_ProductIds;
		/// <summary>
		/// Store product details, rebuilt from Products on each OnUpdateProductDetails; used for
		/// price lookups and passed to SendVerify.
		/// </summary>
		private List<gu3.Payment.Product>		m_Products = new List<gu3.Payment.Product>();

		/// <summary>
		/// Real-money costs of the opened shop items, sent with the charge-limit request in
		/// updateAccountInfo.
		/// </summary>
		private double[]			m_Prices;

		/// <summary>
		/// Tracks the progress and coin totals of one receipt verification: isSendVerify is set
		/// when the request is sent, then isGetResponse or isGetError when the answer arrives.
		/// </summary>
		public class cAddedGemInfo
		{
			public bool	isSendVerify;
			public bool	isGetResponse;
			public bool isGetError;
			public int	CurrentFreeCoin;
			public int	CurrentPaidCoin;
			public int	AdditionalFreeCoin;
			public int	AdditionalPaidCoin;

			public cAddedGemInfo() {
			}

			/// <summary>
			/// Clears only the flags; coin counts keep the values from the last successful
			/// verification until the next one overwrites them.
			/// </summary>
			public void reset() {
				isSendVerify = false;
				isGetResponse = false;
				isGetError = false;
			}

			public int	CurrentCoin { get { return CurrentFreeCoin + CurrentPaidCoin; } }
			public int	AdditionalCoin { get { return AdditionalFreeCoin + AdditionalPaidCoin; } }
			/// <summary>
			/// Coins held before this purchase; e.g. current 50 free + 150 paid = 200, additional
			/// 20 free + 100 paid = 120, so BeforeCoin is 80.
			/// </summary>
			public int	BeforeCoin { get { return CurrentCoin - AdditionalCoin; } }
		}

		private cAddedGemInfo m_AddedGemInfo= new cAddedGemInfo();
		public		cAddedGemInfo		AddedGemInfo { get { return m_AddedGemInfo; } }

		/// <summary>
		/// Completion flags for charge-limit and age requests: cleared before the request, set by
		/// the callback, and polled by updateAccountInfo and sendAge.
		/// </summary>
		private bool				m_fixedChargeLimit = false;
		private bool				m_fixedSetAge = false;
		public  bool fixedSetAge { get { return m_fixedSetAge; } }

		/// <summary>
		/// False while a payment is in flight; set true by OnPurchaseFinished or by
		/// OnPurchaseSucceeded_Coroutine when verification cannot be sent. request waits for it to
		/// be true before starting a payment.
		/// </summary>
		private bool				m_initialize;
		private string				m_productID = string.Empty;
		private int					m_coinCount;
		/// <summary>
		/// purchase refuses to start until OnUpdateProductDetails has set this.
		/// </summary>
		private bool				m_UpdateProductDetails;
		private bool				m_isAccessTokenValid;

		/// <summary>
		/// Set by Start; CreateInstance polls it to know when the component is ready.
		/// </summary>
		private static cMbPayment g_instance = null;

		private string SendLogKitEvnName { get { return "production"; } }
		private string SendLogKitServerURL { get { return "https://log-collector.example/app.production.client"; } }

		#region gu3.Payment.IPaymentListener
		/// <summary>
		/// Gathers the product IDs of the opened purchase items and requests their store details;
		/// the answer arrives in OnUpdateProductDetails. If the game manager is missing, the
		/// previous ID array is reused, and nothing is requested while it is still null.
		/// </summary>
		public void OnSetupSucceeded(string message) {
			Debug.Log("*** OnSetupSucceeded *** " + message);

			System.Collections.ArrayList existPurchaseList = null;
			Debug.Log("OnSetupSucceeded A");
			cGameManager gm = cGameManager.GetInstance();
			if (gm != null)
			{
				cManagementData data; 
				data = gm.ParamManager.ManagementData;

				existPurchaseList = data.getPurchaseShopItemOpened();
				m_ProductIds = new string[existPurchaseList.Count];
				for (int i = 0; i < existPurchaseList.Count; i++)
				{
					// Each ArrayList element must be a boxed int for this cast to the enum; any
					// other boxed type throws.
					m_ProductIds[i] = data.getPurchaseShopItemData((ePurchaseShopItem)(int)existPurchaseList[i]).ProductID;
				}
			}

			if (m_ProductIds != null)
			{
				Debug.Log("OnSetupSucceeded B");
				for (int i = 0; i < m_ProductIds.Length; i++) {
					Debug.Log(string.Format("ProductIds[{0}] = {1}", i, m_ProductIds[i]));
				}

				// 製品情報を要求
				gu3.Payment.PaymentKit.RequestProductDetails(m_ProductIds);
				Debug.Log("OnSetupSucceeded C");
			} else {
				Debug.Log("ProductIds is NULL");
			}
		}

		public void OnSetupFailed(string message) {
			Debug.Log("*** OnSetupFailed *** " + message);
			// Reruns Start, which re-registers the listeners and calls InitAndroid again, retrying
			// setup.
			StartCoroutine(Start());
		}

		/// <summary>
		/// Static and keyed by product id, so a duplicate id in a response keeps only the last
		/// product, and the map is shared across instances.
		/// </summary>
		private static Dictionary<string, gu3.Payment.Product> Products = new Dictionary<string, gu3.Payment.Product>();

		public void OnUpdateProductDetails(gu3.Payment.ProductContainer products){
			Debug.Log(string.Format("*** OnUpdateProductDetails *** {0}",((object)products).ToString()));
			
			Products.Clear();	
			foreach (gu3.Payment.Product product in products.Contents) {
				Products[product.id] = product;
			}
			// Replaced with a new list rather than cleared, in the dictionary's enumeration order.
			m_Products = new List<gu3.Payment.Product>();
			foreach (gu3.Payment.Product product in Products.Values) {
				m_Products.Add(product);
			}
			m_UpdateProductDetails = true;
		}
		
		// 購入可能な製品情報の読み込みが失敗
		public	void OnQueryInventoryFailed(string message){
			// Retries the product query by repeating the setup success path.
			OnSetupSucceeded(message);
		}
		
		// ストアでの支払い処理が完了したので、サーバーに購入したことを伝えるのが iOS 対応版では必須になる
		// APIテストのタイミングの問題？でVerifyが帰ってこないような場合には、ここで SendVerify を呼ぶと良い（APIの挙動を理解していることが前提です）

		public IEnumerator OnPurchaseSucceeded_Coroutine(gu3.Payment.PurchaseContainer purchases)
		{
			// Makes sure a valid access token exists before contacting the server.
			yield return cGameManager.StartCoroutine(updateAccessToken());
			
			if (m_isAccessTokenValid) {
				// The verification result comes back through OnVerifyResponse, which fills
				// AddedGemInfo.
				gu3.gacct.Client.SendVerify(
					cNetworkManager.GetInstance().gameURL + APINAME,
					getAccessToken(),
					purchases, m_Products.ToArray());
				
				// SendVerify発行済みフラグ
				m_AddedGemInfo.isSendVerify = true;
				Debug.Log("requested SendVerify");
			}
			else {
				m_AddedGemInfo.isSendVerify = false;
				Debug.Log("don't requested SendVerify");
				// No verify request is sent here, so the payment wait loops are released directly
				// instead of waiting for a server answer.
				m_initialize = true;
			}

		}
		
		public void OnPurchaseSucceeded(gu3.Payment.PurchaseContainer purchases){
			Debug.Log("*** OnPurchaseSucceeded ***");
			Debug.Log(string.Format("iOSDeprecatedReceipt:{0} iOSStoreReceipt:{1}", purchases.Meta.iOSDeprecatedReceipt, purchases.Meta.iOSStoreReceipt));
			
			foreach (gu3.Payment.Purchase purchase in purchases.Contents) {
				Debug.Log(string.Format("data:{0} productId:{1} orderId:{2} androidSignature:{3}", purchase.data, purchase.productId, purchase.orderId, purchase.androidSignature));
			}
			
			// The verification runs on the game manager's coroutine runner, so PaymentResult
			// becomes OK before the server has credited anything; callers must check AddedGemInfo
			// for the server outcome.
			cGameManager.StartCoroutine(OnPurchaseSucceeded_Coroutine(purchases));
			m_PaymentResult = ePaymentResult.OK;
		}

		public void OnPurchaseFailed(string message){
			Debug.Log(string.Format("*** OnPurchaseFailed message:{0} ***",message));
			m_PaymentResult = ePaymentResult.PaymentError;
		}
		
		public void OnPurchaseCanceled(string message){
			Debug.Log(string.Format("*** OnPurchaseCanceled message:{0} ***",message));
			m_PaymentResult = ePaymentResult.Cancel;
		}

		public void OnPurchaseAlreadyOwned(string message){
			Debug.Log(string.Format("*** OnPurchaseAlreadyOwned message:{0} ***",message));
			// Resumes the pending transaction for an owned item and treats the purchase as OK.
			gu3.Payment.PaymentKit.ResumePayment();
			m_PaymentResult = ePaymentResult.OK;
		}
		
		public void OnPurchaseDeferred(string message){
			Debug.Log(string.Format("*** OnPurchaseDeferred message:{0} ***",message));
			m_PaymentResult = ePaymentResult.PaymentDeferred;
		}

		public void OnPurchaseFinished(bool isSuccess){
			Debug.Log("*** OnPurchaseFinished: " + isSuccess + " ***");
			// Releases the wait loops in purchase and request.
			m_initialize = true;
		}
		#endregion

		#region gu3.gacct.IGacctListener
		public void OnAgeResponse(gu3.gacct.AgeResponse response) {
			Debug.Log(string.Format("{0}",((object)response).ToString()));
			
			gu3.gacct.MetaAge meta = response.Meta;
			if (meta.error.isError) {
				Debug.Log(string.Format("**Error** statusCode:{0} reasons:{1}", response.Meta.error.statusCode, response.Meta.error.reasons));
			}
			else {
				Debug.Log(string.Format("No Error"));
				foreach (gu3.gacct.Age item in response.Contents) {
					Debug.Log(string.Format("  reserved:{0}", item.reserved));
				}
			}

			// Set whether or not an error came back, so sendAge stops waiting in both cases; the
			// contents are only logged.
			m_fixedSetAge = true;
		}

		public void OnChargeLimitResponse(gu3.gacct.ChargeLimitResponse response) {
			Debug.Log(string.Format("{0}",((object)response).ToString()));
			
			gu3.gacct.MetaChargeLimit meta = response.Meta;
			if (meta.error.isError) {
				// On error, age becomes 0 and birthday entry is disabled, but m_PriceMax keeps its
				// earlier value.
				m_Age = 0;
				m_enableBirthDay = false;
				Debug.Log(string.Format("**Error** statusCode:{0} reasons:{1}", response.Meta.error.statusCode, response.Meta.error.reasons));
			}
			else {
				m_Age = response.Meta.age;
				m_enableBirthDay = true;
				
				m_PriceMax = 0;
				Debug.Log(string.Format("No Error age:{0}", response.Meta.age));
				foreach (gu3.gacct.ChargeLimit item in response.Contents) {
					Debug.Log(string.Format("  active:{0} price:{1} reserve:{2}", item.active, item.price, item.reserved));

					// Only active limits count; e.g. active 5000, inactive 10000 and active 3000
					// give PriceMax 5000. The int cast drops any fractional part.
					if (item.active && item.price > m_PriceMax) {
						m_PriceMax = (int)item.price;
					}
				}
				Debug.Log(string.Format("PriceMax:{0}", m_PriceMax));
			}

			// Set in both branches so updateAccountInfo always stops waiting once a response
			// arrives.
			m_fixedChargeLimit = true;
		}

		public void OnVerifyResponse(gu3.gacct.VerifyResponse response) {
			Debug.Log("OnVerifyResponse called");
			
			gu3.gacct.MetaVerify meta = response.Meta;
			// On error, only isGetError is set; coin counts keep their old values and
			// isGetResponse stays false.
			if (meta.error.isError) {
				Debug.LogInfo(string.Format("*** OnVerifyResponse  ***[Error]: statusCode:{0} reasons:{1}", response.Meta.error.statusCode, response.Meta.error.reasons));
				m_AddedGemInfo.isGetError = true;
				return;
			}

			Debug.Log(string.Format("*** OnVerifyResponse *** CurrentFreeCoin:{0} CurrentPaidCoin:{1} AdditionalFreeCoin:{2} AdditionalPaidCoin:{3}", 
			                        response.Meta.CurrentFreeCoin, 
			                        response.Meta.CurrentPaidCoin, 
			                        response.Meta.AdditionalFreeCoin, 
			                        response.Meta.AdditionalPaidCoin
			                        ));
			
			foreach (gu3.gacct.Verify item in response.Contents) {
				Debug.Log(string.Format("  orderId:{0}, productId:{1}", item.orderId, item.productId));

				// Reports each verified item with its store price and currency, which become -1
				// and "unknown" when the id is not in m_Products.
				cMetaps.TrackPurchaseSucceed(item.productId, getProductValue(item.productId), getProductCurrency(item.productId));
			}

			m_AddedGemInfo.CurrentFreeCoin		= response.Meta.CurrentFreeCoin;
			m_AddedGemInfo.CurrentPaidCoin		= response.Meta.CurrentPaidCoin;
			m_AddedGemInfo.AdditionalFreeCoin	= response.Meta.AdditionalFreeCoin;
			m_AddedGemInfo.AdditionalPaidCoin	= response.Meta.AdditionalPaidCoin;

			m_AddedGemInfo.isGetResponse = true;

			// Sets the player's gems to the server's current totals (paid, free) rather than
			// adding to them, and only when the server granted coins.
			if (m_AddedGemInfo.AdditionalCoin>0) {
				cGameManager.GetInstance().ParamManager.Player.setGem(
						m_AddedGemInfo.CurrentPaidCoin,
						m_AddedGemInfo.CurrentFreeCoin);
			}
		}
		#endregion

		#region MonoBehaviorメソッド
		/// <summary>
		/// Finishes any pending purchase whenever the app returns from pause.
		/// </summary>
		public void OnApplicationPause(bool pauseState){
			// アプリケーションが再開された時に、保留状態の購入決裁を終了処理を行うのだが...
			if (!pauseState){
				// 課金関連試験
				// iOSのみの試験項目ですが、Android使用上でも安全な呼び出し位置として使用可能
				gu3.Payment.PaymentKit.ResumePayment();
			}
		}
		#endregion
		
		#region privateメソッド
		/// <summary>
		/// Called by Unity once the component is added, and again by OnSetupFailed. g_instance is
		/// set first so CreateInstance can stop waiting. The payment listener is registered before
		/// InitAndroid so that setup callbacks reach this object.
		/// </summary>
		private IEnumerator Start(){
			Debug.Log("*** called Start ***");
				
			DontDestroyOnLoad(this.gameObject);
			g_instance = this;

			////////////////////////////////////////////////////////////////
			// 初期化処理
			////////////////////////////////////////////////////////////////

			//--------------------------------
			// SendLogKit初期化
			//--------------------------------
			string DeviceID = cNetworkManager.GetInstance().DeviceID;

			Debug.Log("call gu3.SendLog.SendLogKit.Initialize : " + SendLogKitServerURL + " " + DeviceID);
			gu3.SendLog.SendLogKit.Initialize("samurai", SendLogKitEvnName, DeviceID, SendLogKitServerURL);

			//--------------------------------
			// 決済用イベントリスナーの取得
			//--------------------------------
			gu3.Payment.PaymentKit.EventListener = this;

			//--------------------------------
			// 課金Androidクライアント初期化
			//--------------------------------
			// -- 年齢確認用クライアント初期化
			gu3.gacct.Client.Listener = this;
			gu3.gacct.Client.SetUserAgent(gu3.Device.DeviceManager.GetUserAgent());		// UserAgentを設定

			cSettings settings = cSettings.GetInstance();
			Debug.Log("call PaymentKit.InitAndroid");
			gu3.Payment.PaymentKit.InitAndroid (settings.android_paymentKey);

			yield break;
		}

		/// <summary>
		/// Static entry point that creates the instance if needed and starts a payment for any
		/// product ID. Unlike purchase, it does not check shop data or loaded product details, and
		/// it does not reset PaymentResult.
		/// </summary>
		public static IEnumerator request(string productID, int count) {
			cSceneControllerGenericMain	gm = cSceneControllerGenericMain.GetInstance();
			if (gm!=null) {
				gm.ShowConnecting(true);
			}
			yield return cGameManager.StartCoroutine(CreateInstance());

			// Waits for any previous payment to finish before starting a new one.
			while (g_instance.m_initialize == false) {
				yield return null;
			}
			g_instance.m_productID = productID;
			g_instance.m_coinCount = count;
			// Cleared before StartPayment so the next loop waits for this payment's own finish
			// callback.
			g_instance.m_initialize = false;
			cMetaps.TrackPurchaseReserved(g_instance.m_productID, g_instance.m_coinCount);
			gu3.Payment.PaymentKit.StartPayment(productID);
			
			while (g_instance.m_initialize == false) {
				yield return null;
			}
			if (gm!=null) {
				gm.ShowConnecting(false);
			}
		}

		/// <summary>
		/// Starts a payment for an opened shop item once product details have loaded. An early
		/// return leaves PaymentResult as PaymentError.
		/// </summary>
		public IEnumerator purchase(ePurchaseShopItem item) {
			cSceneControllerGenericMain	gm = cSceneControllerGenericMain.GetInstance();
			if (gm!=null) {
				gm.ShowConnecting(true);
			}
			//
			// ここからStoreに支払い情報を送る
			//
			m_PaymentResult = ePaymentResult.PaymentError;
			m_AddedGemInfo.reset();

			cManagementData data = cGameManager.GetInstance().ParamManager.ManagementData;
			cShopItemData itemdata = data.getPurchaseShopItemData(item);
			if (itemdata==null || itemdata.isOpened==false) {
				yield break;
			}
			Debug.Log("*** purchase A");
			if (m_UpdateProductDetails==false) {
				m_PaymentResult = ePaymentResult.PaymentError;
				yield break;
			}
			Debug.Log("*** purchase B");
			m_productID = itemdata.ProductID;
			// Total coins for the purchase, e.g. Unit 100 + ExtraUnit 20 = 120, reported with the
			// reservation event.
			m_coinCount = itemdata.Unit + itemdata.ExtraUnit;
			m_initialize = false;
			cMetaps.TrackPurchaseReserved(m_productID, m_coinCount);
			gu3.Payment.PaymentKit.StartPayment(itemdata.ProductID);
			Debug.Log("*** purchase C");
			
			while (m_initialize == false) {
				yield return null;
			}
			Debug.Log("*** purchase D");
			if (gm!=null) {
				gm.ShowConnecting(false);
			}
		}

		/// <summary>
		/// Sends the birthday as year, month and day and waits for OnAgeResponse. Without a token,
		/// it disables birthday entry and does not wait.
		/// </summary>
		public IEnumerator sendAge(System.DateTime BirthDay) {
			cSceneControllerGenericMain	gm = cSceneControllerGenericMain.GetInstance();
			if (gm!=null) {
				gm.ShowConnecting(true);
			}

			m_fixedSetAge = false;
			
			yield return cGameManager.StartCoroutine(updateAccessToken());
			
			if (m_isAccessTokenValid) {
				gu3.gacct.Client.SendAge(
					cNetworkManager.GetInstance().gameURL + APINAME, 
					getAccessToken(),
					BirthDay.Year, BirthDay.Month, BirthDay.Day);

				while (m_fixedSetAge==false) {
					yield return null;
				}
			} else {
				m_enableBirthDay = false;
			}
			if (gm!=null) {
				gm.ShowConnecting(false);
			}
		}

		/// <summary>
		/// Collects the prices of the opened shop items and asks the server for the charge limits
		/// that apply to them. Here gm is the scene controller; when it is null, m_Prices keeps its
		/// previous contents. Without a token, m_PriceMax is left unchanged.
		/// </summary>
		public IEnumerator updateAccountInfo() {
			cSceneControllerGenericMain	gm = cSceneControllerGenericMain.GetInstance();
			if (gm!=null) {
				gm.ShowConnecting(true);
			}

			System.Collections.ArrayList	existPurchaseList = null;
			if (gm != null)
			{
				cManagementData data; 
				data = gm.ParamManager.ManagementData;
				
				existPurchaseList = data.getPurchaseShopItemOpened();
				m_Prices = new double[existPurchaseList.Count];
				for (int i = 0; i < existPurchaseList.Count; i++)
				{
					m_Prices[i] = data.getPurchaseShopItemData((ePurchaseShopItem)(int)existPurchaseList[i]).RealMoneyCost;
				}
			}

			
			m_fixedChargeLimit = false;
			
			yield return cGameManager.StartCoroutine(updateAccessToken());
			
			if (m_isAccessTokenValid) {
				// 購入可能な上限金額を確認
				gu3.gacct.Client.SendChargeLimit(
					cNetworkManager.GetInstance().gameURL + APINAME, 
					getAccessToken(),
					"JPY", m_Prices);
				
				while (m_fixedChargeLimit==false) {
					yield return null;
				}
			}
			if (gm!=null) {
				gm.ShowConnecting(false);
			}
		}
		#endregion

		#region publicメソッド
		/// <summary>
		/// With m_PriceMax still 0, for example before any charge-limit response, only items whose
		/// cost is 0 or less pass.
		/// </summary>
		public bool isPossiblePurchase(ePurchaseShopItem item) {
			cGameParamManager	_cGame = cGameManager.GetInstance().ParamManager;
			cManagementData			data = _cGame.ManagementData;
			cShopItemData			itemdata = data.getPurchaseShopItemData(item);
			return (itemdata.RealMoneyCost <= m_PriceMax);
		}
		
		/// <summary>
		/// Linear search of the loaded products; the price is cast to int and -1 means the id was
		/// not found.
		/// </summary>
		public int getProductValue(string productID) {
			foreach (gu3.Payment.Product product in m_Products) {
				if (product.id == productID) {
					return (int)product.price;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Returns an empty string, with an error log, when the id is not loaded.
		/// </summary>
		public string getProductLocalizedPrice(string productID) {
			foreach (gu3.Payment.Product product in m_Products) {
				if (product.id == productID) {
					return product.localizedPrice;
				}
			}
			Debug.LogError("Not Found Product ID : " + productID);
			return string.Empty;
		}
		
		public string getProductCurrency(string productID) {
			foreach (gu3.Payment.Product product in m_Products) {
				if (product.id == productID) {
					return product.currency;
				}
			}
			return "unknown";
		}

		/// <summary>
		/// Reads a yyyymmdd number. For example, "19900415" splits into year 1990, month 4 and day
		/// 15, giving "1990/4/15", which is then parsed with the current culture. Non-numeric text
		/// fails, and so does an impossible date such as month 13.
		/// </summary>
		public static bool setDateTimeBirthDayFromString(string BirthDayStr, ref System.DateTime BirthDayOut)
		{
			if (BirthDayStr == null) {
				return false;
			}
			
			int BirthDayInt;
			if (int.TryParse(BirthDayStr, out BirthDayInt) == false) {
				return false;
			}

			int year = BirthDayInt / 10000;
			int month = (BirthDayInt%10000) / 100;
			int day = BirthDayInt%100;
			string dateTimeString = string.Format("{0}/{1}/{2}", year, month, day);

			if (System.DateTime.TryParse(dateTimeString, out BirthDayOut) == false) {
				return false;
			}

			return true;
		}
		#endregion
		
		/// <summary>
		/// Returns at once if an instance exists; otherwise it builds the payment object with its
		/// observer and waits at least one frame until Start has assigned g_instance.
		/// </summary>
		public static IEnumerator CreateInstance() {
			if (g_instance == null) {
				GameObject paymentObject = new GameObject("PaymentObject");
				paymentObject.AddComponent<gu3.Payment.PaymentObserver>();
				paymentObject.AddComponent<cMbPayment>();
				while (g_instance == null) {
					yield return null;
				}
			}
		}
		
		/// <summary>
		/// Requires an existing instance; it clears the static reference so that CreateInstance can
		/// build a new one.
		/// </summary>
		public static void DestroyInstance() {
			GameObject.Destroy(g_instance.gameObject);
			g_instance = null;
		}
		
		public static cMbPayment getInstance() {
			return g_instance;
		}

		/// <summary>
		/// Requests a new token only when the current one is invalid, then records the final
		/// validity; callers check m_isAccessTokenValid after yielding on this routine.
		/// </summary>
		IEnumerator updateAccessToken() {
			m_isAccessTokenValid = false;
			if (cNetworkManager.GetInstance().isAccessTokenValid == false) {
				Debug.Log("updateAccessToken: isAccessTokenValid=false");
				yield return cGameManager.StartCoroutine(cNetworkManager.GetInstance().RequestAccessToken());
			}
			
			m_isAccessTokenValid = cNetworkManager.GetInstance().isAccessTokenValid;
			Debug.Log(string.Format("updateAccessToken: isAccessTokenValid={0}", m_isAccessTokenValid));
		}

		private string getAccessToken() {
			string accessToken = cNetworkManager.GetInstance().accessToken;
			Debug.Log ("getAccessToken");
			return accessToken;
		}

		private static bool isExistMetapsAnalyticsObject () {
		        Object[] analyticsObjects = FindObjectsOfType (typeof(MetapsAnalyticsScript));
		
		        return analyticsObjects.Length > 0;
		}

	}
}
