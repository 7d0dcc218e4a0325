/*
 * Builds one weapon status window for the equip-change dialog. It compares a samurai's current
 * weapon with a candidate and offers a popup with weapon effect details. Create works on a new
 * samurai object and, when a candidate is given, a new weapon object with Equip cleared. It then
 * instantiates the prefab from a bundle supplied by the caller and calls Apply to fill the status
 * view. The parent dialog polls PressSpecial and PressPersonal to open its own popups, while
 * Update opens the effect popup itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
public class cPrefabControllerHomeUIUnitEquipChangeConfirmItem : aPrefabController {
	////////////////////////////////////////////////////////////////////////
	//
	// メンバー変数
	//
	////////////////////////////////////////////////////////////////////////

	//-------------------------------------------------------------
	// メンバー
	//-------------------------------------------------------------
	cSamurai m_SamuraiCurrent;/// <summary>現在のサムライ</summary>
	cSamurai m_SamuraiCopy;	// サムライデータコピー
	cWeapon m_WeaponCopy;	// 装着武器コピー
	cMbUICommonWeaponStatus m_mbWeaponStatus;//< ステータス表示
	/// <summary>
	/// These forward the status component's button state, which the parent dialog polls every
	/// frame.
	/// </summary>
	public bool PressSpecial { get { return m_mbWeaponStatus.PressSpecial;}}
	public bool PressPersonal { get { return m_mbWeaponStatus.PressPersonalSamuraiList;}}

	//-------------------------------------------------------------
	// UI
	//-------------------------------------------------------------
	private cMbUIControlIndexer		m_Indexer = null;

	private cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup;
	
	////////////////////////////////////////////////////////////////////////
	// controller の基本処理
	//---------------------------------------------------------------------
	// コンストラクタ
	//---------------------------------------------------------------------
	public cPrefabControllerHomeUIUnitEquipChangeConfirmItem( aSceneController parentScene)
		: base( parentScene ){
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 初期化１(Scene.Start()より呼ばれるがタイミングはずらせる)
	//---------------------------------------------------------------------
	public override void Awake(){
		m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
		m_mbWeaponStatus = m_Indexer.getComponent<cMbUICommonWeaponStatus>( "mbWeaponStatus" );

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
		if(m_mbWeaponStatus.PressWeaponEffect == true)
		{
			// The popup is moved to the world origin before it is shown, wherever this window sits
			// in the grid.
			m_EffectPopup.Object.transform.position = Vector3.zero;
			m_EffectPopup.ShowEffectPopup();
		}
	}

	/// <summary>
	/// [private] 表示設定
	/// </summary>
	private void Apply() {
		cWeapon weaponCurrent = m_SamuraiCurrent.getWeapon();
		cWeapon weaponAfter = m_SamuraiCopy.getWeapon();

			// The effect popup describes the candidate when one was given and otherwise the
			// current weapon. If neither exists, Apply sets nothing.
			cWeapon weaponPost = weaponCurrent;
			if(m_WeaponCopy != null){
				weaponPost = m_WeaponCopy;
			}
			if(weaponPost != null)
			{
				m_EffectPopup.SetEffectInfo(weaponPost);
				// The status view compares the copy's weapon against the samurai's current weapon,
				// then shows the difference.
				m_mbWeaponStatus.SetWeapon(weaponAfter, weaponCurrent);
				m_mbWeaponStatus.ShowDiff();
			}
	}
	////////////////////////////////////////////////////////////////////////

	public IEnumerator Create(cAssetBundle ab, cSamurai sam, cWeapon weapon, eLayer layer = eLayer.UI) {
		//---------------------------------------------------------------------
		// ダイアログプレハブ準備
		//---------------------------------------------------------------------
		cResourceManager rm =  ParentScene.ResourceManager;

		// The effect popup is created before the prefab is instantiated, so it already exists when
		// Awake and Update run.
		m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup(ParentScene);
		yield return cGameManager.StartCoroutine(m_EffectPopup.Create(eLayer.UI));

		m_SamuraiCurrent = sam;
		if(weapon == null){
			m_SamuraiCopy = new cSamurai(sam , false);							// サムライデータ作製 可視化領域の関係で、全身できなくなったので、詳細でやるようにする
			m_WeaponCopy = null;
		}
		else{															// 今回装着したい武器あり
			// The Equip flag and setWeapon act on the newly constructed objects, not on the sam
			// and weapon passed in.
			m_SamuraiCopy = new cSamurai(sam , true);							// サムライデータ作製
			m_WeaponCopy = new cWeapon(weapon);													// 今回装着武器複製作製
			m_WeaponCopy.Equip = false;																// 装着情報を切る
			m_SamuraiCopy.setWeapon(m_WeaponCopy);												// サムライ変数に格納
		}

		// The caller starts the bundle load and may still be waiting on it; the caller also
		// unloads it once all windows are built.
		while( ab.IsLoading ){
			yield return null;
		}

		rm.InstantiatePrefabUI( ab.Object, this, layer );

		// Prefab creation, weapon assignment and atlas loading for the status component must
		// finish before Apply, which adds the comparison and difference on top.
		yield return m_mbWeaponStatus.CreatePrefabs(this, layer);
		m_mbWeaponStatus.SetWeapon(m_SamuraiCopy.getWeapon());
		yield return m_mbWeaponStatus.LoadAtlas();
		CSTransform.SetParentAndResetTransform(m_EffectPopup.Object, Object);

		Apply();
	}

	public override void OnDestroy()
	{
		if(m_EffectPopup != null)
		{
			m_EffectPopup.Destroy();
			m_EffectPopup = null;
		}
	}

	public IEnumerator ReleaseAtlas(){
		// The parent dialog pools this coroutine together with the other window's release.
		yield return m_mbWeaponStatus.ReleaseAtlas();
	}
}
}//NameSpace
