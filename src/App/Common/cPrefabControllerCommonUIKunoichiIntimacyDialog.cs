/*
 * Shows a read-only dialog with one samurai's intimacy toward a kunoichi: a thumbnail, the name,
 * the current and maximum level, and a gauge of progress within the current level. create() builds
 * a samurai thumbnail and then instantiates the dialog prefab, and Awake() attaches that thumbnail
 * under the icon node. Initialize() swaps in a new samurai, fills the labels and gauge, and
 * reloads the thumbnail atlas. execute() shows the dialog with a sound and waits until the
 * background button is released or back is pressed, then hides it.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiIntimacyDialog : aPrefabController
	{
		//--------------------------------------------------------------
		//UI部品
		//--------------------------------------------------------------
		private cMbUIControlIndexer m_indexer = null;
		private GameObject m_IconParent			= null;
		private UILabel m_Name 					= null;
		private UILabel m_Level					= null;
		private UILabel m_LevelMax				= null;
		private cMbUIParallelogramSprite m_Gauge= null;
		private	cMbUIControlButton m_BGButton	= null;

		//--------------------------------------------------------------
		//その他パーツ
		//--------------------------------------------------------------
		private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb = null;

		
		//--------------------------------------------------------------
		//メソッド
		//--------------------------------------------------------------
		public cPrefabControllerCommonUIKunoichiIntimacyDialog( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		public override void	Awake()
		{
			m_indexer = Object.GetComponent< cMbUIControlIndexer >();
			m_IconParent			= m_indexer.getGameObject( "IconParent" );
			m_Name					= m_indexer.getComponent< UILabel >( "Name" );
			m_Level					= m_indexer.getComponent< UILabel >( "Level" );
			m_LevelMax				= m_indexer.getComponent< UILabel >( "LevelMax" );
			m_Gauge					= m_indexer.getComponent< cMbUIParallelogramSprite >( "Gauge" );
			m_BGButton				= m_indexer.getComponent< cMbUIControlButton >( "BGButton" );

			// Depends on m_SamuraiThumb already existing; create() constructs it before it
			// instantiates the prefab.
			m_SamuraiThumb.setRootObject( m_IconParent, false, true );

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

		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
			yield return cGameManager.StartCoroutine( m_SamuraiThumb.create( eLayer.UI_Over, 1.0f ) );

			cAssetBundle ab = rm.Load( "UI/Common/UIKunoichiIntimacyDialog" );
			while( ab.IsLoading )
			{
				yield return( ab );
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload( false );
		}

		public IEnumerator execute()
		{
			if( !IsInitialize ){ yield return( null ); }

			m_SamuraiThumb.Show( 0.0f );

			this.ShowInit();
			this.Show( 0.0f );

			SoundManager.PlaySE( "se009", false );

			while( IsPlaying == true )
			{
				yield return( null );
			}
			
			// Polls once per frame; either the background button's release or the back button
			// closes the dialog.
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

			SoundManager.PlaySE( "se003", false );

			while( IsPlaying == true )
			{
				yield return( null );
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public IEnumerator Initialize(cKunoichi kuno, cSamurai samurai)
		{
			// Frees the atlas of a previously set samurai; loadAtlas() further down loads it again
			// for the new one.
			if( m_SamuraiThumb != null )
			{
				yield return cGameManager.StartCoroutine( m_SamuraiThumb.releaseAtlas() );
			}

			int intimate = kuno.GetIntimacy( samurai.UniqueId );
			int levelMax = kuno.GetIntimacyLevelMax(samurai.UniqueId);

			cIntimateData data = ParamManager.getIntimateDataFromNum( (uint)intimate );

			m_SamuraiThumb.setSamurai( samurai, eSamuraiThumbType.Simple );
			m_SamuraiThumb.setButtonMode( eBtnInputMode.NoInput );
			m_SamuraiThumb.SetStarDisp(false);

			this.m_Name.text = samurai.Name;

			// The table level is clamped to this samurai's cap, so a table level of 5 with a cap
			// of 3 shows 3.
			int level = data.Level;
			if (level > levelMax)
			{
				level = levelMax;
			}

			string lv=null, lvmax=null;
			// Caps equal to either plain limit show numbers; the cooperate cap shows the EX text
			// for the maximum, and for the level once it is reached. If the cap matches none of
			// these, lv and lvmax stay null and string.Format inserts empty text.
			if (levelMax == ParamManager.KunoichiIntimacyLevelLimitMax || levelMax == ParamManager.KunoichiIntimacyLevelMax)
			{
				//Lvに数字表示
				lvmax = levelMax.ToString();
				lv = level.ToString();
			}
			else if (levelMax == ParamManager.KunoichiIntimacyLevelMax_Cooperate)
			{
				//Lvに『EX』表示
				lvmax = Text.Get("KunoichiIntimacyEx");
				lv = (level >= levelMax) ? lvmax : level.ToString();
			}
			this.m_Level.text = string.Format( Text.Get("KunoichiIntimacyLevel"), lv );
			// The maximum label is blanked once the clamped level reaches the cooperate cap.
			this.m_LevelMax.text = (level >= ParamManager.KunoichiIntimacyLevelMax_Cooperate) ?
					 string.Empty :
					 string.Format( Text.Get("KunoichiIntimacyLevelMax"), lvmax );


			yield return cGameManager.StartCoroutine( m_SamuraiThumb.loadAtlas() );

			// With zero or negative intimacy the gauge is hidden entirely.
			bool hasValue = (intimate>0);

			m_Gauge.gameObject.SetActive( hasValue );
			if(hasValue)
			{
				if( level == levelMax )
				{
					m_Gauge.power = 1.0f;
				}
				else
				{
					// Progress is measured inside the current level's inclusive range. With a
					// range of 100 to 199 and intimacy 150, the gauge is 50 / 100 = 0.5. At 199 it
					// is 0.99, so only a level at the cap shows a full gauge.
					int currentGaugePos = intimate - data.IntimateValueMin;
					int maxGaugePos = data.IntimateValueMax - data.IntimateValueMin + 1;
					m_Gauge.power = (float)currentGaugePos / (float)maxGaugePos;
				}
			}
		}
	}
}
