/*
 * Dialog that offers to cure the tower for gems. Create loads and instantiates the prefab and
 * fills in the cost. Execute shows the dialog, then loops on flags that Update refreshes each
 * frame from the buttons. OK calls cureTower, Buy opens the gem shop and loops again, and Cancel
 * exits. After hiding, a successful cure asks a yes/no question whose answer is stored in IsEdit.
 * UpdateGem runs every unblocked frame but redraws only when the computed cost changes.
 */
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.Sound;
using Samurai.UI;

namespace Samurai.App.Tower
{
	public class cPrefabControllerTowerRecoveryDialog : aPrefabController
	{
		//---------------------------------------------------------------
		private cMbUIControlButton m_Ok;
		private cMbUIControlButton m_Cancel;
		private cMbUIControlButton m_Buy;
		private UnityEngine.GameObject m_Warning;
		private UILabel m_Cost;
		private UILabel m_Remain;
		/// <summary>
		/// These flags are rewritten every frame by Update and polled by Execute's loop.
		/// </summary>
		private bool m_IsOk;
		private bool m_IsCancel;
		private bool m_IsBuy;
		//---------------------------------------------------------------
		//ジェムの情報
		public int m_LastGem = -1;
		//---------------------------------------------------------------
		//外部コンストラクタ
		public cPrefabControllerTowerRecoveryDialog(aSceneController parentScene) : base(parentScene)
		{
			
		}
		
		//回復を押したか
		public bool IsRecovery
		{
			get;
			private set;
		}
		
		//カーソルの編集を行ったかどうか
		public bool IsEdit
		{
			get;
			private set;
		}
		
		//---------------------------------------------------------------
		
		//初期化前処理
		public override void Awake ()
		{
			//物理編集
			cMbUIControlIndexer ci = base.Object.GetComponent<cMbUIControlIndexer>();
			this.m_Ok = ci.getComponent<cMbUIControlButton>("Ok");
			this.m_Cancel = ci.getComponent<cMbUIControlButton>("Cancel");
			this.m_Buy = ci.getComponent<cMbUIControlButton>("Buy");
			this.m_Warning = ci.getGameObject("Warning");
			this.m_Cost = ci.getComponent<UILabel>("Cost");
			this.m_Remain = ci.getComponent<UILabel>("Remain");
			this.ShowInit();
		}
		
		//初期化
		public override void Start ()
		{
			base.InitializeEnd();
			
		}
	
		//更新
		public override void Update ()
		{
			if(!base.IsInitialize)
				return;
			
			if(this.IsPlaying)
				return;
			
			this.m_IsOk = this.m_Ok.State == eBtnState.Release;
			// The back button sets both the cancel and buy flags, but Execute tests cancel first,
			// so back closes the dialog.
			this.m_IsCancel = this.m_Cancel.State == eBtnState.Release || BackButton;
			this.m_IsBuy = this.m_Buy.State == eBtnState.Release || BackButton;
			this.UpdateGem();			
		}
	
		//外部生成命令生成から（接続は生成の後に行うように！）
		public IEnumerator Create()
		{
			//初期化の生成順と読み込みの際の読み込みIDは一致させる事
			cResourceManager rm = base.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Tower/UITowerRecoveryDialog", false);
			while(ab.IsLoading)
			{
				yield return null;
			}
			
			//インスタンス化してオブジェクト登録
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);
			
			// Resetting to -1 makes UpdateGem redraw even if the cost equals a stale cached value.
			this.m_LastGem = -1;
			this.UpdateGem();
		}
		
		//外部生成設定命令
		public IEnumerator Execute()
		{
			//初期化完了しているか
			while(!IsInitialize)
			{
				yield return null;
			}
			
			//表示開始
			this.Show(0f);
			this.SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
			
			//処理の完了を待つ
			int useGem = 0;
			this.IsRecovery = false;
			while(true)
			{
				if(m_IsOk)
				{
					this.IsRecovery = true;
					// The first argument is true when the cached cost is 0. The callback stores
					// the gems used, and that amount appears in the confirmation message.
					yield return base.ParamManager.GameServer.cureTower(
						this.m_LastGem == 0,
						(int x) => {
							useGem = x;
							GameManager.SoundManager.PlaySE("se019", false, string.Empty, string.Empty);
						});
					break;
				}
				else if(m_IsCancel)
				{
					break;
				}
				else if(m_IsBuy)
				{
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this.ParentScene);
					yield return cGameManager.StartCoroutine(GemShop.Run());
					// Buying may change the player's gems, so the cache is cleared to refresh
					// labels and button visibility.
					this.m_LastGem = -1;
				}
				yield return null;
			}
			
			//表示終了
			this.Hide(0f);
			
			//演出の完了を待つ
			while(this.IsPlaying)
			{
				yield return null;
			}
			
			//回復を実行した場合は、表示を行う
			if(this.IsRecovery)
			{
				//プレイヤーにカーソルを表示するか確認を行う
				string title = Text.Get("TowerRecoveryOkDialogTitle");
				string msg = string.Format(Text.Get("TowerRecoveryOkDialog2"), useGem);
				// IsEdit receives the player's yes/no answer; the caller reads it after Execute
				// finishes.
				GenericUI.ShowYesNoDialog(title, msg, delegate(bool v){IsEdit = v;}, 1);
				
				while(GenericUI.IsShowDialog)
				{
					yield return null;
				}
			}
		}
		
		//ジェムの更新
		public void UpdateGem()
		{
			//ジェムを取得
			int cost = 0;
			TimeSpan ts = base.ParamManager.Tower.RemainingTime;
			// A negative remaining time leaves the cost at 0.
			if(ts.Ticks >= 0)
			{
				// Fractional seconds are truncated, so 90.9 seconds is priced as 90.
				cost = base.ParamManager.TowerListData.getCureGemCount((int)ts.TotalSeconds);
			}
			
			if(this.m_LastGem == cost)
				return;
			this.m_LastGem = cost;
			
			//プレイヤーの情報を取得
			int remain = base.ParamManager.Player.Gem;
			
			//情報を設定
			this.m_Cost.text = cost.ToString();
			this.m_Remain.text = remain.ToString();
			
			//在庫の表示切替
			bool lack = cost > remain;
			this.m_Ok.transform.parent.gameObject.SetSafeActive(!lack);
			this.m_Buy.transform.parent.gameObject.SetSafeActive(lack);
			this.m_Warning.SetSafeActive(lack);
		}
	}
}
