/*
 * Loads the pursuit UI prefab and shows either a timed cut-in or a yes/no dialog, exposing the
 * outcome through flags that the caller polls. Create must run first, and the prefab it
 * instantiates is bound in Awake. Awake looks up the named children through the indexer, sets the
 * figure atlas from the kunoichi that Create stored, and hides both roots. playCutIn starts a
 * one-second timer that Update advances until IsFinished turns true. openDialog is a coroutine
 * that waits for a button press and writes the choice to DialogResult.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// くのいち追撃の確認ダイアログと追撃カットイン
	/// </summary>
	public class cPrefabControllerBattleUIPursuance : aPrefabController
	{
		/// <summary>
		/// Cut-in length in seconds; at 60 fps Update marks it finished after about 60 frames.
		/// </summary>
		private const float		TIME_MAX	= 1.0f;

		private cKunoichi			m_Kunoichi;
		private GameObject			m_CutInRoot;
		private GameObject			m_DialogRoot;
		private cMbUIControlButton	m_ButtonYes;
		private cMbUIControlButton	m_ButtonNo;

		private bool			m_DialogResult;
		private bool			m_Started;
		private bool			m_Finished;
		private float			m_Timer;

		public cPrefabControllerBattleUIPursuance( aSceneController parentScene ) : base( parentScene )
		{
		}

		public bool DialogResult
		{
			get { return m_DialogResult; }
			set { m_DialogResult = value; }
		}

		public bool IsFinished
		{
			get { return m_Finished; }
		}

		public IEnumerator Create( cKunoichi kunoichi )
		{
			// Stored before the prefab is loaded because Awake reads it to set the figure's atlas.
			m_Kunoichi = kunoichi;

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Battle/UIPursuance", false );
			// Yields one frame per check until the bundle has finished loading.
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if( indexer != null )
			{
				m_CutInRoot		= indexer.getGameObject( "CutIn" );
				m_DialogRoot	= indexer.getGameObject( "Dialog" );
				m_ButtonYes		= indexer.getComponent<cMbUIControlButton>( "Yes" );
				m_ButtonNo		= indexer.getComponent<cMbUIControlButton>( "No" );
				UISprite figure	= indexer.getComponent<UISprite>( "Figure" );
				if( figure != null && m_Kunoichi != null )
				{
					figure.atlas = m_Kunoichi.getAtlas();
				}
			}
			// Both roots start hidden; playCutIn or openDialog turns one of them on.
			CSTransform.SetSafeActive( m_CutInRoot, false );
			CSTransform.SetSafeActive( m_DialogRoot, false );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			// The timer runs only between playCutIn and finishing, and stops counting until
			// playCutIn resets it.
			if( !m_Started || m_Finished )
			{
				return;
			}
			m_Timer += Time.deltaTime;
			if( m_Timer >= TIME_MAX )
			{
				m_Finished = true;
			}
		}

		/// <summary>
		/// 追撃カットインを再生する
		/// </summary>
		public void playCutIn()
		{
			Show( 0.0f );
			CSTransform.SetSafeActive( m_CutInRoot, true );
			CSTransform.SetSafeActive( m_DialogRoot, false );
			// Resetting the timer and both flags lets the cut-in be played again.
			m_Timer		= 0.0f;
			m_Finished	= false;
			m_Started	= true;
		}

		/// <summary>
		/// 追撃するかを聞いて、押された方を DialogResult に残す
		/// </summary>
		public IEnumerator openDialog( cMbActorControllerCommonKunoichi actor )
		{
			CSTransform.SetSafeActive( m_CutInRoot, false );
			CSTransform.SetSafeActive( m_DialogRoot, true );
			// One frame passes with the dialog active before Show is called.
			yield return null;
			Show( 0.0f );

			if( actor != null )
			{
				actor.OnPlayVoice( Constants.KUNOICHI_VOICE_PURSUIT );
			}

			bool ret = false;
			// Checks once per frame, Yes before No, so if both report pressed on the same frame
			// the result is true.
			while( true )
			{
				if( m_ButtonYes != null && m_ButtonYes.Pressed )
				{
					ret = true;
					break;
				}
				if( m_ButtonNo != null && m_ButtonNo.Pressed )
				{
					ret = false;
					break;
				}
				yield return null;
			}

			// DialogResult is written only after a press, so the caller should read it once the
			// coroutine ends.
			m_DialogResult = ret;
			CSTransform.SetSafeActive( m_DialogRoot, false );
		}
	}
}
