/*
 * Builds the command level-up panel. Create instantiates the prefab and attaches it under a given
 * root object. SetCommandDiff clears the grid and fills it with one list item per diff entry, each
 * given a skill button made in bulk beforehand. ShowCommandList and HideCommandList toggle the
 * panel, its items and their buttons together, so they rely on SetCommandDiff having filled
 * m_CommanSkillItems and m_Thumbs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	// 兵法レベルアップUI
	public class cPrefabControllerHomeUICommandLevelUp : aPrefabController
	{
		private UIGrid m_Grid;

		private List<cPrefabControllerHomeUICommandLevelUpListItem> m_CommanSkillItems;
		private App.Common.cPrefabControllerCommonUICommandSkillButton[] m_Thumbs;
		
		/** コンストラクタ */
		public cPrefabControllerHomeUICommandLevelUp( aSceneController parentScene ) : base( parentScene )
		{
		}

		/** 生成 */
		public IEnumerator Create( eLayer layer, GameObject rootObj )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			// バンドルのロード(ローカル)
			cAssetBundle ab = rm.Load( "UI/Home/UICommandLevelUp", false );
			while( ab.IsLoading )
			{
				yield return( null );
			}
			rm.InstantiatePrefabUI( ab.Object , this, layer, string.Empty );
			setRootObject( rootObj );
			ab.Unload( false );
		}

		/// <summary>
		/// Coroutine that rebuilds the list from diffData in order; m_Grid must already be set by
		/// Awake.
		/// </summary>
		public IEnumerator SetCommandDiff( eLayer layer, cSamurai samurai, cCommandSkillDiffData[] diffData, aSceneController parentScene )
		{
			//　取得兵法を一旦すべて削除
			foreach( Transform child in m_Grid.gameObject.transform )
			{
				// Unity's Destroy takes effect at the end of the frame, so iterating the transform
				// is not disturbed, but the old rows still exist until then.
				Destroy( child.gameObject );
			}

			// 兵法ボタン
			m_Thumbs = new cPrefabControllerCommonUICommandSkillButton[diffData.Length];
			// Fills m_Thumbs with one button per diff entry, so button i pairs with diffData[i] in
			// the loop below.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUICommandSkillButton.createArray( ParentScene , m_Thumbs, true, 0.5f, layer));
			
			//　兵法取得リスト作成
			m_CommanSkillItems = new List<cPrefabControllerHomeUICommandLevelUpListItem>();
			for( int i=0; i <diffData.Length; i++)
			{
				cCommandSkillDiffData data = diffData[ i ];
				cPrefabControllerCommonUICommandSkillButton thumb = m_Thumbs[i];

				cPrefabControllerHomeUICommandLevelUpListItem listItem = new cPrefabControllerHomeUICommandLevelUpListItem( parentScene );
				yield return cGameManager.StartCoroutine( listItem.Create(layer , thumb) );
				listItem.setRootObject(m_Grid.gameObject);

				//　兵法取得情報を表示(取得したのが複数ある場合は最初だけ兵法レベルアップ表示する）
				bool dispCommandLevelUp = ( i == 0 );
				listItem.SetData(samurai, data , dispCommandLevelUp );
				m_CommanSkillItems.Add(listItem);
			}
			// Runs once, after every item has been parented to the grid, so the layout includes
			// all rows.
			m_Grid.Reposition();
		}				

		/** 初期化 */
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Grid = indexer.getComponent<UIGrid>( "Grid" );
			
			ShowInit();
		}
		/** 初期化 */
		public override void Start()
		{
			InitializeEnd();
		}
		/** 更新 */
		public override void Update()
		{
			// 初期化まち
			if( IsInitialize == false ){	return;	}
			// 待機中か調べる
			if( IsPlaying == true ){	return;	}
		}

		/// <summary>
		/// Only the panel uses delay; items and buttons are shown at once with zero delay.
		/// </summary>
		public void ShowCommandList( float delay = 0.0f )
		{
			Show( delay );

			foreach( var item in m_CommanSkillItems ){
				//すでにレイアウトはできているはず
				item.Show(0.0f);
			}
			//　兵法アイコンも表示
			m_Thumbs.ForEach( x=>{ x.Show(0.0f); } );
		}

		public void HideCommandList( float delay = 0.0f )
		{
			Hide( delay );

			foreach( var item in m_CommanSkillItems ){
				//すでにレイアウトはできているはず
				item.Hide(0.0f);
			}
			m_Thumbs.ForEach( x=>{ x.Hide(0.0f); } );
		}
	}
}
