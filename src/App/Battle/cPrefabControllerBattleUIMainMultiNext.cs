/*
 * Controls the circle sprite that marks whose turn is next in multiplayer battles. Awake looks up
 * the "SpriteNext" sprite through the control indexer before ShowInit. Start hides the circle at
 * once. setParentIcon moves the circle under a hex icon and hands that icon the sprite, and
 * changeToStandby swaps the sprite image.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using System;
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// cPrefabControllerBattleUIMainMultiNext
	/// マルチプレイ用の順番待ち表示サークルプレハブのコントローラです。
	/// </summary>
	public class cPrefabControllerBattleUIMainMultiNext : aPrefabController
	{
		// エフェクトサークルのスプライト
		private UISprite m_SpriteNext;

		// 親に設定しているアイコンコントローラ
		private cPrefabControllerCommonUIHexIcon m_ParentIcon;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="parentScene">親のシーンになるシーンコントローラをセットします。</param>
		public cPrefabControllerBattleUIMainMultiNext( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// スプライト情報にアクセスするプロパティです。
		/// </summary>
		public UISprite SpriteNext
		{
			get { return m_SpriteNext; }
		}

		/// <summary>
		/// ダウンキャスト: MonoBehaviourに定義されている関数
		/// </summary>
		public override void OnDestroy()
		{
		}

		/// <summary>
		/// Awake関数です。
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer control_index = Object.GetComponent<cMbUIControlIndexer>();
			m_SpriteNext = control_index.getComponent<UISprite>( "SpriteNext" );

			ShowInit();
		}

		/// <summary>
		/// Start関数です。
		/// </summary>
		public override void Start()
		{
			// Hidden with zero delay at Start, so the circle stays invisible until other code
			// shows it.
			Hide( 0.0f );
			InitializeEnd();
		}

		/// <summary>
		/// Updateです。
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
		}

		/// <summary>
		/// 親となるプレハブアイコンを設定です。
		/// </summary>
		/// <param name="parentIcon"></param>
		public void setParentIcon( cPrefabControllerCommonUIHexIcon parentIcon )
		{
			// Clears the previous icon's sprite reference so that only the newest parent icon
			// holds it; on the first call m_ParentIcon is null and this step is skipped.
			if( m_ParentIcon != null )
			{
				m_ParentIcon.setMultiNext( null );
			}
			m_ParentIcon = parentIcon;
			// parentIcon must not be null, because its Object is used here right after being
			// stored.
			CSTransform.SetParentNoChangeLocalTransform( Object, parentIcon.Object, true );
			parentIcon.setMultiNext( SpriteNext );
		}

		/// <summary>
		/// 次時の待機に変更する
		/// </summary>
		public void changeToStandby()
		{
			m_SpriteNext.spriteName = "bt_command_automarker";
		}

	};

}
