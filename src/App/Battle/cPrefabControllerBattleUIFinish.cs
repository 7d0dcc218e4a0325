/*
 * Shows the battle win or lose screen and reports through Press when the player may move on.
 * Create loads the finish prefab and instantiates it with this controller. Awake then picks named
 * children from the indexer and activates Win or Lose by the flag. Update, once initialized,
 * recomputes Press from the Tap button each frame and counts down a three-second timer whose
 * expiry also makes Press true.
 */
namespace Samurai.App.Battle
{
	using UnityEngine;
	using Samurai.UI;

	/// <summary>
	/// Finish UI.
	/// </summary>
	public class cPrefabControllerBattleUIFinish : aPrefabController
	{
	    private bool m_WinFlag;
		private GameObject m_Win;
		private GameObject m_Lose;
		private cMbUIControlButton m_Button;
		private bool	m_Press;
		private float	m_Time;

		private Vector3	m_ParticlePosition;

		/// <summary>
		/// True after a Tap release, or once the timer has run down to zero or below.
		/// </summary>
		public bool Press { get { return m_Press || m_Time <= 0.0f; } }
		public Vector3 ParticlePosition {
			get {
				// A zero vector means nothing is cached yet; Awake normally fills it first.
				if( m_ParticlePosition == Vector3.zero ) {
					cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
					m_ParticlePosition = indexer.getGameObject( "ParticlePosition" ).transform.position;
				}
				return m_ParticlePosition;
			}
		}

	    //----------------------------------------
	    #region 関数
	    /// <summary>
	    /// コンストラクタ.
	    /// </summary>
	    /// <param name="parentScene">Parent scene.</param>
	    /// <param name="win">勝利フラグ.</param>
	    public cPrefabControllerBattleUIFinish(aSceneController parentScene, bool win) : base(parentScene) {
	        m_WinFlag = win;
	        m_Time = 3.0f;
	    }
	    
        public System.Collections.IEnumerator Create() {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Battle/UIFinish", false );

            while( ab.IsLoading ) {
                yield return null;
            }

            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
            ab.Unload( false );
        }

		public override void Awake()
		{
			//	タッチコントロールを取得する.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Win = indexer.getGameObject("Win");
			m_Lose = indexer.getGameObject("Lose");
	        CSTransform.SetSafeActive(m_Win, m_WinFlag);
	        CSTransform.SetSafeActive(m_Lose, !m_WinFlag);

			m_Button = indexer.getComponent<cMbUIControlButton>("Tap");
			m_ParticlePosition = indexer.getGameObject( "ParticlePosition" ).transform.position;

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if ( !IsInitialize ) {
				return;
			}

			if ( m_Button == null ) {
				return;
			}

			// While IsPlaying, only a release on the Lose screen counts, and the timer does not
			// run.
			if( IsPlaying ) {
				m_Press = false;
				if ( m_Lose.activeSelf && m_Button.State == eBtnState.Release) {
					m_Press = true;
				}

				return;
			}
			m_Press = false;

			if ( m_Button.State == eBtnState.Release) {
				m_Press = true;
			}

			// Once the timer reaches zero or below it stops changing, and Press stays true from
			// then on.
			if( 0.0f < m_Time ) {
				m_Time -= Time.deltaTime;
			}
		}
	    #endregion
	}
}
