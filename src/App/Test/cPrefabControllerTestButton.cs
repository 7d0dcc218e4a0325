/*
 * Finds the TestButton object in Awake and marks itself initialized in Start. Then, on each Update
 * while initialized and not playing, it logs the button's press, hold and release states and sets
 * Press on release.
 */
using Samurai.UI;

namespace Samurai.App.Test
{
	/// <summary>
	/// テスト用プレハブコントローラー.
	/// </summary>
	public class cPrefabControllerTestButton : aPrefabController 
	{
		private cMbUIControlButton m_controlButton = null;
		private cMbUIControlSwipe m_swipe;
		private UISprite m_swipeSprite;
		private bool m_Press = false;
		public bool Press{get{return m_Press;}set{m_Press=value;}}

		public cPrefabControllerTestButton( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// アウェイク.
		/// </summary>
		public override void Awake()
		{
			UnityEngine.GameObject obj = SearchObjectFromName( "TestButton" );
			m_controlButton = CSTransform.GetSafeComponent<cMbUIControlButton>( obj );
			
			this.ShowInit();
		}

		/// <summary>
		/// スタート.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// アップデート.
		/// </summary>
		public override void Update()
		{
			// Update does nothing until Start has called InitializeEnd, or while IsPlaying is
			// true.
			if( IsInitialize == false ){ return; }
			if( IsPlaying == true ){ return; }

			//ボタン→判定用
			if( m_controlButton.State == eBtnState.Press )
			{
				UnityEngine.Debug.Log( "hoge" );
			}
			if( m_controlButton.State == eBtnState.Hold )
			{
				UnityEngine.Debug.Log( "hogeeeeeeeeeeeeeeeeeeeeeeeeee" );
			}
			if( m_controlButton.State == eBtnState.Release )
			{
				UnityEngine.Debug.Log( "hogehoge" );
				// Press stays true until other code clears it through the property.
				m_Press = true;
			}
		}
	}
}
