/*
 * Manages the top bar shared by the town screens on the UI_Over layer. Create makes sure that
 * layer's root exists before instantiating the prefab, ShowUpdate copies the player's level,
 * money, gems and experience ratio into it, and InOutAnim plays its in/out tween. Awake finds the
 * Home and Menu buttons, and Update latches their releases each frame so callers can poll
 * PressHome and PressMenu.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// Top画面共通UIController
	/// </summary>
	public class cPrefabControllerHomeUITownCommon : aPrefabController
	{
		public cPrefabControllerHomeUITownCommon( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// オブジェクト作成
		/// </summary>
		public IEnumerator Create()
		{
			eLayer layer = eLayer.UI_Over;

			// ルートが作成されていなければ作成する
			if( cUtility.GetRoot( layer ) == null ){
				// The root for the layer is created and awaited only when GetRoot finds none, so
				// the prefab below has a root to go under.
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
			}

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UITownCommon" );
			while( ab.IsLoading ){
				yield return null;
			}

			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload( false );
		}

		/// <summary>
		/// UIを更新する
		/// </summary>
		/// <param name="facility"></param>
		public void ShowUpdate(cFacilityBase[] facility)
		{
			// Each value is written by a callback that receives the component of the given type
			// found under the named index entry.
			cPlayer Player = GameManager.ParamManager.Player;

			cUtility.searchIndexAndSetupComponent<UILabel>(
				m_Indexer, "Level"
				, delegate( UILabel lbl ){
					lbl.text = Player.Level.ToString ();
				}
			);

			cUtility.searchIndexAndSetupComponent<UILabel>(
				m_Indexer, "Money"
				, delegate( UILabel lbl ){
					lbl.text = Player.Money.ToString ();
				}
			);

			cUtility.searchIndexAndSetupComponent<UILabel>(
				m_Indexer, "Gem"
				, delegate( UILabel lbl ){
					lbl.text = Player.Gem.ToString ();
				}
			);

			cUtility.searchIndexAndSetupComponent<cMbUIParallelogramSprite>(
				m_Indexer, "ExpGauge"
				, delegate( cMbUIParallelogramSprite sprite ){
					// The experience gauge fill comes from the player's experience ratio.
					sprite.power = Player.ExpRatio;
				}
			);
		}

		/// <summary>
		/// Homeボタンが押されたかどうか
		/// </summary>
		public bool PressHome { get { return (m_pressHome || BackButton); } }

		/// <summary>
		/// Menuボタンが押されたかどうか
		/// </summary>
		public bool PressMenu { get { return m_pressMenu; } }
		
		/// <summary>
		/// In or Out アニメーション
		/// </summary>
		/// <returns>The in.</returns>
		/// <param name="tweenGroup">Tween group.</param>
		public IEnumerator InOutAnim(int tweenGroup)
		{
			// The tween component is looked up on every call, and the coroutine ends once it stops
			// playing.
			cMbUIInOutAnimationTween outAnim =
				Object.GetComponent<cMbUIInOutAnimationTween>();
			
			outAnim.Play(tweenGroup, null, false, true);
			while( outAnim.IsPlaying ){
				yield return null;
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		// MonoBehaviour関数
		////////////////////////////////////////////////////////////////////////////////

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_HomeButton = m_Indexer.getUIController<cMbUIControlButton>( "HomeButton" );
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );

			// 表示初期化
			ShowInit();
		}
		
		/// <summary>
		/// Start関数
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}
		
		/// <summary>
		/// Update関数
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ){
				return;
			}
			if( IsPlaying ){
				return;
			}

			// Each flag is updated only if its button was found, so a missing button leaves its
			// flag at false.
			if( m_HomeButton != null ){
				// Home also fires on the base class's BackButton, which PressHome checks again on
				// read.
				m_pressHome = (m_HomeButton.State == eBtnState.Release || BackButton);
			}

			if( m_MenuButton != null ){
				m_pressMenu = (m_MenuButton.State == eBtnState.Release);
			}
		}
		
		////////////////////////////////////////////////////////////////////////////////
		// member variables
		////////////////////////////////////////////////////////////////////////////////

		private Samurai.UI.cMbUIControlIndexer	m_Indexer;
		
		private Samurai.UI.cMbUIControlButton	m_HomeButton;
		/// <summary>
		/// Latched in Update and false until a Release is seen.
		/// </summary>
		private bool							m_pressHome = false;

		private Samurai.UI.cMbUIControlButton	m_MenuButton;
		private bool							m_pressMenu = false;
	}
}
