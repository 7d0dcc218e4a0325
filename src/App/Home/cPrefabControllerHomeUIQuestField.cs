/*
 * Shows one quest field plate, whose image and shadow come from a per-field atlas. create records
 * the field type, loads that field's atlas asynchronously, instantiates the plate prefab, and then
 * assigns the atlas's "all" sprite to both the image and the shadow. If starting the atlas load
 * throws, the atlas stays null and the sprites are left as the prefab has them. OnDestroy releases
 * the atlas if one was loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム画面UI [クエスト入口]のフィールドプレート.
	/// </summary>
	public class cPrefabControllerHomeUIQuestField : aPrefabController
	{
		private eFieldType					m_ID;			///< 表示するクエスト地名.
		private UISprite					m_Image;		///< 表示画像.
		private UISprite					m_Shadow;		///< 表示影画像.
		private cUIAtlas					m_Atlas;		///< 表示アトラス.
		private cMbUIInOutAnimationTween	m_Tween;		///< アニメーション.
		
		/// <summary>
		/// 表示するクエスト地名.
		/// </summary>
		public eFieldType ID
		{
			get
			{
				return m_ID;
			}
		}

		/// <summary>
		/// アニメーションを取得する.
		/// </summary>
		public cMbUIInOutAnimationTween Tween
		{
			get
			{
				return m_Tween;
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ.</param>
		public cPrefabControllerHomeUIQuestField(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// 作成.
		/// </summary>
		public IEnumerator create( eFieldType id )
		{
			m_ID = id;

			// クエスト地名アトラス.
			string filename = string.Format("Actor2D/QuestField/No{0:000}/No{1:000}",(int)id,(int)id);
			cResourceManager rm = ParentScene.ResourceManager;
			bool ok = true;
			cMbResourceAsyncLoader sync = null;
			try
			{
				sync = rm.LoadUIAtlasAsync( filename );
			}
			catch
			{
				// A failure to start the load is absorbed, and the plate is built without the
				// field image.
				ok = false;
				m_Atlas = null;
			}
			if( ok == true )
			{
				while( sync.IsLoading == true ) yield return null;
				m_Atlas = sync.UIAtlas;
			}
			// The loader is released once its atlas has been taken; m_Atlas keeps the atlas until
			// OnDestroy.
			if( sync != null )
			{
				sync.Release();
			}

			// プレハブを生成する
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestField" );
			while( ab.IsLoading ) yield return null;
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload(false);

			// By this point Awake has set m_Image and m_Shadow from the instantiated prefab.
			if ( m_Atlas != null )
			{
				m_Image.atlas = m_Atlas.UIAtlas;
				m_Image.spriteName = "all";
				m_Shadow.atlas = m_Atlas.UIAtlas;
				m_Shadow.spriteName = "all";
			}
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public override void OnDestroy()
		{
			// Releases only an atlas that create actually obtained.
			if ( m_Atlas != null )
			{
				m_Atlas.Release();
			}
		}

		/// <summary>
		/// スタート前のレイヤー関係の初期化.
		/// </summary>
		public override void Awake()
		{
			//UI取得.
			cMbUIControlIndexer mbUIIndexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_Image = mbUIIndexer.getGameObject( "Image" ).GetComponent<UISprite>();
			m_Shadow = mbUIIndexer.getGameObject( "Shadow" ).GetComponent<UISprite>();
			m_Tween = mbUIIndexer.getGameObject( "Tween" ).GetComponent<cMbUIInOutAnimationTween>();

			ShowInit();
		}

		/// <summary>
		/// スタート後初回更新前のレイヤーの初期化.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム、ユーザーの操作以外の定期的な処理を実行する.
		/// </summary>
		public override void Update()
		{
			if ( IsInitialize == false )
			{
				return;
			}

			if ( IsPlaying == true )
			{
				return;
			}
		}
	}
}
