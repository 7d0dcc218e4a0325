/*
 * Fills a resistance table for a battle actor with three groups of items: one per element, one per
 * weapon type and one per bad status. SetBattleActor walks a fixed set of enum values and hands
 * each one to the item whose array slot equals the value's integer. The inspector arrays must
 * therefore be ordered to match those enums. Each item then works out its own label, colour and
 * arrow from the actor's rates.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonResistance")]
    public class cMbUICommonResistance : aMb
    {
        [SerializeField]
        private cMbUICommonResistanceItem[] m_ElementItem;
        [SerializeField]
        private cMbUICommonResistanceItem[] m_WeaponTypeItem;
        [SerializeField]
        private cMbUICommonResistanceItem[] m_BadStatusItem;

        /// <summary>
        /// Covers every element, weapon type and bad status the table shows. An enum value not
        /// listed here leaves its item as the previous actor set it.
        /// </summary>
        public void SetBattleActor( cBattleActor actor )
        {
            this.setElement( actor, Common.eElement.None );
            this.setElement( actor, Common.eElement.Fire );
            this.setElement( actor, Common.eElement.Water );
            this.setElement( actor, Common.eElement.Thunder );
            this.setElement( actor, Common.eElement.Wind );
            this.setElement( actor, Common.eElement.Light );
            this.setElement( actor, Common.eElement.Dark );
            this.setWeaponType( actor, Common.eWeaponType.None );
            this.setWeaponType( actor, Common.eWeaponType.Sword );
            this.setWeaponType( actor, Common.eWeaponType.Axe );
            this.setWeaponType( actor, Common.eWeaponType.Spear );
            this.setWeaponType( actor, Common.eWeaponType.Bow );
            this.setWeaponType( actor, Common.eWeaponType.Gun );
            this.setWeaponType( actor, Common.eWeaponType.Staff );
            this.setBadStatus( actor, cResistanceConditionData.eType.Incapacitate );
            this.setBadStatus( actor, cResistanceConditionData.eType.Confuse );
            this.setBadStatus( actor, cResistanceConditionData.eType.Ban_Physical );
            this.setBadStatus( actor, cResistanceConditionData.eType.Ban_Magic );
            this.setBadStatus( actor, cResistanceConditionData.eType.Poison );
            this.setBadStatus( actor, cResistanceConditionData.eType.HeavyPoison );
            this.setBadStatus( actor, cResistanceConditionData.eType.Fear );
            this.setBadStatus( actor, cResistanceConditionData.eType.Debility );
            this.setBadStatus( actor, cResistanceConditionData.eType.Age );
            this.setBadStatus( actor, cResistanceConditionData.eType.Angry );
        }

        private void setElement( cBattleActor actor, Common.eElement element )
        {
            int index = (int)element;
            cMbUICommonResistanceItem[] items = m_ElementItem;
            // Values outside the array are skipped, so a shorter array shows fewer rows instead of
            // throwing.
            if( 0 <= index && index < items.Length )
            {
                items[ index ].SetElement( element, actor );
            }
        }

        private void setWeaponType( cBattleActor actor, Common.eWeaponType type )
        {
            // Same slot-by-enum rule as for elements, applied to the weapon array.
            int index = (int)type;
            cMbUICommonResistanceItem[] items = m_WeaponTypeItem;
            if( 0 <= index && index < items.Length )
            {
                items[ index ].SetWeaponType( type, actor );
            }
        }

        private void setBadStatus( cBattleActor actor, cResistanceConditionData.eType type )
        {
            // Same slot rule, but indexed by cResistanceConditionData.eType into the bad-status
            // array.
            int index = (int)type;
            cMbUICommonResistanceItem[] items = m_BadStatusItem;
            if( 0 <= index && index < items.Length )
            {
                items[ index ].SetBadStatus( type, actor );
            }
        }
    }
}
