/*
 * Shows a level-up dialog for a samurai's intimacy with a kunoichi: the old and new level, the
 * effect text unlocked at the new level, a kunoichi sprite and the samurai thumbnail. Awake()
 * looks up the widgets, and Load() then builds the thumbnail and attaches it under the icon node
 * found there. Initialize() fills the texts and reloads the thumbnail atlas. execute() shows the
 * dialog with a sound and waits for the background button or back before hiding it.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog : aPrefabController
	{
		//--------------------------------------------------------------
		//UI部品
		//--------------------------------------------------------------
		private UISprite m_KunoichiSprite					= null;
		/// <summary>
		/// Prefix that Initialize() completes with the kunoichi ID as a number, e.g. ID 2 gives
		/// "friendshipup_kunoichi_002".
		/// </summary>
		private readonly string m_KunoichiSpriteName		= "friendshipup_kunoichi_00";
		private GameObject m_IconParent						= null;
		private UILabel	m_LevelBefore						= null;
		private UILabel	m_LevelAfter						= null;
		private UILabel	m_IntimacyEffect					= null;
		private	cMbUIControlButton m_BGButton				= null;
		
		//--------------------------------------------------------------
		//その他パーツ
		//--------------------------------------------------------------
		private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb = null;

		
		//--------------------------------------------------------------
		//メソッド
		//--------------------------------------------------------------
		public cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		public override void	Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_KunoichiSprite		= indexer.getComponent< UISprite >( "Kunoichi" );
			m_IconParent			= indexer.getGameObject( "IconParent" );
			m_LevelBefore			= indexer.getComponent< UILabel >( "LevelBefore" );
			m_LevelAfter			= indexer.getComponent< UILabel >( "LevelAfter" );
			m_IntimacyEffect		= indexer.getComponent< UILabel >( "IntimacyEffect" );
			m_BGButton				= indexer.getComponent< cMbUIControlButton >( "BGButton" );

			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize ){ return; }
			if( IsPlaying )
			{
				return;
			}

		}

		public IEnumerator Load()
		{
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
			yield return cGameManager.StartCoroutine( m_SamuraiThumb.create( eLayer.UI_Over, 1.0f ) );

			// Uses m_IconParent, so Load() must run after Awake() has resolved the widgets.
			m_SamuraiThumb.setRootObject( m_IconParent, false, true );
			m_SamuraiThumb.setButtonMode( eBtnInputMode.NoInput );
		}

		public IEnumerator execute()
		{
			if( !IsInitialize ){ yield return( null ); }
			 
			this.ShowInit();
			
			m_SamuraiThumb.Show( 0.0f );
			this.Show( 0.0f );

			SoundManager.PlaySE( "se034", false );

			while( IsPlaying == true )
			{
				yield return( null );
			}

			// Polls once per frame until the background button is released or back is pressed.
			while( true )
			{
				//決定
				if( m_BGButton.State == eBtnState.Release || BackButton == true )
				{
					break;
				}
				yield return( null );
			}

			this.Hide(0.0f);

			while( IsPlaying == true )
			{
				yield return( null );
			}
		}


		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="levelBefore">変更前のLevel</param>
		/// <param name="levelAfter">変更後のLevel</param>
		/// <param name="kunoichi">Level変更後のPlayer.kunoichi</param>
		/// <param name="samurai">Level変更後のPlayer.samuraiに存在するsamurai</param>
		public IEnumerator Initialize( int levelBefore, int levelAfter, cKunoichi kunoichi, cSamurai samurai)
		{
			// Releases the atlas of any earlier samurai; it is loaded again for the new samurai at
			// the end.
			if( m_SamuraiThumb != null )
			{
				yield return cGameManager.StartCoroutine( m_SamuraiThumb.releaseAtlas() );
			}

			//限界突破してたら限界突破レベルにする
			int levelMax = kunoichi.GetIntimacyLevelMax(samurai.UniqueId);
			// A level above the samurai's cap is shown as the cap.
			if (levelAfter > levelMax)
			{
				levelAfter = levelMax;
			}

			this.m_LevelBefore.text = levelBefore.ToString();
			// Levels up to the plain maximum show as numbers; a clamped level above it shows the
			// EX text.
			this.m_LevelAfter.text = (levelAfter <= ParamManager.KunoichiIntimacyLevelMax) ?
				levelAfter.ToString() : Text.Get("KunoichiIntimacyEx");
			// The effect text key ends with the displayed level, e.g. level 4 reads
			// "KunoichiIntimacyEffectOpen4".
			this.m_IntimacyEffect.text = Text.Get("KunoichiIntimacyEffectOpen" + levelAfter);

			this.m_KunoichiSprite.spriteName = m_KunoichiSpriteName + (int)kunoichi.ID;

			m_SamuraiThumb.setSamurai( samurai, eSamuraiThumbType.Simple );
			m_SamuraiThumb.SetStarDisp(false);

			yield return cGameManager.StartCoroutine( m_SamuraiThumb.loadAtlas() );
		}
	}
}
