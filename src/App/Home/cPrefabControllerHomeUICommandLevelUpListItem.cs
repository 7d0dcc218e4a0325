/*
 * Controls one row of the command level-up list. Create instantiates the row prefab and keeps the
 * skill button passed in by the parent panel. SetData fills the name and level labels from a diff
 * entry, moves the button under the row's icon anchor and toggles the level-up marker. SetData
 * relies on both Create and Awake having run, since it uses the stored button and the labels found
 * in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	// 兵法レベルアップUIのリスト項目
	public class cPrefabControllerHomeUICommandLevelUpListItem : aPrefabController
	{
		private UILabel m_CommandName;
		private UILabel m_CommandLevel;

		private GameObject m_IconParent;
		private GameObject m_CommandLevelUp;

		private cPrefabControllerCommonUICommandSkillButton m_Thumb;
		
		/** コンストラクタ */
		public cPrefabControllerHomeUICommandLevelUpListItem( aSceneController parentScene ) : base( parentScene )
		{
		}

		/** 生成 */
		public IEnumerator Create( eLayer layer, cPrefabControllerCommonUICommandSkillButton thumb )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			// バンドルのロード(ローカル)
			cAssetBundle ab = rm.Load( "UI/Home/UICommandLevelUpListItem", false );
			while( ab.IsLoading )
			{
				yield return( null );
			}
			rm.InstantiatePrefabUI( ab.Object , this, layer, string.Empty );
			// The button is owned by the parent panel's array; this row only keeps a reference to
			// it and positions it.
			m_Thumb = thumb;
			ab.Unload( false );
		}

		public void SetData( cSamurai samurai, cCommandSkillDiffData diffData, bool dispCommandLevelUp )
		{
			// The command's name and button data come from the shared parameter manager, looked up
			// by the diff's CommandID.
			cCommandActionData action = cGameManager.GetInstance().ParamManager.getCommandActionData( diffData.CommandID );
			m_Thumb.SetCommandData(samurai, action, diffData.CommandIndex, -1, false, false, true, false, false );
			
			m_CommandName.text = action.Name;
			// The before and after levels are passed as the first and second format arguments to
			// the localized ComposeCommandLevelUp text.
			m_CommandLevel.text = string.Format(
					Text.Get("ComposeCommandLevelUp")
					, diffData.BeforeLevel, diffData.AfterLevel
					);
			
			// 取得兵法アイコンの親を登録
			m_Thumb.setRootObject( m_IconParent );

			// The level-up marker is visible only when dispCommandLevelUp is true, which the
			// parent panel passes for the first row alone.
			CSTransform.SetSafeActive( m_CommandLevelUp , dispCommandLevelUp );
		}

		/** 初期化 */
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_CommandName = indexer.getComponent<UILabel>( "CommandName" );
			m_CommandLevel = indexer.getComponent<UILabel>( "CommandLevel" );
			m_IconParent = indexer.getGameObject( "IconParent" );
			m_CommandLevelUp = indexer.getGameObject( "CommandLevelUp" );
			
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
	}
}
