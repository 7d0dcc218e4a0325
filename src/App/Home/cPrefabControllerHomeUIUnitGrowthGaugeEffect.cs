/*
 * Controls a growth-gauge effect whose animator is found under Effect and which starts hidden. A
 * non-looping effect hides itself once its animation has played past one full cycle, while a
 * looping one is left for its owner to hide.
 */
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthGaugeEffect : aPrefabController
	{
		public cPrefabControllerHomeUIUnitGrowthGaugeEffect( aSceneController parentScene, bool loop )
			: base( parentScene )
		{
			m_IsLoop = loop;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Effect = m_Indexer.getGameObject( "Effect" ).GetComponent<UnityEngine.Animator> ();


			SetSafeActive( false );
		}

		/// <summary>
		/// Start関数
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}

		public override void Update()
		{
			// Looping effects skip the auto-hide below entirely.
			if( m_IsLoop ){
				return;
			}

			if( !IsInitialize ){
				return;
			}
			if( IsPlaying ){
				return;
			}

			if( m_Effect == null ){
				return;
			}

			if( m_Effect.isActiveAndEnabled ){
				// normalizedTime above 1.0 on layer 0 means the current state has played through
				// once.
				if (m_Effect.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f) {
					SetSafeActive( false );
				}
			}
		}

		public override void OnDestroy()
		{
		}

		////////////////////////////////////////////////////////////////////////////////
		// member variables
		////////////////////////////////////////////////////////////////////////////////

		private Samurai.UI.cMbUIControlIndexer	m_Indexer;

		private UnityEngine.Animator			m_Effect;
		private bool							m_IsLoop;
	}
}
