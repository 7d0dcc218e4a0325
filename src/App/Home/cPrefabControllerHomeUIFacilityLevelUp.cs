/*
 * Shows a facility level-up popup through the static LevelUp coroutine, which runs the whole
 * lifecycle. The coroutine loads and builds the prefab, waits for initialization, writes the
 * level, plays a sound and the show animation, waits for input, hides the popup and destroys it.
 * Update records the button state each frame, and the Press property merges it with the base
 * class's BackButton. A caller yields on LevelUp to block until the popup is dismissed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityLevelUp : aPrefabController
	{
		private UILabel				m_Level;
		private	cMbUIControlButton	m_Button;
		private	bool				m_Press;
		
		public cPrefabControllerHomeUIFacilityLevelUp( aSceneController parentScene ) : base( parentScene ) {}
		
		public static IEnumerator LevelUp( aSceneController parentScene, int level )
		{
			cResourceManager	resourceManager	= parentScene.ResourceManager;
			cAssetBundle		assetBundle		= resourceManager.Load( "UI/Home/UIFacilityLevelUp", false );
			
			while ( assetBundle.IsLoading )
			{
				yield return null;
			}
			
			cPrefabControllerHomeUIFacilityLevelUp	prefab	= new cPrefabControllerHomeUIFacilityLevelUp( parentScene );
			resourceManager.InstantiatePrefabUI( assetBundle.Object, prefab, eLayer.UI, string.Empty );
			assetBundle.Unload( false );
			
			// IsInitialize turns true only after Start calls InitializeEnd, so Awake has already
			// found m_Level when SetLevel writes to it.
			while ( !prefab.IsInitialize )
			{
				yield return null;
			}
			
			prefab.SetLevel( level );
			yield return null;
		
			parentScene.SoundManager.PlaySE( "se396", false, string.Empty, string.Empty );
			
			prefab.Show( 0.0f );
			
			// Update skips input while IsPlaying is true, so a press is recorded only once the
			// show animation has ended.
			while ( prefab.IsPlaying )
			{
				yield return null;
			}
			
			// Blocks until Press is true on some frame; destruction follows only after the hide
			// animation finishes.
			while ( !prefab.Press )
			{
				yield return null;
			}
			
			prefab.Hide( 0.0f );
			
			while ( prefab.IsPlaying )
			{
				yield return null;
			}
			
			prefab.Destroy( true );
		}
		
		public bool Press
		{
			get { return ( m_Press || BackButton ); }
		}
		
		public void SetLevel( int level )
		{
			m_Level.text	= level.ToString();
		}
		
		/// <summary>
		/// 生成時に呼ばれる
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer		indexer	= Object.GetComponent<cMbUIControlIndexer>();
			m_Level							= indexer.getGameObject( "Level"  ).GetComponent<UILabel>();
			m_Button						= indexer.getGameObject( "Button" ).GetComponent<cMbUIControlButton>();
			
			ShowInit();
		}

		/// <summary>
		/// 回転などのセットアップに利用
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム呼ばれる
		/// </summary>
		public override void Update()
		{
			if ( !IsInitialize ) return;
			if ( IsPlaying     ) return;
			
			// Overwritten every frame, so it is true only while the button's state is Release.
			m_Press = ( m_Button.State == eBtnState.Release );
		}
	}
}
