/*
 * Shows a confirmation dialog for a unit grade-up: it loads and instantiates the dialog prefab,
 * works out the cost for a samurai or kunoichi through cSynthUtil, and shows the cost, the
 * player's money and a shortage warning. ExecConfirm drives the whole sequence: Create, then the
 * unit setter, then Execute, then reading IsSelectedYes, then Destroy, then the callback. Update
 * and Execute share the m_Phase and request flags, so button input only counts after Execute has
 * moved the phase from Init to None. Layout work is deferred through m_RqApply and exit through
 * m_RqExit, and both are handled in Update.
 */
#define M2D
//////////////////////////////////////////////////////
//
// cPrefabControllerHomeUIUnitGradeUpConfirmDlg.cs
//
//////////////////////////////////////////////////////

using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	//-----------------------------------
	//　生成クラス
	//-----------------------------------	
	public class cPrefabControllerHomeUIUnitGradeUpConfirmDlg : aPrefabController
	{
		private ePhase m_Phase;

		private cSynthUtil m_SynthUtil;

		/// <summary>
		/// Cached in Awake so Apply can read the player's current money.
		/// </summary>
		private cGameParamManager m_PM;
		private cPlayer m_Player;


		private cMbUIControlIndexer m_Indexer;
		private UILabel m_Info;
		private UILabel m_Cost;
		private UILabel m_Money;

		private UILabel m_Warn;

		private GameObject m_GradeUpEnable;
		private GameObject m_GradeUpDisable;

		private cMbUIControlButton m_BtnNo;
		private cMbUIControlButton m_BtnYes;
		private cMbUIControlButton m_BtnClose;

		private bool m_RqExit;
		private bool m_RqApply;

		public cPrefabControllerHomeUIUnitGradeUpConfirmDlg(aSceneController parentScene, cSynthUtil synthUtil) : base(parentScene){
			m_SynthUtil = synthUtil;
		}

		//-------------------------------------------------
		//　継承メソッド
		//-------------------------------------------------
		public override void Awake() {
			// プレイヤーの取得
			m_PM = cGameManager.GetInstance().ParamManager;
			m_Player = m_PM.Player;

			// インデクサの取得
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			// 各種ゲームオブジェクトの取得
			m_Info = m_Indexer.getComponent<UILabel>("Info");
			m_Cost = m_Indexer.getComponent<UILabel>("Cost");
			m_Money = m_Indexer.getComponent<UILabel>("Money");
			m_Warn = m_Indexer.getComponent<UILabel>("Warn");

			m_GradeUpEnable = m_Indexer.getGameObject("GradeUpEnable");
			m_GradeUpDisable = m_Indexer.getGameObject("GradeUpDisable");

			// ボタン
			m_BtnNo = m_Indexer.getComponent<cMbUIControlButton>("BtnNo");
			m_BtnYes = m_Indexer.getComponent<cMbUIControlButton>("BtnYes");
			m_BtnClose = m_Indexer.getComponent<cMbUIControlButton>("BtnClose");

			m_Phase = ePhase.Init;
			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		//----------------------------------
		// 更新
		//----------------------------------
		public override void Update() {
			// Requests and buttons are ignored until Start has called InitializeEnd.
			if (!IsInitialize)
			{
				return;
			}

			// While a show/hide animation is playing, requests stay pending and are handled on a
			// later frame.
			if (IsPlaying)
			{
				return;
			}

			if (m_RqExit)
			{
				m_RqExit = false;
				m_Phase = ePhase.Exit;
				Hide();
			}

			if (m_RqApply)
			{
				m_RqApply = false;
				Apply();
			}

			// Runs after the requests so an exit requested this frame sets Exit first, and
			// checkButton then skips because the phase is no longer None.
			checkButton();
		}

		private void checkButton() {
			// フェーズ確認
			if (m_Phase != ePhase.None) {
				return;
			}

			// 処理
			if (m_BtnNo.State == eBtnState.Release || BackButton) {
				m_Phase = ePhase.Exit;
				m_confirm = false;
			}
			if (m_BtnYes.State == eBtnState.Release)
			{
				m_Phase = ePhase.Exit;
				m_confirm = true;
			}
			if (m_BtnClose.State == eBtnState.Release)
			{
				m_Phase = ePhase.Exit;
				m_confirm = false;
			}
		}

		//----------------------------------
		// 生成
		//----------------------------------
		public IEnumerator Create() {
			// リソース読み込み
			cResourceManager rm = ParentScene.ResourceManager;

			// 本体
			cAssetBundle _ab = null;
			_ab = rm.Load("UI/Home/UIUnitGradeUpConfirmDlg");
			
			while(_ab.IsLoading) yield return null;

			rm.InstantiatePrefabUI(
				_ab.Object,
				this,			// Parent
				eLayer.UI_Over,	// Layer
				string.Empty	// Name
			);
				
			// Passing false unloads the bundle data but keeps the instantiated objects.
			_ab.Unload(false);

			yield return null;

			// Apply is not called here but deferred to Update, which only runs it once
			// initialization has finished.
			m_RqApply = true;
		}

		//----------------------------------
		// サムライの設定
		//----------------------------------
		public void SetSamurai(cSamurai sam) {
			m_Samurai = sam;
		}

		//----------------------------------
		// クノイチの設定
		//----------------------------------
		public void SetKunoichi(cKunoichi kuno) {
			m_Kunoichi = kuno;
		}

		//----------------------------------
		// オブジェクト解放
		//----------------------------------
		void ReleaseObject() {
		}

		//-------------------------------------------------
		//　ゲームオブジェクトのDestroy時に呼ばれます
		//-------------------------------------------------
		public override void OnDestroy() {
			ReleaseObject();
		}

		//----------------------------------
		// 実行
		//----------------------------------
		public IEnumerator Execute() {
			// Resets the phase because it may be left at Exit from an earlier run; Awake also
			// starts at Init.
			m_Phase = ePhase.Init;

			// イニシャライズ待ち
			while (!IsInitialize)
			{
				yield return null;
			}

			// ダイアログ処理
			while(m_Phase != ePhase.Exit) {
				switch(m_Phase) {
				case ePhase.Init:
					// One frame in Init, then None, which opens the dialog to button input in
					// checkButton.
					m_Phase = ePhase.None;
					break;
				}

				yield return null;
			}

			Hide();

			// フェーズ待ち
			while (IsPlaying)
			{
				yield return null;
			}
		}

		//----------------------------------
		// ダイアログを終了する
		//----------------------------------
		public void RequestExit()
		{
			m_RqExit = true;
		}

		//----------------------------------
		// レイアウト反映
		//----------------------------------
		private void Apply()
		{
			// 必要金額
			int needMoney = GetGradeUpCost();

			// プレイヤーの金額
			int myMoney = m_Player.Money;

			// 情報
			string needMoneyStr = (needMoney).ToString("#,0");
			// "#,0" groups thousands, so a cost of 12345 shows as "12,345" in a culture that uses
			// commas.
			m_Info.text = string.Format(Text.Get("CommonGradeUpInfo"), needMoneyStr);

			// 必要金額	
			m_Cost.text = string.Format(Text.Get("CommonMoneyNumFormat"), needMoney);

			// 所持金
			bool isEnable = myMoney >= needMoney;
			// The player can afford the grade-up when money is at least the cost. With cost 1500
			// and money 1200, isEnable is false, the disabled object shows and the warning is set.
			CSTransform.SetSafeActive(m_GradeUpEnable, isEnable);
			CSTransform.SetSafeActive(m_GradeUpDisable, !isEnable);
			// Cleared on each Apply so a warning from an earlier layout does not remain when money
			// is enough.
			m_Warn.text = null;
			if (isEnable) {
				m_Money.text = string.Format(Text.Get("CommonMoneyNumFormat"), myMoney);
			}
			else
			{
				m_Warn.text = Text.Get("CommonMoneyShortage");
				m_Money.text = string.Format(Text.Get("CommonMoneyNumFormatShortage"), myMoney);
			}

			// 表示
			Show();
		}

		//----------------------------------
		// ダイアログ処理呼び出し
		//----------------------------------
		public delegate void dReturn(bool ret);
		/// <summary>
		/// Coroutine entry point. proc receives true only when Yes was the last button chosen. If
		/// both sam and kuno are passed, only sam is used.
		/// </summary>
		public static IEnumerator ExecConfirm(aSceneController Parent, dReturn proc, cSynthUtil util, cSamurai sam = null, cKunoichi kuno = null) {
			bool ret = false;

			cPrefabControllerHomeUIUnitGradeUpConfirmDlg Dialog = new cPrefabControllerHomeUIUnitGradeUpConfirmDlg(Parent, util);
			yield return cGameManager.StartCoroutine(Dialog.Create());

			if (sam != null) {
				Dialog.SetSamurai(sam);
			}
			else if (kuno != null) {
				Dialog.SetKunoichi(kuno);
			}

			yield return cGameManager.StartCoroutine(Dialog.Execute());

			ret = Dialog.IsSelectedYes;

			// The result is read before Destroy because it is stored on the dialog.
			Dialog.Destroy();

			proc(ret);
		}

		//-------------------------------------------------
		//　フェーズ
		//-------------------------------------------------
		private enum ePhase
		{
			None = 0,
			Init,
			Exit
		}

		private bool m_confirm;

		public bool IsSelectedYes
		{
			get { return m_confirm; }
		}


		private cSamurai m_Samurai = null;
		private cKunoichi m_Kunoichi = null;

		// グレードアップ費用の取得
		private int GetGradeUpCost() {
			if (m_Samurai != null) {
				return m_SynthUtil.calcEquipCost(m_Samurai);
			} else if (m_Kunoichi != null) {
				return m_SynthUtil.calcEquipCost(m_Kunoichi);
			}

			// With no unit set, the cost is 0, so any amount of money is enough and the enable
			// state shows.
			return 0;
		}
	}
}
