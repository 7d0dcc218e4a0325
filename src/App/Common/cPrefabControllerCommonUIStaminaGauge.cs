/*
 * Shows the player's stamina as a value label, a fill gauge and a time readout, refreshed on every
 * Update once the prefab is initialized. Create picks one of two prefabs depending on whether this
 * is the home-main version, and it hides the Back object in every other case. Awake gathers the
 * labels, the gauge and the player object, which UpdateStaminaValue then reads.
 */
namespace Samurai.App.Common
{
	using Samurai.UI;
	
	using System.Collections;

	using UnityEngine;

	public class cPrefabControllerCommonUIStaminaGauge : aPrefabController
	{
		//--------------------------------------------------------------
		// ＦＩＥＬＤ
		//--------------------------------------------------------------
		private cPlayer		m_Player = null;
		private cMbUIControlIndexer	m_Indexer = null;

		private UILabel				m_Time = null;
		private UILabel				m_StaminaValue = null;
		private cMbUIParallelogramSprite	m_Gauge = null;

		private GameObject m_Back;
			
		//--------------------------------------------------------------
		// ＰＵＢＬＩＣ
		//--------------------------------------------------------------
		public cPrefabControllerCommonUIStaminaGauge( aSceneController parentScene ) : base( parentScene ){}
		public IEnumerator Create( bool is_homemain, bool is_quest_result, eLayer layer = eLayer.UI )
		{
			string UIpass = (is_homemain) ? ("UI/Common/UIStaminaGauge") : ("UI/Common/UIStaminaGauge2");

			cResourceManager rm = ParentScene.ResourceManager;
			
		 	cAssetBundle ab = rm.Load( UIpass );
 			while( ab.IsLoading ) { yield return null; }
		 	rm.InstantiatePrefabUI( ab.Object, this , layer, string.Empty );
		 	ab.Unload();

			// m_Back is looked up in Awake, and this step runs only after the prefab has been
			// instantiated.
			if(!is_homemain){
				CSTransform.SetSafeActive(m_Back, false);
			}
		}

		/// <summary>
		/// Reads the value from cure(), Ap and ApMax, then formats them. At or above the maximum,
		/// the Max text key is used and the time is formatted with 0 and 0. Otherwise the cure()
		/// value is split by 60, so 125 passes 2 and 5 to CommonStaminaTime.
		/// </summary>
		public void UpdateStaminaValue()
		{
			int time = m_Player.cure();
			int staminaValue = m_Player.Ap;
			int staminaMaxValue = m_Player.ApMax;

			string key = ( staminaValue < staminaMaxValue ) ? ( "CommonStaminaValue" ) : ( "CommonStaminaValueMax" );
			m_StaminaValue.text = string.Format( Text.Get( key ), staminaValue, staminaMaxValue );

			// The fill is current over maximum, so 30 of 120 gives 0.25; the float cast keeps
			// integer division from truncating that to 0.
			m_Gauge.power = staminaValue / (float)staminaMaxValue;

			if( staminaValue >= staminaMaxValue )
			{
				m_Time.text = string.Format( Text.Get( "CommonStaminaTime" ), 0, 0 );
			}
			else
			{
				int time60 = 60;
				int minute = time / time60;
				int second = time % time60;
				m_Time.text = string.Format( Text.Get( "CommonStaminaTime" ), minute, second );
			}
		}

		//--------------------------------------------------------------
		// Behaviour method
		//--------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>() ;
			m_Time = m_Indexer.getComponent<UILabel>( "Time" );
			m_StaminaValue = m_Indexer.getComponent<UILabel>( "StaminaValue" );
			m_Gauge = m_Indexer.getComponent<cMbUIParallelogramSprite>( "Gauge" );
			m_Back = m_Indexer.getGameObject( "Back" );
			
			m_Player = GameManager.ParamManager.Player;
			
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

			// ゲージ表示 更新
			UpdateStaminaValue();
		}
	}
}
