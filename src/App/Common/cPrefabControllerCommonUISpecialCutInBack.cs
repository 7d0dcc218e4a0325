/*
 * Plays a cut-in background animation that can carry a samurai's status image. Create loads the
 * samurai's atlas before instantiating the prefab, so that Awake can put that atlas on the chara
 * sprite. Show arms the animation, Update starts the in/out tween once and then watches it, and
 * IsFinished reports when it has stopped. OnDestroy detaches the atlas from the sprite and
 * releases it.
 */
using System.Collections;
using Samurai.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUISpecialCutInBack : aPrefabController
	{
		//-------------------------------------------------------
		// ＦＩＥＬＤ
		//-------------------------------------------------------
		private cSamurai	m_Samurai = null;
		private bool		m_Finished = false;
		private UISprite m_Figure = null;
		private bool		m_Started = false;
		private bool		m_play = false;
		private cMbUIInOutAnimationTween m_tweener;

		//-------------------------------------------------------
		// ＰＵＢＬＩＣ
		//-------------------------------------------------------
		public cPrefabControllerCommonUISpecialCutInBack( aSceneController parentScene ) : base( parentScene ){}
		/// <summary>
		/// A null chr is allowed; the prefab is still created, just without a samurai image or
		/// atlas.
		/// </summary>
		public IEnumerator Create( cSamurai chr )
		{
			if(chr != null)
			{
				m_Samurai = chr;
				yield return cGameManager.StartCoroutine( chr.loadAtlas(false) );
			}
		 	cResourceManager rm = ParentScene.ResourceManager;
			var ab = rm.Load("UI/Common/UICutIn_back");
			while(ab.IsLoading) {yield return null;}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload();
			if(chr != null)
				Debug.Log ("Create:samurai:" + chr.Data.Name);
		}
		
		public override void OnDestroy()
		{
			// The sprite's atlas reference is cleared before the atlas is released, so the sprite
			// is not left pointing at it.
			if( m_Samurai != null )
			{
				// 所有権の移譲がなんかヤバイ
				m_Figure.atlas = null;
				m_Samurai.releaseAtlas();
				m_Samurai = null;
			}
		}

		public override void Show( float delay = 0.0f )
		{
			base.Show(delay);
			m_Finished = false;
			m_Started = true;
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>() ;
			m_Figure = indexer.getComponent<UISprite>( "chara") ;

			// 武将.
			string atlasName = "status";
			if( m_Samurai != null )
			{
				// The sprite is sized to the atlas entry's own dimensions, with the aspect source
				// set to Free so width and height can be set independently.
				Vector2 size = m_Samurai.getAtlasSize( atlasName );
				// シーン中にアタッチされているSPの設定.
				m_Figure.atlas = m_Samurai.getAtlas();
				m_Figure.spriteName = atlasName;
				m_Figure.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				m_Figure.width = (int)size.x;
				m_Figure.height = (int)size.y;
			}

			
			m_tweener = Object.GetComponent<cMbUIInOutAnimationTween>();

			ShowInit();
		}

		public override void Start()
		{
			// 初期化完了.
			InitializeEnd();
		}

		public override void Update()
		{
			// 初期化完了していなければ、処理をスキップ.
			if( !IsInitialize ){ return; }
			
			// 実行中.
			if( IsPlaying ){ return; }

			if( !m_Started ){ return; }
			if( m_Finished ){ return; }

			// The first eligible frame after Show starts the tween. Later frames only wait until
			// the tween stops, then set m_Finished, which ends further work here.
			if( IsShow && !m_play )
			{
				m_tweener.Play();
				m_play = true;
			}
			else
			{
				if( !m_tweener.IsPlaying )
				{
					m_Finished = true;
				}
			}
		}

		public bool IsFinished{ get { return m_Finished; } }
	}
}
