/*
 * Fills one slot of the party organization screen from a samurai or shows it as empty. SetSamurai
 * and SetBlank set the same widgets in opposite ways, and the slot number decides whether the
 * paired background is styled as a main or a sub member. Every widget is optional, so unassigned
 * ones are skipped, and tap and hold input is read through the background set by SetMemberBack.
 */
namespace Samurai.App.Home {
	using UnityEngine;
	using Samurai.App.Common ;

	public class cMbHomeUIPartyOrganizationMember : aMb {
		[SerializeField]
		UICommon.cMbUICommonSamuraiCommandList m_mbCommandList = null ;
		[SerializeField]
		UISprite m_ElementIcon = null;
		[SerializeField]
		UISprite m_WeaponTypeIcon = null;
		[SerializeField]
		UILabel m_TotalPower = null;
		[SerializeField]
		UILabel m_Level = null;
		[SerializeField]
		GameObject m_LevelBase = null;

		/// <summary>
		/// The background and button paired with this slot; Tap and Hold return false until it is
		/// set.
		/// </summary>
		cMbHomeUIPartyOrganizationMemberBack m_Back = null;

		//--------------------------

		const string TotalPowerNone = "----";

		//--------------------------

		public bool TapSamurai { get { return m_Back != null && m_Back.Tap ; }}
		/// <summary>
		/// Both input flags read false when no background is attached.
		/// </summary>
		public bool HoldSamurai { get { return m_Back != null && m_Back.Hold ; }}
        /// <summary>
        /// False when no command list is assigned.
        /// </summary>
        public bool IsLoading { get { return m_mbCommandList != null && m_mbCommandList.IsLoading ; }}

		//--------------------------

		public void SetMemberBack(cMbHomeUIPartyOrganizationMemberBack back) {
			// Must be called before SetSamurai or SetBlank for the slot styling and input to
			// apply.
			m_Back = back ;
			}

        /// <summary>
        /// Hands the skill button controllers to the command list, either all at once or one at a
        /// given index.
        /// </summary>
        public void SetCommandIconPrefab(cPrefabControllerCommonUICommandSkillButton[] prefabs ) {
            m_mbCommandList.SetPrefabController( prefabs );
            }

        public void SetCommandIconPrefab(cPrefabControllerCommonUICommandSkillButton prefab, int index) {
            m_mbCommandList.SetPrefabController( prefab, index );
            }

        /// <summary>
        /// A null samurai falls back to an empty, non-selectable slot. Slots 0 to 3 are styled as
        /// main members and slot 4 and above as sub members.
        /// </summary>
        public void SetSamurai(cSamurai sam, int slot)
        {
			if (sam == null) {
				SetBlank(false, slot);
				return ;
				}


			if (m_Back != null) {
				if (slot < 4) {
					m_Back.SetMainMember() ;
					} else {
					m_Back.SetSubMember() ;
					}
				}

			if (m_TotalPower != null) {
				m_TotalPower.text = sam.TotalPower.ToString();
				}

            if (m_ElementIcon != null)
            {
                m_ElementIcon.spriteName = Utility.getElementIconName(sam.Element);
                CSTransform.SetSafeActive(m_ElementIcon.cachedGameObject, true);
            }

            if (m_WeaponTypeIcon != null)
            {
                m_WeaponTypeIcon.spriteName = Utility.getWeaponTypeIconName(sam.WeaponType);
                CSTransform.SetSafeActive(m_WeaponTypeIcon.cachedGameObject, true);
            }

            if (m_Level != null)
            {
                // Level text is colored with a gradient when the samurai is at max level.
                SetLevel(sam.Level, sam.isLevelMax);
                CSTransform.SetSafeActive(m_Level.cachedGameObject, true);
            }
            
            if (m_LevelBase != null)
            {
                CSTransform.SetSafeActive(m_LevelBase, true);
            }

			if (m_mbCommandList != null) {
				m_mbCommandList.SetParam(sam, false, false, false) ;
				CSTransform.SetSafeActive(m_mbCommandList.gameObject, true) ;
				}
			}

		/// <summary>
		/// Hides every detail widget and shows "----" as total power. The selectable flag decides
		/// the background's guide and button mode.
		/// </summary>
		public void SetBlank(bool selectable, int slot) {
			if (m_Back != null) {
				bool isMain = slot < 4 ;
				m_Back.SetBlank(selectable, isMain) ;
				}

            if (m_TotalPower != null)
            {
                m_TotalPower.text = TotalPowerNone;
            }

            if (m_ElementIcon != null)
            {
                CSTransform.SetSafeActive(m_ElementIcon.cachedGameObject, false);
            }

            if (m_WeaponTypeIcon != null)
            {
                CSTransform.SetSafeActive(m_WeaponTypeIcon.cachedGameObject, false);
            }

            if (m_Level != null)
            {
                CSTransform.SetSafeActive(m_Level.cachedGameObject, false);
            }

            if (m_LevelBase != null)
            {
                CSTransform.SetSafeActive(m_LevelBase, false);
            }

			if (m_mbCommandList != null) {
				CSTransform.SetSafeActive(m_mbCommandList.gameObject, false) ;
				}
			}
        
        /// <summary>
        /// Unlike its callers, this does not check m_Level, so a direct call needs it to be
        /// assigned. Without change_color both gradient ends are white, so the text stays plain.
        /// </summary>
        public void SetLevel(int lv, bool change_color = false)
        {
            m_Level.applyGradient = change_color;
            m_Level.gradientTop = change_color ? Utility.calcHexColorRGBA(0xFFFF00FFu) : Color.white;
            m_Level.gradientBottom = change_color ? Utility.calcHexColorRGBA(0xFF8502FFu) : Color.white;
            m_Level.text = string.Format(Text.Get("HomePartyLevelFormat"), lv);
        }
    }
}
