/*
 * Draws the background behind a party slot and owns its button. Main, sub and blank states pick
 * the base sprite, its tint, the guide marker and the button's input mode, and the tap and hold
 * flags are read by the slot in front of it.
 */
namespace Samurai.App.Home {
	using UnityEngine;
	using Samurai.App.Common ;

	public class cMbHomeUIPartyOrganizationMemberBack : aMb {
		[SerializeField]
		private Samurai.UI.cMbUIControlButton m_Button;
		[SerializeField]
		private UISprite m_Base;
		[SerializeField]
		private GameObject m_Guide;

        /// <summary>
        /// Both flags are false when no button is assigned.
        /// </summary>
        public bool Tap { get { return (m_Button != null) && m_Button.SafeCheckTap() ; } }
        public bool Hold { get { return (m_Button != null) && m_Button.SafeCheckHold() ; } }

		//--------------------

		const string Base_cmn_support = "base_samurai" ;
		/// <summary>
		/// Main slots use Base_cmn_support and sub slots use this one.
		/// </summary>
		const string Base_cmn_member = "base_samurai_gray" ;

		//--------------------

		public void SetMainMember() {
			// Filled slots are untinted, show no guide and take clicks.
			setBaseSprite(Base_cmn_support, false) ;
			setGuide(false) ;
			setButtonEnable(true) ;
			}

		public void SetSubMember() {
			setBaseSprite(Base_cmn_member, false) ;
			setGuide(false) ;
			setButtonEnable(true) ;
			}

        /// <summary>
        /// A blank slot keeps the main or sub sprite but is tinted gray. It shows the guide and
        /// takes clicks only when selectable.
        /// </summary>
        public void SetBlank(bool selectable, bool isMain)
        {
            setBaseSprite((isMain == true)? Base_cmn_support : Base_cmn_member, true);
			setGuide(selectable) ;
			setButtonEnable(selectable) ;
        }

		void setBaseSprite(string sprite, bool gray) {
			if (m_Base != null) {
                m_Base.spriteName = sprite ;
                m_Base.color = gray ? Color.gray : Color.white ;
				}
			}

		void setGuide(bool show) {
			if (m_Guide != null) {
				CSTransform.SetSafeActive(m_Guide, show) ;
				}
			}

		/// <summary>
		/// A non-selectable slot is put in Hold mode and a selectable one in Click mode.
		/// </summary>
		void setButtonEnable(bool selectable) {
			if (m_Button != null) {
                m_Button.Mode = selectable == false ? eBtnInputMode.Hold : eBtnInputMode.Click;
				}
			}
	}
}
