/*
 * Asks for a yes/no confirmation while showing two samurai side by side: the one passed as old in
 * the first slot and the one passed as sam in the second, each with its name. ExecConfirm runs
 * Create, which instantiates the prefab, builds both thumbnails and fills the names through Apply.
 * It then runs Execute, which shows the dialog and waits until checkButton latches m_Exit, and
 * finally destroys the dialog and passes the choice to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
public class cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg : aPrefabController {
	////////////////////////////////////////////////////////////////////////
	//
	// 定義
	//
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// [Delegate] ダイアログを呼んだときの返り値を返すためのDelegate
	/// </summary>
	/// <param name="ret">返り値</param>
	public delegate void dReturn( bool ret );

	////////////////////////////////////////////////////////////////////////
	//
	// メンバー変数
	//
	////////////////////////////////////////////////////////////////////////

	//-------------------------------------------------------------
	// メンバー
	//-------------------------------------------------------------
	cSamurai m_Samurai;		// サムライ
	cSamurai m_SamuraiOld;	// 元サムライ
	private cMbUIControlIndexer		m_Indexer = null;
	private UILabel					m_Name1;
	private UILabel					m_Name2;
	private cMbUIControlButton		m_BtnNo = null;
	private cMbUIControlButton		m_BtnYes = null;
	/// <summary>
	/// Index 0 holds the anchor and thumbnail for the old samurai and index 1 those for the new
	/// one; both arrays have exactly two slots.
	/// </summary>
	private GameObject[]		m_Thumb = new GameObject[2];
	cPrefabControllerCommonSamuraiThumb[]	m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[2];
	/// <summary>
	/// checkButton latches this flag and only Execute resets it, so once set it stays set until the
	/// next Execute.
	/// </summary>
	private bool					m_Exit = false;
	private bool					m_Destroy = false;
	//-------------------------------------------------------------
	// 戻り値
	//-------------------------------------------------------------
	private bool		m_confirm = false;

	////////////////////////////////////////////////////////////////////////
	// controller の基本処理
	//---------------------------------------------------------------------
	// コンストラクタ
	//---------------------------------------------------------------------
	public cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg( aSceneController parentScene )
		: base( parentScene ){
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 初期化１(Scene.Start()より呼ばれるがタイミングはずらせる)
	//---------------------------------------------------------------------
	public override void Awake(){
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

		m_Name1 = m_Indexer.getComponent<UILabel>( "Name1" );
		m_Name2 = m_Indexer.getComponent<UILabel>( "Name2" );
		m_BtnNo = m_Indexer.getComponent<cMbUIControlButton>( "BtnNo" );
		m_BtnYes = m_Indexer.getComponent<cMbUIControlButton>( "BtnYes" );
		m_Thumb[0] = m_Indexer.getGameObject( "Thumb1" );
		m_Thumb[1] = m_Indexer.getGameObject( "Thumb2" );
		m_Exit = false;

		ShowInit();
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 初期化２(Scene.Start()の直後に呼ばれる)
	//---------------------------------------------------------------------
	public override void Start(){
		InitializeEnd();
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 状態更新
	//---------------------------------------------------------------------
	public override void Update(){
		if( !IsInitialize ){
			// 初期化終了待ち
			return;
		}

		if( IsPlaying ){
			// 演出中
			return;
		}

		// ボタンチェック
		checkButton();
	}

	//---------------------------------------------------------------------
	// [private]
	// 入力状態更新
	//---------------------------------------------------------------------
	void checkButton(){
		// This repeats Update's guards and also requires the dialog to be shown, so taps before
		// Show are ignored.
		if( !IsInitialize || !IsShow || IsPlaying ){
			return;
		}

		// 主ボタン
		if(( m_BtnNo.State == eBtnState.Release ) || BackButton) {
			m_Exit = true;
			m_confirm = false;
		}
		// Yes is checked after No, so if both register in the same frame the result is true.
		if(( m_BtnYes.State == eBtnState.Release )){
			m_Exit = true;
			m_confirm = true;
		}
	}

	////////////////////////////////////////////////////////////////////////
	// ダイアログ呼び出し制御
	//---------------------------------------------------------------------
	// 生成
	//---------------------------------------------------------------------
	public IEnumerator Create( cSamurai sam, cSamurai old ) {
		m_Samurai = sam;
		m_SamuraiOld = old;
		//---------------------------------------------------------------------
		// ダイアログプレハブ準備
		//---------------------------------------------------------------------
		cResourceManager rm = ParentScene.ResourceManager;

		cAssetBundle ab = null;
		ab = rm.Load( "UI/Home/UIUnitEquipDisarmConfirmDlg" );

		while( ab.IsLoading ){
			yield return null;
		}

		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
		ab.Unload();

		// Each thumbnail is created on the UI layer, then parented under its anchor with local
		// position and scale reset so it sits at the anchor's origin at unit scale.
		for(int i = 0;i < 2;i++){
			m_SamuraiThumb[i] = new cPrefabControllerCommonSamuraiThumb( ParentScene );
			yield return cGameManager.StartCoroutine( m_SamuraiThumb[i].create( eLayer.UI )); 

			GameObject thumbObject = m_SamuraiThumb[i].Object;
			CSTransform.SetParent( thumbObject, m_Thumb[i]);
			thumbObject.transform.localPosition = Vector3.zero;
			thumbObject.transform.localScale = Vector3.one;
		}

		m_SamuraiThumb[0].setSamurai(m_SamuraiOld, eSamuraiThumbType.Full);	// 存在表示
		m_SamuraiThumb[0].setButtonMode( eBtnInputMode.NoInput );			// 入力無し
		// The atlases load one after the other; names and visibility are applied only after both
		// have loaded.
		yield return cGameManager.StartCoroutine( m_SamuraiThumb[0].loadAtlas());

		m_SamuraiThumb[1].setSamurai(m_Samurai, eSamuraiThumbType.Full);	// 存在表示
		m_SamuraiThumb[1].setButtonMode( eBtnInputMode.NoInput );			// 入力無し
		yield return cGameManager.StartCoroutine( m_SamuraiThumb[1].loadAtlas());

		// If OnDestroy ran during loading, the thumbnails are released instead of shown. Otherwise
		// one frame passes before Apply, which gives the thumbnails time to finish initializing.
		if(m_Destroy){
			ReleaseObject();
		}
		else{
			yield return null;
			Apply();
		}
	}

	/// <summary>
	/// 解放
	/// </summary>
	private void ReleaseObject(){
		for(int i = 0;i < m_SamuraiThumb.Length;i++){
			m_SamuraiThumb[i].Destroy();
			m_SamuraiThumb[i] = null;
		}
		// Setting this flag means a Create that is still running will release the thumbnails
		// rather than show them.
		m_Destroy = true;
	}

	public override void OnDestroy(){
		ReleaseObject();
	}

	////////////////////////////////////////////////////////////////////////
	// 表示ごとの制御
	//---------------------------------------------------------------------
	// ダイアログ実行
	//---------------------------------------------------------------------
	public IEnumerator Execute(){
		// The flag is cleared before waiting so that a choice from an earlier run does not end
		// this one immediately.
		m_Exit = false;
		while( IsInitialize == false ){
			yield return null;
		}

		// ダイアログの表示
		Show(0);

		// 入力待ち
		while( true ){
			if( m_Exit ){
				break;
			}
			yield return null;
		}

		// ダイアログの非表示
		Hide(0);
	}

	/// <summary>
	/// [private] 表示設定
	/// </summary>
	private void Apply() {
		// If any thumbnail is not yet initialized, Apply returns without setting names or showing
		// anything.
		foreach( cPrefabControllerCommonSamuraiThumb Thumb in m_SamuraiThumb ){
			if(!Thumb.IsInitialize){
				return;
			}
		}

		m_Name1.text = m_SamuraiOld.Name;
		m_Name2.text = m_Samurai.Name;
		// The dialog object itself is activated, and then each thumbnail is shown.
		CSTransform.SetSafeActive(Object, true);
		foreach( cPrefabControllerCommonSamuraiThumb Thumb in m_SamuraiThumb ){
			Thumb.Show(0);
		}
	}

	/// <summary>
	/// ダイアログを呼んだときの返り値
	/// </summary>
	public bool Confirm{
		get{ return m_confirm; }
	}

	/// <summary>
	/// 装備解除確認ダイアログの実行
	/// </summary>
	/// <param name="sam">The sam.</param>
	/// <param name="proc">実行結果を受け取るコールバック</param>
	/// <returns></returns>
	public static IEnumerator ExecConfirm( aSceneController Parent, cSamurai sam, cSamurai samOwn, dReturn proc ){
		bool ret = false;

		// ダイアログの生成
		var Dialog = new cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg( Parent );
		// Create and Execute run as started coroutines and are awaited in turn. The result is read
		// before the hide animation finishes, and proc is called only after Destroy.
		yield return cGameManager.StartCoroutine( Dialog.Create( sam, samOwn ));
		while(!Dialog.IsInitialize){yield return null;}

		// ダイアログの実行
		yield return cGameManager.StartCoroutine( Dialog.Execute());
		ret = Dialog.Confirm;

		// ダイアログ演出終了待ち
		while(Dialog.IsPlaying){yield return null;}

		// ダイアログの削除
		Dialog.Destroy();

		proc( ret );
	}
}
}//NameSpace
