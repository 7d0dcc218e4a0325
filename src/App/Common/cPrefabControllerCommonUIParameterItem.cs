/*
 * Shows one parameter row: a name, a signed value with an up or down arrow, an optional drill icon
 * and an animated difference label. Create is a coroutine that loads the UIParameterItem prefab,
 * instantiates it for this controller and then unloads the asset. ShowItem waits until
 * initialization has finished before showing the row. SetParameter fills the row from an immutable
 * ParameterItemData, and ShowDiff adds a gain label for a before and after pair. ParameterItemData
 * holds the name and value that the row displays.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using Samurai.UI;

//========================================
// カスタム
//----------------------------------------
// UI： パラメータ1つ
//========================================
namespace Samurai.App.Common
{
	/// <summary>
	/// パラメータを表示する
	/// </summary>
	public class cPrefabControllerCommonUIParameterItem : aPrefabController
	{
		//------------------------------
		// 内部変数
		//------------------------------
		private UISprite			m_Increase;
		private UISprite			m_Decrease;
		private UILabel				m_Value;
		private UILabel				m_Name;
		private UISprite			m_Drill;
		private UILabel				m_DiffLabel;
		private GameObject			m_DiffObj;
		private ParameterItemData	m_Data;

		//------------------------------
		// プロパティ
		//------------------------------
		/// <summary>
		/// 名前を取得
		/// </summary>
		public string Name
		{
			get{
				// Gives an empty string instead of failing when no data has been set.
				if( m_Data == null ){ return string.Empty; }
				return m_Data.Name;
			}
		}

		//------------------------------
		// public
		//------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerCommonUIParameterItem( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 最初の呼び出し
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer indexer	= Object.GetComponent<cMbUIControlIndexer>();
			m_Increase	= indexer.getComponent< UISprite >( "Increase" );
			m_Decrease	= indexer.getComponent< UISprite >( "Decrease" );
			m_Value		= indexer.getComponent< UILabel  >( "Value"    );
			m_Name		= indexer.getComponent< UILabel  >( "Name"     );
			m_Drill		= indexer.getComponent< UISprite  >( "Drill"     );
			m_DiffLabel	= indexer.getComponent< UILabel  >( "Diff"     );
			// The Diff child is looked up twice: its label takes the text, and its object is
			// passed to the change animation.
			m_DiffObj	= indexer.getGameObject( "Diff"     );

			ShowInit();
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create()
		{
			cResourceManager resMan		= ParentScene.ResourceManager;
			cAssetBundle prefab	= resMan.Load( "UI/Common/UIParameterItem", false );
			// Polls once per frame until the asset has loaded.
			while( prefab.IsLoading ){ yield return null; }

			resMan.InstantiatePrefabUI( prefab.Object, this, eLayer.Generic, string.Empty );
			prefab.Unload( false );
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <returns></returns>
		public IEnumerator ShowItem()
		{
			// IsInitialize becomes true once Start has called InitializeEnd, so the row is shown
			// only after that.
			while( !IsInitialize ){ yield return null; }
			Show( 0.0f );
		}

		/// <summary>
		/// パラメータを設定
		/// </summary>
		/// <param name="data">表示データ</param>
		/// <param name="isDrill">ドリルアイコンを表示するか</param>
		public void SetParameter( ParameterItemData data, bool isDrill )
		{
			m_Data = data;
			// The drill icon follows isDrill even when data is null.
			CSTransform.SetSafeActive( m_Drill.gameObject, isDrill );
			CSTransform.SetSafeActive( m_Name.gameObject, ( m_Data != null ) );
			CSTransform.SetSafeActive( m_Value.gameObject, ( m_Data != null ) );
			// With null data, the name, value and both arrows are hidden, and m_Data stays null,
			// which makes Name return an empty string.
			if( m_Data == null ) {
				CSTransform.SetSafeActive( m_Increase.gameObject, false );
				CSTransform.SetSafeActive( m_Decrease.gameObject, false );
				return;
			}

			m_Name.text = m_Data.Name;
			// Only values above zero get the plus prefix and the Increase arrow; zero and
			// negatives show the bare number with the Decrease arrow. So 5 shows the prefix before
			// "5", and 0 shows "0" with a down arrow.
			if( m_Data.Value > 0 ) {
				m_Value.text = Text.Get("HomeWeaponDetailPlus")+m_Data.Value.ToString();
				CSTransform.SetSafeActive( m_Increase.gameObject, true );
				CSTransform.SetSafeActive( m_Decrease.gameObject, false );
			}else{
				m_Value.text = m_Data.Value.ToString();
				CSTransform.SetSafeActive( m_Increase.gameObject, false );
				CSTransform.SetSafeActive( m_Decrease.gameObject, true );
			}
		}

		public void ShowDiff(int before,int after){
			// Only a rise is shown: before 10 and after 14 formats 4, while an equal or lower
			// value leaves the label as it was.
			if(m_Data == null || before >= after){ return ; }
			m_DiffLabel.text = string.Format(Text.Get("HomeWeaponDetailDiff"),after - before );
			Utility.setupParamChangeObjAnimation(m_DiffObj);
		}


		//------------------------------
		// protected
		//------------------------------
		/// <summary>
		/// 描画前処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }
		}
	}

	/// <summary>
	/// ParameterItemで表示するためのデータ
	/// </summary>
	public class ParameterItemData
	{
		private string	m_Name;
		private int		m_Value;

		/// <summary>
		/// 名前
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// 値
		/// </summary>
		public int Value { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">名前</param>
		/// <param name="value">値</param>
		public ParameterItemData( string name, int value )
		{
			// Both values are set only here and cannot change afterwards.
			Name = name;
			Value = value;
		}
	}
}
