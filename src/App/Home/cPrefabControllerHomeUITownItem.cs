/*
 * Shows one facility entry in the town menu. SetFacility compares the facility's open level with
 * the player's level to set the lock marker, the unlock-level label and whether the button takes
 * input. Update latches a tap for PressFacility. SetFacility uses the indexer and button found in
 * Awake, so it must be called after the item is instantiated.
 */
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 街UIの、施設メニュー項目アイテムController
	/// </summary>
	public class cPrefabControllerHomeUITownItem : aPrefabController
	{
		public cPrefabControllerHomeUITownItem( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// UIをFacility情報からテキストなどの設定を行う
		/// </summary>
		/// <param name="facility"></param>
		public void SetFacility(cFacilityBase facility)
		{
			m_Facility = facility;

			cPlayer player = GameManager.ParamManager.Player;
			
			bool unlocked = false;
			// Unlocked once the player's level reaches the open level, e.g. open level 10 is
			// locked at level 9 and unlocked at 10.
			if( m_Facility.OpenLevel > player.Level ){
				unlocked = false;
			} else {
				unlocked = true;
			}

			// ロック中の施設の「！マーク」を表示するかどうか
			m_Indexer.getGameObject ("Unlock").SetActive (!unlocked);

			// 薬局とカジノはロック扱いにしない
			if (m_Facility.ID == eFacility.Pharmacy || m_Facility.ID == eFacility.Casino) {
				// Pharmacy and Casino never show the lock marker, and their button is set to
				// Disable here whatever the level.
				m_Indexer.getGameObject ("Unlock").SetActive (false);
				m_FacilityButton.Mode = eBtnInputMode.Disable;
			} else {
				// 次に開放されるまでのLV表記
				if (!unlocked) {
					// A locked facility gets a disabled button and a label showing the level that
					// opens it.
					m_FacilityButton.Mode = eBtnInputMode.Disable;
					cUtility.searchIndexAndSetupComponent<UILabel>(
						m_Indexer, "UnlockLv"
						, delegate( UILabel label ){
							label.text = string.Format( Text.Get( "FacilityUnlockLv" ), m_Facility.OpenLevel );
						}
					);
				} else {
					m_FacilityButton.Mode = eBtnInputMode.Enable;
				}
			}
		}

		/// <summary>
		/// 施設ボタンが押されたかどうか
		/// </summary>
		public bool PressFacility { get { return m_pressFacility; } }

		////////////////////////////////////////////////////////////////////////////////
		// MonoBehaviour関数
		////////////////////////////////////////////////////////////////////////////////

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			// 施設ボタン設定
			m_FacilityButton = m_Indexer.getUIController<cMbUIControlButton>( "Button" );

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

			// タッチボタン押下取得
			if( m_FacilityButton != null ){
				// True only in a frame where the button reports Release.
				m_pressFacility = (m_FacilityButton.State == eBtnState.Release);
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		// member variables
		////////////////////////////////////////////////////////////////////////////////

		private cFacilityBase m_Facility;
		private Samurai.UI.cMbUIControlIndexer			m_Indexer;
		private Samurai.UI.cMbUIControlButton			m_FacilityButton;
		private bool									m_pressFacility;
	}
}
