/*
 * Asks the player to confirm a weapon change for a samurai. It shows a status window for the
 * weapon currently held next to one for the candidate weapon, with an arrow between them.
 * ExecConfirm runs the whole lifecycle: Create instantiates the dialog and builds the item windows
 * from one shared bundle, Execute shows everything and waits, ReleaseAtlas frees the windows'
 * images, and the result reaches the callback after Destroy. Update fills m_Input through
 * checkButton each frame, Execute polls it, and detail popups can be opened from either window
 * while waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
public class cPrefabControllerHomeUIUnitEquipChangeConfirmDlg : aPrefabController {
	////////////////////////////////////////////////////////////////////////
	//
	// 定義
	//
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 入力
	/// </summary>
	private enum eInput {
		None,		// 未定義
		OK,			// OK
		Cancel,		// キャンセル
	}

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
	cWeapon m_Weapon;		// 装着武器
	cPrefabControllerHomeUIUnitEquipChangeConfirmItem m_ItemCurrent;
	cPrefabControllerHomeUIUnitEquipChangeConfirmItem m_ItemAfter;

	//-------------------------------------------------------------
	// UI
	//-------------------------------------------------------------
	private cMbUIControlIndexer		m_Indexer = null;
	private cMbUIControlButton		m_BtnOk = null;
	private cMbUIControlButton		m_BtnCancel = null;
	private GameObject				m_Arrow;
	private UIGrid					m_WindowGrid;
	private UILabel					m_DlgText;
	private cMbUISimpleScaleAnim m_SimpleScale;

	/// <summary>
	/// OnDestroy sets this flag, and Create checks it after loading so that a dialog destroyed
	/// mid-creation does not go on to build item windows.
	/// </summary>
	private bool					m_Destroy = false;

	//-------------------------------------------------------------
	// ボタン入力状態
	//-------------------------------------------------------------
	private eInput		m_Input;

	//-------------------------------------------------------------
	// 戻り値
	//-------------------------------------------------------------
	private bool		m_confirm = false;

	////////////////////////////////////////////////////////////////////////
	// controller の基本処理
	//---------------------------------------------------------------------
	// コンストラクタ
	//---------------------------------------------------------------------
	public cPrefabControllerHomeUIUnitEquipChangeConfirmDlg( aSceneController parentScene)
		: base( parentScene ){
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 初期化１(Scene.Start()より呼ばれるがタイミングはずらせる)
	//---------------------------------------------------------------------
	public override void Awake(){
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

		m_WindowGrid = m_Indexer.getComponent<UIGrid>( "InfoGrid" );
		m_BtnOk = m_Indexer.getComponent<cMbUIControlButton>( "BtnDecide" );
		m_BtnCancel  = m_Indexer.getComponent<cMbUIControlButton>( "BtnClose" );
		m_Arrow  = m_Indexer.getGameObject( "Arrow" );
		m_DlgText = m_Indexer.getComponent<UILabel>( "DlgText" );
		m_SimpleScale = m_Indexer.getComponent<cMbUISimpleScaleAnim>("SimpleScale");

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
		// m_Input is reset every frame, so Execute sees a press only until the next Update. OK is
		// checked first and wins over cancel or back in the same frame.
		m_Input = eInput.None;

		if( m_BtnOk.SafeCheckTap() ){
			m_Input = eInput.OK;
		} else if( m_BtnCancel.SafeCheckTap() || BackButton ){
			m_Input = eInput.Cancel;
		}
	}

	////////////////////////////////////////////////////////////////////////
	// ダイアログ呼び出し制御
	//---------------------------------------------------------------------
	// 生成
	//---------------------------------------------------------------------
	public IEnumerator Create( cSamurai sam, cWeapon wep, eLayer layer = eLayer.UI ) {
		m_Samurai = sam;
		m_Weapon = wep;
		//---------------------------------------------------------------------
		// ダイアログプレハブ準備
		//---------------------------------------------------------------------
		cResourceManager rm = ParentScene.ResourceManager;

		cAssetBundle ab = null;
		ab = rm.Load( "UI/Home/UIUnitEquipChangeConfirmDlg" );

		while( ab.IsLoading ){
			yield return null;
		}

		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload();

		// Both item windows share this bundle. It is not awaited here because each window's Create
		// waits for it, and it is unloaded only after both windows exist.
		ab = rm.Load( "UI/Common/UIItemInfoPopupWeapon" );

		if(m_Destroy){
			ReleaseObject(m_ItemCurrent);
			ReleaseObject(m_ItemAfter);
		}
		else{
			// The current-weapon window is built only when the samurai holds a weapon. Passing
			// null makes that window show the samurai's present weapon instead of a candidate.
			if(m_Samurai.getWeapon() != null){
				yield return cGameManager.StartCoroutine(CreateItemWindow(ab, null, layer, item => m_ItemCurrent = item));	// 装備を外した時
			}
			yield return cGameManager.StartCoroutine(CreateItemWindow(ab, m_Weapon, layer, item => m_ItemAfter = item));						// 装備をした時
		}

		// The samurai's name is the only argument given to the format string.
		m_DlgText.text = string.Format(Text.Get("CommonKunoichiDetailEquip"), m_Samurai.Name);

		ab.Unload();
	}

	/// <summary>
	/// アイテムウインドウの生成
	/// </summary>
	/// <param name="ab">アイテムウインドウのアセットバンドル</param>
	/// <param name="weapon">武器</param>
	/// <param name="layer">表示レイヤー</param>
	/// <param name="callback">生成完了時に呼ばれるコールバック・インスタンスを受け取る</param>
	/// <returns></returns>
	private IEnumerator CreateItemWindow(cAssetBundle ab, cWeapon weapon, eLayer layer, Action<cPrefabControllerHomeUIUnitEquipChangeConfirmItem> callback)
	{
		// The window is handed back through a callback because C# iterator methods cannot take ref
		// or out parameters. Parenting it under the info grid lets ShowItem's Reposition arrange
		// it.
		var item = new cPrefabControllerHomeUIUnitEquipChangeConfirmItem(ParentScene);
		yield return item.Create(ab, m_Samurai, weapon, layer);
		item.setRootObject(m_WindowGrid.gameObject, true, true);
		callback(item);
	}

	private void ReleaseObject(aPrefabController item)
	{
		// A null argument is ignored, so windows that were never created are skipped.
		if(item != null)
		{
			item.Destroy();
			item = null;
		}
	}

	public override void OnDestroy(){
		ReleaseObject(m_ItemCurrent);
		ReleaseObject(m_ItemAfter);
		m_Destroy = true;
	}

	////////////////////////////////////////////////////////////////////////
	// 表示ごとの制御
	//---------------------------------------------------------------------
	// ダイアログ実行
	//---------------------------------------------------------------------
	public IEnumerator Execute(){
		// InitializeEnd runs in Start, which follows the instantiation done in Create, so this
		// waits until Create has placed the prefab.
		while( IsInitialize == false ){
			yield return null;
		}

		// ダイアログの表示
		Show(0);
		ShowItem();
		m_SimpleScale.Show();
		SoundManager.PlaySE( "se009" );

		// 入力待ち
		while( true ){
			// Yielding before the checks means input is read starting from the frame after the
			// dialog is shown.
			yield return null;

			if( m_Input == eInput.OK ){
				m_confirm = true;
				// A serial of 0 is skipped. The extra sound plays only when the weapon is recorded
				// as equipped on a samurai other than the one receiving it.
				uint sam_serial = m_Weapon.GetEquipSamuraiSerial;
				if (sam_serial != 0 && sam_serial != m_Samurai.Serial) {
					SoundManager.PlaySE( "se003" );
				}
				break;
			}

			if( m_Input == eInput.Cancel ){
				m_confirm = false;
				SoundManager.PlaySE( "se003" );
				break;
			}

			// At most one popup opens per frame, in this priority order, and polling resumes only
			// after that popup's coroutine ends. The current window's popups use the samurai's
			// present weapon; the candidate window's popups use m_Weapon.
			if(m_ItemCurrent != null && m_ItemCurrent.PressSpecial)
			{
				yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(m_Samurai.getWeapon(), ParentScene, eLayer.UI_Over);
			}
			else if(m_ItemAfter != null && m_ItemAfter.PressSpecial)
			{
				yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(m_Weapon, ParentScene, eLayer.UI_Over);
			}
			else if(m_ItemCurrent != null && m_ItemCurrent.PressPersonal)
			{
				yield return cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(m_Samurai.getWeapon(), ParentScene, eLayer.UI_Over);
			}
			else if(m_ItemAfter != null && m_ItemAfter.PressPersonal)
			{
				yield return cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(m_Weapon, ParentScene, eLayer.UI_Over);
			}
		}

		// ダイアログの非表示
		Hide(0);
		m_SimpleScale.Hide();
	}

	/// <summary>
	/// ダイアログを呼んだときの返り値
	/// </summary>
	public bool Confirm{
		get{ return m_confirm; }
	}

	/// <summary>
	/// 装備変更確認ダイアログの実行
	/// </summary>
	/// <param name="sam">The sam.</param>
	/// <param name="proc">実行結果を受け取るコールバック</param>
	/// <returns></returns>
	public static IEnumerator ExecConfirm( aSceneController Parent, cSamurai sam, cWeapon wep, dReturn proc ){

		bool ret = false;

		// ダイアログの生成
		var Dialog = new cPrefabControllerHomeUIUnitEquipChangeConfirmDlg( Parent );
		// The dialog is placed on UI_Over. The steps run strictly in order: create, wait for
		// initialization, execute, read the result, wait for the hide animation, release atlases
		// and destroy. Only then is proc called, so the callback runs with the dialog already
		// gone.
		yield return Dialog.Create( sam, wep, eLayer.UI_Over );
		while(!Dialog.IsInitialize){yield return null;}

		// ダイアログの実行
		yield return Dialog.Execute();
		ret = Dialog.Confirm;

		// ダイアログ演出終了待ち
		while(Dialog.IsPlaying){yield return null;}

		// 画像の開放
		yield return Dialog.ReleaseAtlas();

		// ダイアログの削除
		Dialog.Destroy();

		proc( ret );
	}

	public void ShowItem()
	{
		// The arrow is shown only when there is a current-weapon window; with no weapon held, the
		// candidate window appears alone.
		if(m_ItemCurrent != null)
		{
			m_ItemCurrent.Show(0);
			CSTransform.SetSafeActive(m_Arrow, true);
		}
		else
		{
			CSTransform.SetSafeActive(m_Arrow, false);
		}
		m_ItemAfter.Show(0);
		// Reposition runs after the windows are shown, so the grid lays out the windows that are
		// now visible.
		m_WindowGrid.Reposition();
	}

	public IEnumerator ReleaseAtlas(){
		// Both windows' release coroutines are pooled and stepped together by cCoroutine.Run until
		// it returns false, rather than being run one after the other.
		ArrayList corList = new ArrayList();
		if(m_ItemCurrent != null){
			cCoroutine.Pool(m_ItemCurrent.ReleaseAtlas(), corList);
		}
		if(m_ItemAfter != null){
			cCoroutine.Pool(m_ItemAfter.ReleaseAtlas(), corList);
		}
		while( cCoroutine.Run( corList, 50 ) ){
			yield return null;
		}
	}
}
}//NameSpace
