/*
 * Drives the home screen's unit growth status panel. Create loads and instantiates the prefab,
 * then builds the type icon. The instance's setup (initObjects) finds each child control by name
 * through the indexer and applies the simple and collapsed-detail layouts. Apply fills the status
 * window, rank, type icon, catalog number, base parameter labels, rune bonus labels and the evolve
 * button from m_Samurai, optionally comparing it with m_SamuraiOld. Updates run either at once
 * through Apply or SetupSamurai, or later through request flags that Update consumes once the
 * panel is initialized and not playing. The derived _Demo class animates experience and parts gain
 * on a working copy of the unit, one chunk per frame, counting level and rank ups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailStatus : aPrefabController
	{
		private const float CatalogTopInfoPosXDiff = 80f; //!< カタログ状態でのトップラベルがカタログボタンにかかるので位置を調整する値
		/// <summary>
		/// Unit being displayed; while it is null, Apply only calls Show and leaves every label
		/// untouched.
		/// </summary>
		private cSamurai m_Samurai;
		/// <summary>
		/// Pre-change unit used for the difference display and for marking base parameters that
		/// went up; null means no comparison is made.
		/// </summary>
		private cSamurai m_SamuraiOld;
		private eWeaponType m_Weapon;
		/// <summary>
		/// Name-based lookup of child controls, taken from the instantiated prefab root in
		/// initObjects.
		/// </summary>
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		
		//! 以下コントロールインスタンス
		private cMbHomeGrowthDetailFragButton m_mbFragButton;
		private Samurai.UI.cMbUIControlButton m_CatalogButton;
		private Samurai.UI.cMbUISimpleFade m_CatalogFade;
		
		/// <summary>
		/// May be null (the _Demo subclass passes null); Apply checks it before starting material
		/// addition.
		/// </summary>
		private cSynthUtil m_SynthUtil;
		
		private Samurai.UI.cMbUIControlButton m_EvoButton;
		
		private GameObject m_LockContainer;
		private Samurai.UI.cMbUIControlButton m_LockBtn;
		private UISprite m_LockSprite;
		
		//! サブウィンドウ系
		private Samurai.App.UICommon.cMbUICommonSamuraiStatus m_mbSamuraiStatus; //!< ステータスUI
		private Samurai.App.UICommon.cMbUICommonStatusParam m_mbSamuraiStatusLv; //!< レベル表示UI
		private GameObject m_TopInfoRoot;
		private GameObject m_TopInfoBg1;
		private GameObject m_TopInfoBg2;
		/// <summary>
		/// Layout position of the top info root, captured in Create right after instantiation;
		/// SetCatalogMode offsets from it and restores it.
		/// </summary>
		private Vector3 m_TopInfoRootPos;
		
		private Samurai.App.UICommon.cMbUICommonStatusRank m_StatusRank;
		
		private GameObject m_SamuraiTypeRoot;
		private cPrefabControllerCommonUISamuraiTypeIcon m_TypeIcon;
		
		/// <summary>
		/// Fixed local positions of the type icon root for the normal and the simple layout, chosen
		/// in SetSimpleMode.
		/// </summary>
		private readonly Vector3 TypeRootNormalX = new Vector3(853, -59, 1);
		private readonly Vector3 TypeRootSimpleX = new Vector3(714, -63, 1);
		
		private UIGrid m_DetailGrid;
		private Samurai.UI.cMbUIControlButton m_DetailButton; //!< ステータス詳細開く
		private Samurai.UI.cMbUIControlButton m_DetailButton2; //!< ステータス詳細開く
		
		//! ステータス詳細: デフォルトパラメータ
		private UILabel m_ParamaruHP;
		private UILabel m_ParamaruCP;
		private UILabel m_ParamaruAtk;
		private UILabel m_ParamaruDef;
		private UILabel m_ParamaruMAtk;
		private UILabel m_ParamaruMDef;
		private UILabel m_ParamaruAgi;
		private UILabel m_ParamaruLuck;
		private UILabel m_ParamaruCare;
		
		private UIWidget m_DetailParamaru;
		private UIWidget m_DetailRune;
		
		//! ステータス詳細: カタログ情報
		private UILabel m_CatalogNo;
		
		//! ステータス詳細: ルーン補正
		private UILabel m_RuneHP;
		private UILabel m_RuneCP;
		private UILabel m_RuneAtk;
		private UILabel m_RuneAtkCrt;
		private UILabel m_RuneDef;
		private UILabel m_RuneDefCrt;
		private UILabel m_RuneMAtk;
		private UILabel m_RuneMDef;
		private UILabel m_RuneAgi;
		private UILabel m_RuneLuck;
		private UILabel m_RuneCare;
		
		private Samurai.UI.cMbUIControlButton m_DetailCloseButton01; //!< ステータス詳細閉じる
		private Samurai.UI.cMbUIControlButton m_DetailCloseButton02; //!< ステータス詳細閉じる
		
		private UIGrid m_GridEtc;
		private GameObject m_Lack;
		
		private bool m_IsDetailOpen; //!< 詳細テーブルを開いているか
		
		//! 内部状態
		private bool m_RqExit;
		/// <summary>
		/// Deferred apply request; Update consumes it and calls Apply once per request.
		/// </summary>
		private bool m_RqApply;
		/// <summary>
		/// Difference flag handed to the deferred Apply; Apply resets it after showing a
		/// difference.
		/// </summary>
		private bool m_RqShowStatusChange;
		private bool m_IsEasy;
		private bool m_IsCatalog; //!< カタログモードか
		private bool m_IsDetail;
		/// <summary>
		/// Duration in seconds of the parameter panel fade in FadeDetailStrengthening.
		/// </summary>
		private readonly float DetailFadeTime = 0.3f;
		
		
		//-------------------------------------------------------
		public cPrefabControllerHomeUIUnitGrowthDetailStatus(aSceneController parentScene, cSynthUtil syncUtil, bool isEasy = false) : base(parentScene)
		{
			m_SynthUtil = syncUtil;
			m_IsEasy = isEasy;
		}
		
		//! アクセサ
		//-------------------------------------------------------
		//----------------------------------
		//! 簡単合成の素材ボタン
		public cMbHomeGrowthDetailFragButton FragButton
		{
			get
			{
				return m_mbFragButton;
			}
		}
		
		//-------------------------------------------------------
		//! カタログボタン
		public Samurai.UI.cMbUIControlButton CatalogButton
		{
			get
			{
				return m_CatalogButton;
			}
		}
		
		//-------------------------------------------------------
		//! 押されたかどうか
		public bool DetailPress
		{
			get
			{
				// True when either detail button reports a tap; the second button is not checked
				// if the first one already did.
				return m_DetailButton.SafeCheckTap() || m_DetailButton2.SafeCheckTap();
			}
		}
		
		//-------------------------------------------------------
		//! 進化ボタン
		public Samurai.UI.cMbUIControlButton EvoButton
		{
			get
			{
				return m_EvoButton;
			}
		}
		
		//-------------------------------------------------------
		//! 閉じる
		public bool DetailClose
		{
			get
			{
				return m_DetailCloseButton01.SafeCheckTap() || m_DetailCloseButton02.SafeCheckTap();
			}
		}
		
		//-------------------------------------------------------
		//! ロックコンテナ取得
		public GameObject LockContainer
		{
			get
			{
				return m_LockContainer;
			}
		}
		
		//-------------------------------------------------------
		//! ロックボタン取得
		public Samurai.UI.cMbUIControlButton LockBtn
		{
			get
			{
				return m_LockBtn;
			}
		}
		
		//-------------------------------------------------------
		public UISprite LockSprite
		{
			get
			{
				return m_LockSprite;
			}
		}
		
		//-------------------------------------------------------
		//! 特別な合成か
		public bool IsSynthesis{get;set;}
		
		//-------------------------------------------------------
		public override void Awake()
		{
			// Control lookup must come before ShowInit so that the fields are set before anything
			// is shown.
			initObjects();
			
			ShowInit();
		}
		
		//-------------------------------------------------------
		private void initObjects()
		{
			// Every lookup below is by child name, so renaming a child in the prefab leaves the
			// matching field unset.
			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			//! ボタン
			m_mbFragButton = m_Indexer.getComponent<cMbHomeGrowthDetailFragButton>("mbFragButton");
			m_CatalogButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("CatalogButton");
			m_CatalogFade = m_Indexer.getComponent<Samurai.UI.cMbUISimpleFade>("CatalogFade");
			
			//! サブウィンドウ
			m_mbSamuraiStatus = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonSamuraiStatus>("mbSamuraiStatus");
			m_mbSamuraiStatusLv = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonStatusParam>("mbStatusParam_Lv");
			m_TopInfoRoot = m_Indexer.getGameObject("TopInfoRoot");
			m_TopInfoBg1 = m_Indexer.getGameObject("TopInfoBg1");
			m_TopInfoBg2 = m_Indexer.getGameObject("TopInfoBg2");
			
			//! ランク表示
			m_StatusRank = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonStatusRank>("StatusRank");
			
			//! アイコン
			m_SamuraiTypeRoot = m_Indexer.getGameObject("TypeRoot");
			
			m_DetailGrid = m_Indexer.getComponent<UIGrid>("DetailGrid");
			m_DetailButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("DetailButton");
			m_DetailButton2 = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("DetailButton2");
			
			m_ParamaruHP = m_Indexer.getComponent<UILabel>("ParamaruHP");
			m_ParamaruCP = m_Indexer.getComponent<UILabel>("ParamaruCp");
			m_ParamaruAtk = m_Indexer.getComponent<UILabel>("ParamaruAtk");
			m_ParamaruDef = m_Indexer.getComponent<UILabel>("ParamaruDef");
			m_ParamaruMAtk = m_Indexer.getComponent<UILabel>("ParamaruMAtk");
			m_ParamaruMDef = m_Indexer.getComponent<UILabel>("ParamaruMDef");
			m_ParamaruAgi = m_Indexer.getComponent<UILabel>("ParamaruAgi");
			m_ParamaruLuck = m_Indexer.getComponent<UILabel>("ParamaruLuck");
			m_ParamaruCare = m_Indexer.getComponent<UILabel>("ParamaruCare");
			m_DetailParamaru = m_Indexer.getComponent<UIWidget>("DetailParamaru");
			m_DetailRune = m_Indexer.getComponent<UIWidget>("DetailRune");
			
			m_CatalogNo = m_Indexer.getComponent<UILabel>("CatalogNo");
			
			m_EvoButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("EvoButton");
			
			m_DetailCloseButton01 = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("DetailCloseButton01");
			m_DetailCloseButton02 = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("DetailCloseButton02");
			
			m_LockBtn = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("LockBtn");
			m_LockSprite = m_Indexer.getComponent<UISprite>("LockSprite");
			m_LockContainer = m_Indexer.getGameObject("LockContainer");
			
			m_RuneHP = m_Indexer.getComponent<UILabel>("RuneHP");
			m_RuneCP = m_Indexer.getComponent<UILabel>("RuneCp");
			m_RuneAtk = m_Indexer.getComponent<UILabel>("RuneAtk");
			m_RuneAtkCrt = m_Indexer.getComponent<UILabel>("RuneAtkCrt");
			m_RuneDef = m_Indexer.getComponent<UILabel>("RuneDef");
			m_RuneDefCrt = m_Indexer.getComponent<UILabel>("RuneDefCrt");
			m_RuneMAtk = m_Indexer.getComponent<UILabel>("RuneMAtk");
			m_RuneMDef = m_Indexer.getComponent<UILabel>("RuneMDef");
			m_RuneAgi = m_Indexer.getComponent<UILabel>("RuneAgi");
			m_RuneLuck = m_Indexer.getComponent<UILabel>("RuneLuck");
			m_RuneCare = m_Indexer.getComponent<UILabel>("RuneCare");
			
			m_GridEtc = m_Indexer.getComponent<UIGrid>("GridEtc");
			m_Lack = m_Indexer.getGameObject("Lack");
			
			// The root is activated before the mode setup below toggles individual children.
			Object.SetSafeActive(true);
			
			// Applies the isEasy value given to the constructor now that the controls exist.
			SetSimpleMode(m_IsEasy);
			
			// Starts collapsed, which also sets m_IsDetailOpen to false so the first ChangeDetail
			// opens.
			CloseDetail();
		}
		
		//-------------------------------------------------------
		//! 簡単合成モードか
		public void SetSimpleMode(bool isSimple)
		{
			// Simple mode disables input on the material button; normal mode re-applies it from
			// m_SynthUtil. The catalog fade is shown only outside simple mode.
			m_IsEasy = isSimple;
			
			if (isSimple)
			{
				m_SamuraiTypeRoot.transform.localPosition = TypeRootSimpleX;
				
				m_mbFragButton.Mode = eBtnInputMode.Disable;
			}
			else
			{
				m_SamuraiTypeRoot.transform.localPosition = TypeRootNormalX;
				
				m_mbFragButton.Apply(m_SynthUtil);
			}
			
			m_CatalogFade.gameObject.SetSafeActive(!isSimple);
		}
		
		//-------------------------------------------------------
		//! カタログモードか
		public void SetCatalogMode(bool isCatalog)
		{
			// The guard makes repeated calls no-ops; since m_IsCatalog starts false, calling with
			// false before any true changes nothing.
			if (m_IsCatalog == isCatalog) return;
			m_IsCatalog = isCatalog;
			
			m_TopInfoBg1.SetSafeActive(!isCatalog);
			m_TopInfoBg2.SetSafeActive(isCatalog);
			
			if (isCatalog)
			{
				// The offset is added to the stored position, not the current one, so it never
				// accumulates; for example, a stored x of 100 becomes 180.
				m_TopInfoRoot.transform.SetLocalX(m_TopInfoRootPos.x + CatalogTopInfoPosXDiff);
				
				m_mbFragButton.SetRankupEffectEnable(false, true);
				m_mbFragButton.Mode = eBtnInputMode.Disable;
				m_CatalogFade.HideForce();
			}
			else
			{
				m_TopInfoRoot.transform.localPosition = m_TopInfoRootPos;
				
				m_mbFragButton.SetRankupEffectEnable(true, false);
				m_mbFragButton.Apply(m_SynthUtil);
				m_CatalogFade.ShowForce();
			}
			
			// Re-links the level display after the layout switch.
			m_mbSamuraiStatus.setLevel(m_mbSamuraiStatusLv);
			
			// The Lack object is hidden in catalog mode and the grid is repositioned to close the
			// gap.
			m_Lack.SetSafeActive(!isCatalog);
			m_GridEtc.Reposition();
		}
		
		//-------------------------------------------------------
		public override void Start()
		{
			InitializeEnd();
		}
		
		//-------------------------------------------------------
		public override void Update()
		{
			// Deferred requests wait until initialization has finished and no animation is
			// playing, so they are safe to set before Create completes.
			if (!IsInitialize) return; //------------------------------->>>>
			if (IsPlaying) return;
			
			if (m_RqExit == true)
			{
				m_RqExit = false;
			}
			
			// Consumes the request once and passes the stored difference flag.
			if (m_RqApply == true)
			{
				m_RqApply = false;
				Apply(m_RqShowStatusChange);
			}
		}
		
		//-------------------------------------------------------
		public IEnumerator Create(cSamurai sam, eLayer itemlayer)
		{
			// Coroutine: the caller must run it to completion before using the controls, because
			// the fields are filled when the prefab is instantiated.
			cResourceManager rm = ParentScene.ResourceManager;
			
			// prefab読み込み
			cAssetBundle ab = rm.Load("UI/Home/UIUnitGrowthDetailStatus");
			while(ab.IsLoading) yield return null;
			
			// Instantiateする
			rm.InstantiatePrefabUI(ab.Object, this, itemlayer);
			
			// Read immediately after instantiation, so the control lookup has to have run during
			// InstantiatePrefabUI; this is the only place the base position is captured.
			m_TopInfoRootPos = m_TopInfoRoot.transform.localPosition;
			
			// The bundle is released once the instance exists.
			ab.Unload(false);
			
			m_Samurai = sam;
			
			//! サムライタイプアイコン
			m_TypeIcon = new cPrefabControllerCommonUISamuraiTypeIcon(ParentScene);
			// Waits for the icon's Create coroutine and then also polls IsInitialize, because
			// creation alone does not guarantee it is ready.
			yield return cGameManager.StartCoroutine(m_TypeIcon.Create(m_SamuraiTypeRoot));
			
			//! アイコンの初期化完了まで待つ
			while(m_TypeIcon.IsInitialize == false) yield return null;
			
			// With no unit yet, filling the labels waits for SetupSamurai or SetSamurai.
			if (m_Samurai != null)
			{
				Apply(m_RqShowStatusChange);
			}
		}
		
		//-------------------------------------------------------
		public void SetupSamurai(cSamurai sam)
		{
			// Immediate counterpart of SetSamurai; it requires Create to have finished, since
			// Apply touches the controls and the type icon directly.
			m_Samurai = sam;
			Apply(m_RqShowStatusChange);
		}
		
		//-------------------------------------------------------
		private void ReleaseObject()
		{
			
		}
		
		//-------------------------------------------------------
		public override void OnDestroy() {
			ReleaseObject();
		}
		
		//-------------------------------------------------------
		public void RequestExit()
		{
			m_RqExit = true;
		}
		
		//! 情報を設定する
		//-------------------------------------------------------
		public void SetSamurai(cSamurai sam)
		{
			// Deferred: the labels change only on the next Update after initialization.
			m_Samurai = sam;
			m_RqApply = true;
		}
		
		//-------------------------------------------------------
		//! サムライ（古い）を設定する
		public void SetSamuraiOld(cSamurai sam)
		{
			// Cleared first so that passing null removes any earlier comparison instead of keeping
			// a stale one.
			m_SamuraiOld = null;
			
			if (sam == null) return; //------------------------------->>>>
			
			// Stores a newly constructed cSamurai built from sam rather than the caller's
			// reference.
			m_SamuraiOld = new cSamurai(sam, false, false);
		}
		
		//-------------------------------------------------------
		//! 適用（スタート通ってない時用）
		public void ReqApply(bool show_diff = false)
		{
			// Both values are read by Update; the difference flag stays set until an Apply with a
			// difference clears it.
			m_RqApply = true;
			m_RqShowStatusChange = show_diff;
		}
		
		//-------------------------------------------------------
		//! 適用
		public void Apply(bool show_diff = false)
		{
			// Show runs even when there is no unit, so the panel becomes visible before the null
			// return.
			Show();
			
			if (m_Samurai == null) return; //------------------------------->>>>
			
			//! リスト用ステータスウィンドウ
			m_mbSamuraiStatus.SetSamurai(m_Samurai);
			m_StatusRank.Apply(m_Samurai);
			
			//! パラメータ
			UpdateParamaru();
			UpdateRune();
			
			//! アイコン＆ステータスバナー
			m_TypeIcon.SetType(m_Samurai);
			m_TypeIcon.Show();
			
			// Catalog number comes from the unit's SortNo, inserted into a localized format
			// string.
			m_CatalogNo.text = string.Format(Text.Get("HomeGrowthDetailCatalog_CatalogNoFmt"), m_Samurai.Data.SortNo);
			
			// 進化
			m_EvoButton.transform.parent.gameObject.SetSafeActive(!m_IsCatalog && !m_IsEasy && m_Samurai.Data.NextId != eSamurai.None);
			
			// Material addition is restarted and the button refreshed only for a normal apply,
			// never while showing a difference, so the comparison view keeps the current button
			// state.
			if (m_SynthUtil != null && !show_diff)
			{
				m_SynthUtil.StartFragAdd(m_Samurai);
				m_mbFragButton.Apply(m_SynthUtil);
			}
			
			//! 比較表示
			if (show_diff == true)
			{
				ShowStatusChange();
				m_RqShowStatusChange = false;
			}
			else
			{
				ClearStatusChange();
			}
		}
		
		//-------------------------------------------------------
		public void UpdateExpGauge(cSamurai samurai)
		{
			//! リスト用ステータスウィンドウ
			m_mbSamuraiStatus.OverwriteExpGauge(samurai);
		}
		
		//-------------------------------------------------------
		//! 差分表示モードにする
		public void ShowStatusChange()
		{
			// Passes the old unit as the comparison source; when m_SamuraiOld is null the status
			// window receives null as the second argument.
			m_mbSamuraiStatus.SetSamurai(m_Samurai, m_SamuraiOld);
			m_mbSamuraiStatus.ShowStatusChange();
		}
		
		//-------------------------------------------------------
		//! 差分消す
		public void ClearStatusChange()
		{
			m_mbSamuraiStatus.HideStatusChange();
		}
		
		//-------------------------------------------------------
		//! 素材アイコン枠の演出有効
		public void SetRankupEffectEnable(bool enable, bool quick = false)
		{
			// Quick mode must also disable input on the material button; the normal path instead
			// requests a full Apply on the next Update, which re-applies the button from
			// m_SynthUtil.
			m_mbFragButton.SetRankupEffectEnable(enable, quick);
			
			//! quickの場合は非タップモードにしなくてはいけない
			if (quick)
			{
				m_mbFragButton.Mode = eBtnInputMode.Disable;
			}
			else
			{
				//! リフレッシュ
				m_RqApply = true;
			}
		}
		
		//-------------------------------------------------------
		public void OpenDetail()
		{
			// The rune bonus section opens only outside catalog mode. Alpha is forced to 1 in case
			// a fade left it lower.
			m_DetailButton.transform.parent.gameObject.SetSafeActive(true);
			m_DetailParamaru.alpha = 1f;
			m_DetailParamaru.gameObject.SetSafeActive(true);
			m_DetailRune.gameObject.SetSafeActive(!m_IsCatalog);
			
			m_DetailGrid.Reposition();
			
			m_IsDetailOpen = true;
		}
		
		//-------------------------------------------------------
		public void CloseDetail()
		{
			// The button row stays active in both states; only the two detail sections are
			// toggled.
			m_DetailButton.transform.parent.gameObject.SetSafeActive(true);
			m_DetailParamaru.gameObject.SetSafeActive(false);
			m_DetailRune.gameObject.SetSafeActive(false);
			
			m_DetailGrid.Reposition();
			
			m_IsDetailOpen = false;
		}
		
		//-------------------------------------------------------
		public void ChangeDetail()
		{
			// Toggles on m_IsDetailOpen, which only OpenDetail and CloseDetail change.
			if (m_IsDetailOpen)
			{
				CloseDetail();
			}
			else
			{
				OpenDetail();
			}
		}
		
		//-------------------------------------------------------
		public IEnumerator FadeDetailStrengthening(bool open)
		{
			// Opening a panel that is already visible skips the fade so it does not flash from
			// zero alpha.
			bool opened = open && m_DetailParamaru.gameObject.activeSelf;
			
			// The button row is hidden for the whole fade and reappears only through OpenDetail or
			// CloseDetail.
			m_DetailButton.transform.parent.gameObject.SetSafeActive(false);
			m_DetailParamaru.gameObject.SetSafeActive(true);
			m_DetailRune.gameObject.SetSafeActive(false);
			
			m_DetailGrid.Reposition();
			
			if (opened) yield break; //------------------------------->>>>
			
			// Opening fades from 0 to 1 and closing from 1 to 0.
			float start = open? 0f : 1f;
			float end = 1f - start;
			
			float time = 0;
			while(time < DetailFadeTime)
			{
				time += Time.deltaTime;
				// At 60 frames per second the 0.3 s fade takes about 18 frames; Lerp clamps the
				// ratio, so overshooting on the last frame still ends exactly at the target.
				m_DetailParamaru.alpha = Mathf.Lerp(start, end, time/DetailFadeTime);
				yield return null;
			}
			
			// Alpha is reset to 1 after a fade-out, then CloseDetail hides the object, so the next
			// open starts fully visible.
			m_DetailParamaru.alpha = 1f;
			
			if (!open)
			{
				CloseDetail();
			}
		}
		
		//-------------------------------------------------------
		//! ステータス
		private void UpdateParamaru()
		{
			if (m_Samurai == null) return; //------------------------------->>>>
			
			cSamuraiAdditiveParam additive = m_Samurai.Additive;
			
			
			// Comparison markers appear only when an old unit exists and IsSynthesis is set;
			// otherwise every value uses the up or normal format.
			if (m_SamuraiOld == null || !IsSynthesis)
			{
				UpdateParamaruValue(m_ParamaruHP, additive.aHP, additive.aHPMax, false);
				UpdateParamaruValue(m_ParamaruCP, additive.aMP, additive.aMPMax, false);
				UpdateParamaruValue(m_ParamaruAtk, additive.aAtk, additive.aAtkMax, false);
				UpdateParamaruValue(m_ParamaruDef, additive.aDef, additive.aDefMax, false);
				UpdateParamaruValue(m_ParamaruMAtk, additive.aMAtk, additive.aMAtkMax, false);
				UpdateParamaruValue(m_ParamaruMDef, additive.aMDef, additive.aMDefMax, false);
				UpdateParamaruValue(m_ParamaruAgi, additive.aAgi, additive.aAgiMax, false);
				UpdateParamaruValue(m_ParamaruLuck, additive.aLuck, additive.aLuckMax, false);
				UpdateParamaruValue(m_ParamaruCare, additive.aCare, additive.aCareMax, false);
			}
			else
			{
				cSamuraiAdditiveParam additiveOld = m_SamuraiOld.Additive;
				
				// A stat counts as raised only if the new value is strictly greater; for example,
				// old aHP 10 and new aHP 15 selects the synthesis format, while equal values fall
				// through to the up or normal format.
				UpdateParamaruValue(m_ParamaruHP, additive.aHP, additive.aHPMax, additive.aHP - additiveOld.aHP > 0);
				UpdateParamaruValue(m_ParamaruCP, additive.aMP, additive.aMPMax, additive.aMP - additiveOld.aMP > 0);
				UpdateParamaruValue(m_ParamaruAtk, additive.aAtk, additive.aAtkMax, additive.aAtk - additiveOld.aAtk > 0);
				UpdateParamaruValue(m_ParamaruDef, additive.aDef, additive.aDefMax, additive.aDef - additiveOld.aDef > 0);
				UpdateParamaruValue(m_ParamaruMAtk, additive.aMAtk, additive.aMAtkMax, additive.aMAtk - additiveOld.aMAtk > 0);
				UpdateParamaruValue(m_ParamaruMDef, additive.aMDef, additive.aMDefMax, additive.aMDef - additiveOld.aMDef > 0);
				UpdateParamaruValue(m_ParamaruAgi, additive.aAgi, additive.aAgiMax, additive.aAgi - additiveOld.aAgi > 0);
				UpdateParamaruValue(m_ParamaruLuck, additive.aLuck, additive.aLuckMax, additive.aLuck - additiveOld.aLuck > 0);
				UpdateParamaruValue(m_ParamaruCare, additive.aCare, additive.aCareMax, additive.aCare - additiveOld.aCare > 0);
			}
		}
		
		//-------------------------------------------------------
		private void UpdateParamaruValue(UILabel label, int value, int max, bool synthesis)
		{
			// Format priority: a raised stat first, then any positive value, then the normal
			// format; each receives the value and its maximum.
			if (synthesis)
			{
				label.text = string.Format(Text.Get("SynthesisParamaruValueSynthesis"), value, max);
			}
			else if (value > 0)
			{
				label.text = string.Format(Text.Get("SynthesisParamaruValueUp"), value, max);
			}
			else
			{
				label.text = string.Format(Text.Get("SynthesisParamaruValueNormal"), value, max);
			}
		}
		
		//-------------------------------------------------------
		//! ルーン
		private void UpdateRune()
		{
			if (m_Samurai == null) return; //------------------------------->>>>
			
			// The rune bonus is the unit's stat minus the same stat on a copy with every rune slot
			// cleared. For example, HPMax 1200 with runes and 1000 without shows 200.
			cSamurai sam = new cSamurai(m_Samurai, false, false);
			for (int i = 0; i < (int)eRuneSlot.Max; ++i)
			{
				sam.setRune(null, (eRuneSlot)i);
			}
			
			UpdateRuneValue(m_RuneHP, m_Samurai.HPMax - sam.HPMax);
			UpdateRuneValue(m_RuneCP, m_Samurai.MPMax - sam.MPMax);
			UpdateRuneValue(m_RuneAtk, m_Samurai.Atk - sam.Atk);
			UpdateRuneValue(m_RuneAtkCrt, m_Samurai.Sp_Atk_Disp - sam.Sp_Atk_Disp);
			UpdateRuneValue(m_RuneDef, m_Samurai.Def - sam.Def);
			UpdateRuneValue(m_RuneDefCrt, m_Samurai.Sp_Def_Disp - sam.Sp_Def_Disp);
			UpdateRuneValue(m_RuneMAtk, m_Samurai.MAtk - sam.MAtk);
			UpdateRuneValue(m_RuneMDef, m_Samurai.MDef - sam.MDef);
			UpdateRuneValue(m_RuneAgi, m_Samurai.Agi - sam.Agi);
			UpdateRuneValue(m_RuneLuck, m_Samurai.Luck - sam.Luck);
			UpdateRuneValue(m_RuneCare, m_Samurai.Care - sam.Care);
		}
		
		//-------------------------------------------------------
		private void UpdateRuneValue(UILabel label, int value)
		{
			// Zero or negative differences use the zero format.
			if (value > 0)
			{
				label.text = string.Format(Text.Get("SynthesisRuneValue"), value);
			}
			else
			{
				label.text = string.Format(Text.Get("SynthesisRuneValueZero"), value);
			}
		}
	}
	
	//! 合成演出
	public class cPrefabControllerHomeUIUnitGrowthDetailStatus_Demo : cPrefabControllerHomeUIUnitGrowthDetailStatus
	{
		/// <summary>
		/// For example, a gauge maximum of 1200 gives 1200 / 12 + 1 = 101 per frame, so a full
		/// gauge takes about 12 frames; the +1 keeps the step at least 1 when the maximum is below
		/// 12.
		/// </summary>
		private const int FramePerGauge = 12; //!< 1フレームに増える量が減るのでこのフレーム数でゲージの 100<=xx<101%を使い切る
		
		/// <summary>
		/// The add sound starts each demo and the stop sound ends it, even when nothing was added.
		/// </summary>
		private const string SE_Add = "se316";
		private const string SE_Stop = "se316_stop";
		
		/// <summary>
		/// Set by FinishAdd; the running demo's next iteration adds everything that remains in one
		/// step.
		/// </summary>
		private bool m_DemoSkip;
		private bool m_DemoPlaying;
		
		private int m_LevelUpCount;
		public int LevelUpCount{get{return m_LevelUpCount;}}
		
		private int m_RankUpCount;
		public int RankUpCount{get{return m_RankUpCount;}}
		
		private int m_SLuckUpCount;
		public int SamuraiLuckUpCount{get{return m_SLuckUpCount;}}
		private int m_NewSLuck;
		
		/// <summary>
		/// Target and starting units from SetDemoStatus, plus the working copy that the demos step
		/// forward.
		/// </summary>
		private cSamurai m_NewParam = null;
		private cSamurai m_PreParam = null;
		private cSamurai m_CurrentParam = null;
		
		//-------------------------------------------------------
		public cPrefabControllerHomeUIUnitGrowthDetailStatus_Demo(aSceneController parentScene): base(parentScene, null, true)
		{
			
		}
		
		//! アクセサ
		//-------------------------------------------------------
		//! デモ再生中か
		public bool IsDemoPlaying
		{
			get
			{
				return m_DemoPlaying;
			}
		}
		
		//-------------------------------------------------------
		public IEnumerator StartExpAdd()
		{
			// SetDemoStatus must run first; otherwise the demo ends without playing sounds or
			// changing the flags.
			if (m_NewParam == null || m_PreParam == null) yield break; //--------->>>>
			
			m_DemoPlaying = true;
			m_DemoSkip = false;
			m_LevelUpCount = 0;
			
			// A zero or negative difference skips the loop, so only the two sounds play.
			int addExpRemain = m_NewParam.Exp - m_PreParam.Exp;
			
			SoundManager.PlaySE(SE_Add);
			
			while (addExpRemain > 0)
			{
				int nowExp;
				int maxExp;
				GetNowlevelExp(m_CurrentParam, out nowExp, out maxExp);
				
				//! 最大は取れない
				if (maxExp <= 0) break; //! 無限ループ防止 
				
				int addExpFrame = maxExp / FramePerGauge + 1;
				
				// The final partial step and a skip request both add the whole remainder at once.
				if (addExpRemain < addExpFrame || m_DemoSkip)
				{
					addExpFrame = addExpRemain;
					addExpRemain = 0;
				}
				else
				{
					addExpRemain -= addExpFrame;
				}
				
				// addExp returns how many levels the step crossed; the totals add up in
				// LevelUpCount.
				int up = m_CurrentParam.addExp(addExpFrame);
				UpdateExpGauge(m_CurrentParam);
				
				m_LevelUpCount += up;
				
				yield return null;
			}
			
			SoundManager.PlaySE(SE_Stop);
			
			m_DemoPlaying = false;
		}
		
		//-------------------------------------------------------
		public IEnumerator StartPartsAdd()
		{
			// Same step scheme as StartExpAdd but for parts count; it counts rank ups and does not
			// update any gauge.
			if (m_NewParam == null || m_PreParam == null) yield break; //--------->>>>
			
			m_DemoPlaying = true;
			m_DemoSkip = false;
			m_RankUpCount = 0;
			
			int addPartsRemain = m_NewParam.SamuraiPartsCount - m_PreParam.SamuraiPartsCount;
			
			SoundManager.PlaySE(SE_Add);
			
			while (addPartsRemain > 0)
			{
				int nowParts;
				int maxParts;
				GetNowlevelParts(m_CurrentParam, out nowParts, out maxParts);
				
				//! 最大は取れない
				if (maxParts <= 0) break; //! 無限ループ防止 
				
				int addPartsFrame = maxParts / FramePerGauge + 1;
				
				if (addPartsRemain < addPartsFrame || m_DemoSkip)
				{
					addPartsFrame = addPartsRemain;
					addPartsRemain = 0;
				}
				else
				{
					addPartsRemain -= addPartsFrame;
				}
				
				// Returns how many ranks this step crossed.
				int up = m_CurrentParam.addSamuraiPartsCount(addPartsFrame);
				
				m_RankUpCount += up;
				
				yield return null;
			}
			
			SoundManager.PlaySE(SE_Stop);
			
			m_DemoPlaying = false;
		}
		
		//-------------------------------------------------------
		public IEnumerator FinishAdd()
		{
			// If no demo is running, this returns on its first check; the skip flag is cleared
			// again by the next StartExpAdd or StartPartsAdd.
			m_DemoSkip = true;
			
			while (m_DemoPlaying)
			{
				yield return null;
			}
		}
		
		//-------------------------------------------------------
		//! 合成前後のパラメータを設定する
		public void SetDemoStatus(cSamurai NewParam, cSamurai PreParam)
		{
			m_NewParam = NewParam;
			m_PreParam = PreParam;
			
			// Shows the pre-change unit through the deferred path, so the labels update on the
			// next Update.
			SetSamurai(m_PreParam);
			ReqApply();
			
			// The demos step this copy, leaving m_PreParam unchanged.
			m_CurrentParam = new cSamurai(m_PreParam, false, false);
			
			m_NewSLuck = NewParam.SamuraiLuck;
			// The luck gain is only counted; the copy gets the new luck at once rather than being
			// animated.
			m_SLuckUpCount = m_NewSLuck - m_PreParam.SamuraiLuck;
			m_CurrentParam.SamuraiLuck = m_NewSLuck;
		}
		
		//-------------------------------------------------------
		//! 差分表示を出す
		public void ApplyStatusChange()
		{
			// SetSamurai sets m_Samurai immediately, so ShowStatusChange compares the new and old
			// units right away; the deferred Apply then repeats the difference display.
			SetSamuraiOld(m_PreParam);
			SetSamurai(m_NewParam);
			ReqApply(true);
			ShowStatusChange();
		}
		
		//! static メソッド
		//-------------------------------------------------------
		//! 経験値ゲージ 現レベルの現在の値と最大を取る
		public static void GetNowlevelExp(cSamurai samurai, out int now, out int max)
		{
			// At or above the unit's own level cap it returns 0 and 0, which StartExpAdd treats as
			// the stop signal.
			cExpTable expTable = cGameManager.GetInstance().ParamManager.ExpTable;
			
			if (samurai.Level >= samurai.PrivateLevelMax)
			{
				now = 0;
				max = 0;
				return;
			}
			
			max = expTable.getSamuraiExpCurrentMax(samurai);
			now = expTable.getSamuraiExpCurrent(samurai);
		}
		
		//-------------------------------------------------------
		//! ランクゲージ 現ランクの現在の値と最大を取る
		public static void GetNowlevelParts(cSamurai samurai, out int now, out int max)
		{
			cExpTable expTable = cGameManager.GetInstance().ParamManager.ExpTable;
			
			// Same cap rule for parts level: 0 and 0 once the cap is reached, which ends
			// StartPartsAdd.
			if (samurai.SamuraiPartsLevel >= samurai.PrivateSamuraiPartsLevelMax)
			{
				now = 0;
				max = 0;
				return;
			}
			
			max = expTable.getSamuraiPartsCountCurrentMax(samurai);
			now = expTable.getSamuraiPartsCountCurrent(samurai);
		}
	}
}
