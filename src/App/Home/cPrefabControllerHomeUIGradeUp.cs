/*
 * Plays the grade-up presentation for a samurai. ExecGradeUp creates the controller and runs
 * Create, which loads the samurai's atlas and instantiates the prefab. It then runs Execute, which
 * shows the before and after counts and plays sound and voice. Execute also opens dialogs for a
 * changed leader skill or a newly learned skill at index 1, waits for a tap or the back button,
 * and finally the controller is destroyed. The samurai atlas and a silhouette atlas built from it
 * are released in ReleaseObj. ReleaseObj runs from OnDestroy, or at the end of Create if
 * destruction was requested while Create was still loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai;
using Samurai.UI;
using Samurai.Sound;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// グレードアップUIプレハブコントローラ
	/// </summary>
	public class cPrefabControllerHomeUIGradeUp : aPrefabController
	{
		//=====================================================================

		// 絵
		UISprite						m_Before1R		= null;
		UISprite						m_Before2L		= null;
		UISprite						m_After1L		= null;
		UISprite						m_After2R		= null;
		UISprite						m_FigBlur		= null;
		UISprite						m_Fig			= null;
		UISprite						m_FigBlack		= null;
		UISprite						m_FigYellow		= null;
		/// <summary>
		/// The silhouette atlas is created in InitObj and owned by this controller; ReleaseObj
		/// releases it.
		/// </summary>
		cUIAtlas   						m_EffShdAtlas	= null;
		cMbUIInOutAnimationTween 		m_AnimTween		= null;

		// 破棄依頼があったことを示すフラグ
		bool							m_Destroy			= false;

		// 侍データ
		cSamurai						m_Samurai			= null;
		/// <summary>
		/// Read only in Execute, to compare its leader skill and its skill at index 1 with those of
		/// the upgraded samurai.
		/// </summary>
		cSamurai						m_Samurai_old		= null;

		//=====================================================================
		// メンバ関数
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerHomeUIGradeUp(aSceneController parentScene) : base(parentScene)
		{}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// インデクサーの取得
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			m_Before1R		= indexer.getComponent<UISprite>("GradeBefore1R");
			m_Before2L		= indexer.getComponent<UISprite>("GradeBefore2L");
			m_After1L		= indexer.getComponent<UISprite>("GradeAfter1L");
			m_After2R		= indexer.getComponent<UISprite>("GradeAfter2R");
			m_FigBlur		= indexer.getComponent<UISprite>("CharaBlur");
			m_Fig			= indexer.getComponent<UISprite>("Chara");
			m_FigBlack		= indexer.getComponent<UISprite>("CharaBlack");
			m_FigYellow		= indexer.getComponent<UISprite>("CharaYellow");
			m_AnimTween		= Object.GetComponent<cMbUIInOutAnimationTween>();

			// 初期化完了
			ShowInit();
		}
		
		/// <summary>
		/// オブジェクト初期化
		/// </summary>
		private void InitObj()
		{
			// アトラスの設定
			UIAtlas atlas = m_Samurai.getAtlas();
			// When the samurai has no atlas, all four character sprites keep the atlases they were
			// authored with, and no silhouette atlas is created.
			if ( atlas != null ) {
				m_Fig.atlas = atlas;
				m_FigBlack.atlas = atlas;

				// The blur and yellow layers share this one silhouette atlas, so it is released
				// only once, in ReleaseObj.
				m_EffShdAtlas = cUIAtlas.CreateSilhouette(m_Samurai.Data.AtlasAsset);
				m_FigBlur.atlas = m_EffShdAtlas.UIAtlas;
				m_FigYellow.atlas = m_EffShdAtlas.UIAtlas;
			}

			SetNumber();
		}

		/// <summary>
		/// 数字設定
		/// </summary>
		private void SetNumber()
		{
			// 現在の装備数
			int nowCnt = m_Samurai.EquipCompCount;

			// 変更前の装備数
			int befCnt = nowCnt - 1;

			// 現在の数字
			if( nowCnt < 10 ) {
				// The after value puts the tens digit in After1L and the ones digit in After2R: 12
				// gives no_po1 and no_po2, while 7 gives no_po7 and leaves After2R empty.
				m_After1L.spriteName = "no_po" + nowCnt;
				m_After2R.spriteName = "";
			}
			else {
				m_After1L.spriteName = "no_po" + (nowCnt / 10);
				m_After2R.spriteName = "no_po" + (nowCnt % 10);
				// MakePixelPerfect is applied only to sprites that were given a name, and only
				// after the name is set, so each size matches its new sprite.
				m_After2R.MakePixelPerfect();
			}
			m_After1L.MakePixelPerfect();


			// 以前の数字
			if( befCnt < 10 ) {
				// The before value is laid out the other way round, with the ones digit in
				// Before1R and the tens digit in Before2L. So nowCnt 10 shows 1 and 0 on the after
				// side, while befCnt 9 puts no_p9 in Before1R and leaves Before2L empty.
				m_Before1R.spriteName = "no_p" + befCnt;
				m_Before2L.spriteName = "";
			}
			else {
				m_Before2L.spriteName = "no_p" + (befCnt / 10);
				m_Before2L.MakePixelPerfect();
				m_Before1R.spriteName = "no_p" + (befCnt % 10);
			}
			m_Before1R.MakePixelPerfect();
		}

		/// <summary>
		/// 初期化後の開始
		/// </summary>
		public override void Start()
		{
			// 表示を待たせていたのに解除する
			InitializeEnd();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// 初期化待機
			if(!IsInitialize) return;

			// フェード中の場合は更新を行わない
			if(IsPlaying) return;

		}
		
		/// <summary>
		/// 生成処理
		/// </summary>
		/// <param name="sam">更新された侍</param>
		/// <param name="sam_old">更新前の侍</param>
		public IEnumerator Create( cSamurai sam, cSamurai sam_old )
		{
			// Cleared before the yields, so only an OnDestroy that happens during the loads below
			// is seen at the end of Create.
			m_Destroy = false;

			// アトラスの読み込み
			yield return cGameManager.StartCoroutine(sam.loadAtlas(false));

			// リソースマネージャーの取得
			cResourceManager resourceManager = ParentScene.ResourceManager;
			// アセットの取得
			cAssetBundle assetB = resourceManager.Load("UI/Home/UIGradeUp", false);
			// 読み込み完了まで待機
			while(assetB.IsLoading) yield return null;
			// プレハブの生成
			resourceManager.InstantiatePrefabUI(assetB.Object, this, eLayer.UI_Over, string.Empty);
			// リソースの解放
			assetB.Unload(false);

			// Stored only after loading; if OnDestroy ran earlier, ReleaseObj found m_Samurai
			// null, and the atlas loaded above is released by the check below instead.
			m_Samurai		= sam;
			m_Samurai_old	= sam_old;

			// 破棄依頼があった場合 破棄
			if( m_Destroy ) {
				ReleaseObj();
			}
		}
		
		/// <summary>
		/// 強化UI表示
		/// </summary>
		public IEnumerator Execute()
		{
			// 初期化待機
			while(!IsInitialize) yield return null;

			cSoundManager.GetInstance().PlaySE("Home", "se390", false);

			// キューシートの取得
			string cueSheetName = m_Samurai.Data.CueSheetName;
			// The cue sheet must be loaded before PlayVoice below; it is released at the end of
			// Execute.
			yield return cGameManager.StartCoroutine(ParentScene.SoundManager.LoadCueSheet(cueSheetName, false));

			// オブジェクトの初期化
			InitObj();

			cMbCriAtomSource voice = ParentScene.SoundManager.PlayVoice(cueSheetName, "samurai_battle_0017", false);
			if( voice != null ) {
				// AutoDestroy is turned off so the source survives until after Hide, where it is
				// faded out and handed back to automatic destruction.
				voice.AutoDestroy = false;
			}

			Show(0.0f);

			// 演出待ち
			while(IsPlaying) yield return null;


			// 習得したリーダースキルが違っていたらダイアログ表示
			if( m_Samurai.getLeaderSkill() != m_Samurai_old.getLeaderSkill() ) {
				// The dialog appears only when the leader skill differs; the text key is the
				// "learn" one when the old skill was None, and the "change" one otherwise.
				eLeaderSkill ls = m_Samurai.getLeaderSkill();
				cLeaderSkillData ld = GameManager.ParamManager.getLeaderSkillData( ls );
				string leaderskill_name = ld.Name;

				string text = "";
				if( m_Samurai_old.getLeaderSkill() == eLeaderSkill.None ) {
					text = string.Format(Text.Get("GrowthLearnLeaderSkill"), leaderskill_name);
				}
				else {
					text = string.Format(Text.Get("GrowthChangeLeaderSkill"), leaderskill_name);
				}

				SoundManager.PlaySE("se389", false);
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
				                           text,
				                           (int)eTextFlag.Yes);
				// 確認ダイアログ終了待ち
				while (GenericUI.IsShowDialog) yield return null;
			}

			// 習得した真奥義をダイアログ表示
			if ( (m_Samurai.getSamuraiSkill(1) != eSamuraiSkill.None) &&
			    ((m_Samurai_old.getSamuraiSkill(1) == eSamuraiSkill.None)) ) {
				// Shown only when the skill at index 1 went from None to a real skill; a change
				// between two skills that are not None shows nothing.
				eSamuraiSkill ss = m_Samurai.getSamuraiSkill(1);
				cSamuraiSkillData sd = GameManager.ParamManager.getSamuraiSkillData( ss );
				string leaderskill_name = sd.Name;
				
				SoundManager.PlaySE("se389", false);
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
				                           string.Format(Text.Get("GrowthLearnSamuraiSkill"), leaderskill_name),
				                           (int)eTextFlag.Yes);
				// 確認ダイアログ終了待ち
				while (GenericUI.IsShowDialog) yield return null;
			}

			cTapChecker TapChecker = new cTapChecker();

			// First waits until no touch is held, so a touch still down from closing a dialog is
			// not taken as the dismissing tap.
			while ( true ) {
				TapChecker.Update();
				if( TapChecker.Touch == false ) break;
				yield return null;
			}

			while ( true ) {
				TapChecker.Update();
				// Then waits for a new tap or the back button.
				if( TapChecker.Tap == true || BackButton == true ) break;
				yield return null;
			}

			TapChecker = null;

			Hide(0.0f);
			
			// 演出待ち
			while(IsPlaying) yield return null;

			if( voice != null ) {
				// The voice is faded out only after the hide animation has finished.
				voice.StopFade();
				voice.AutoDestroy = true;
				voice = null;
			}
		
			// Released last, after the voice on that cue sheet has been stopped.
			ParentScene.SoundManager.ReleaseCueSheetImmediate(cueSheetName);
		}

		
		/// <summary>
		/// 破棄
		/// </summary>
		public override void OnDestroy()
		{
			// 破棄依頼フラグ
			m_Destroy = true;
			// Setting the flag lets a Create that is still loading release the atlas once it has
			// stored the samurai.
			ReleaseObj();
		}


		/// <summary>
		/// 解放
		/// </summary>
		private void ReleaseObj()
		{
			// Nulling each field after releasing it keeps a second ReleaseObj call, from Create
			// and from OnDestroy, from releasing the same resource twice.
			if ( m_Samurai != null ) {
				m_Samurai.releaseAtlas();
				m_Samurai = null;
			}

			if ( m_EffShdAtlas != null ) {
				m_EffShdAtlas.Release();
				m_EffShdAtlas = null;
			}
		}

		/// <summary>
		/// グレードアップ演出の実行
		/// </summary>
		/// <param name="parent">親シーン</param>
		/// <param name="sam">更新された侍</param>
		/// <param name="sam_old">更新前の侍</param>
		/// <returns>This method returns Coroutine.</returns>
		public static IEnumerator ExecGradeUp(aSceneController parent, cSamurai sam, cSamurai sam_old)
		{
			// UI生成
			cPrefabControllerHomeUIGradeUp gradeup = new cPrefabControllerHomeUIGradeUp(parent);
			// Create must finish before Execute, because Execute and InitObj read m_Samurai and
			// m_Samurai_old.
			yield return cGameManager.StartCoroutine(gradeup.Create(sam, sam_old));

			// UI実行
			yield return cGameManager.StartCoroutine(gradeup.Execute());
			
			// UI破棄
			gradeup.Destroy(true);
		}

		public void PlayTween( bool isIn )
		{
			if( isIn ) {
				// True plays the in animation and false plays the out animation, both without a
				// callback.
				m_AnimTween.Play( (int)cRes.UIInOutAnimIndex.Start, null, false, true );
			}
			else {
				m_AnimTween.Play( (int)cRes.UIInOutAnimIndex.End, null, false, true );
			}
		}
	}
}
