/*
 * Renders one resistance cell: a verdict label, an up or down arrow, a no-change marker and, for
 * elements and weapon types, a reduction value. SetElement and SetWeaponType apply the same rules
 * to the actor's element or weapon rates, while SetBadStatus uses the actor's condition rate. Each
 * entry point reduces its case to a sign: positive for a benefit, negative for a drawback, zero
 * for none. setUpdownColor turns that sign into label visibility, gradient colours, the marker and
 * the arrow sprite.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonResistanceItem")]
    public class cMbUICommonResistanceItem : aMb
    {
        [SerializeField]
        private UISprite    m_Icon;
        [SerializeField]
        private UISprite    m_Arrow;
        [SerializeField]
        private GameObject  m_None;
        [SerializeField]
        private UILabel     m_MainText;
        [SerializeField]
        private UILabel     m_DownValue;

        public void SetElement( Common.eElement element, cBattleActor actor )
        {
            int updown = 0;

            string text = string.Empty;

            // Reflection outranks absorption, and both outrank the damage rate. An actor that
            // reflects an element is therefore never shown as weak to it.
            if( actor.ElementReflexRate(element) > 0 )
            {
                text = Text.Get("CommonResistanceDamageReflect");
                updown = 1;
            }
            else
            if( actor.ElementAbsorptionRate(element) > 0 )
            {
                text = Text.Get("CommonResistanceDamageDrain");
                updown = 1;
            }
            else
            {
                // The rate is a percentage of normal damage: 150 is weak, 100 is unchanged, 50 is
                // resisted and 0 is blocked. A negative rate keeps the empty text and the zero
                // sign.
                int rate = actor.ElementDamageRate( element );
                if( rate > 100 )            { text = Text.Get("CommonResistanceDamageWeak"); updown = -1; }
                else
                if( rate == 100 )           { updown = 0; }
                else
                if( rate > 0)               { text = Text.Get("CommonResistanceDamageResist"); updown = 1; }
                else
                if( rate == 0 )             { text = Text.Get("CommonResistanceDamageBlock"); updown = 1; }
            }

            if( m_MainText != null )
            {
                m_MainText.text = text;
            }

            // Runs after the text is set, so a zero sign hides the label whatever its content.
            this.setUpdownColor( updown );

            // Shows what remains of 100 after the down rate. For example, a down rate of 30
            // displays 70 through the format text.
            int value = 100 - actor.ElementDownRate(element);
            if( m_DownValue != null )
            {
                CSTransform.SetSafeActive( m_DownValue.cachedGameObject, true );
                m_DownValue.text = string.Format( Text.Get("CommonResistanceDownFormat"), value );
            }
        }

        public void SetWeaponType( Common.eWeaponType type, cBattleActor actor )
        {
            int updown = 0;

            string text = string.Empty;

            // Same order as SetElement: reflection first, then absorption, then the damage rate.
            if( actor.WeaponReflexRate(type) > 0 )
            {
                text = Text.Get("CommonResistanceDamageReflect");
                updown = 1;
            }
            else
            if( actor.WeaponAbsorptionRate(type) > 0 )
            {
                text = Text.Get("CommonResistanceDamageDrain");
                updown = 1;
            }
            else
            {
                // Same thresholds as for elements: above 100 is weak, exactly 100 is unchanged, 1
                // to 99 is resisted, and 0 is blocked.
                int rate = actor.WeaponDamageRate( type );
                if( rate > 100 )            { text = Text.Get("CommonResistanceDamageWeak"); updown = -1; }
                else
                if( rate == 100 )           { updown = 0; }
                else
                if( rate > 0)               { text = Text.Get("CommonResistanceDamageResist"); updown = 1; }
                else
                if( rate == 0 )             { text = Text.Get("CommonResistanceDamageBlock"); updown = 1; }
            }

            if( m_MainText != null )
            {
                m_MainText.text = text;
            }

            this.setUpdownColor( updown );

            // Same 100-minus display as for elements, using the weapon down rate.
            int value = 100 - actor.WeaponDownRate(type);
            if( m_DownValue != null )
            {
                CSTransform.SetSafeActive( m_DownValue.cachedGameObject, true );
                m_DownValue.text = string.Format( Text.Get("CommonResistanceDownFormat"), value );
            }
        }

        public void SetBadStatus( Common.cResistanceConditionData.eType type, cBattleActor actor )
        {
            // Shifts the condition rate onto the same percent scale. A condition rate of 0 becomes
            // 100 and reads as unchanged. 100 becomes 200 and reads as weakest. -40 becomes 60 and
            // reads as resisted. -100 or lower reads as blocked.
            int rate = actor.ConditionRate( type ) + 100;
            string text = string.Empty;
            int updown = 0;
            if( rate >= 200 )       { text = Text.Get("CommonResistanceBadStatusWeakest");     updown = -1; }
            else
            if( rate > 100 )        { text = Text.Get("CommonResistanceBadStatusWeak");        updown = -1; }
            else
            if( rate == 100 )       { updown = 0; }
            else
            if( rate > 0)           { text = Text.Get("CommonResistanceBadStatusResist");      updown = 1; }
            else                    { text = Text.Get("CommonResistanceBadStatusBlock");       updown = 1; }

            if( m_MainText != null )
            {
                m_MainText.text = text;
            }

            if( m_DownValue != null )
            {
                // Bad statuses have no reduction value, so the field is hidden in case an earlier
                // element or weapon call showed it.
                CSTransform.SetSafeActive( m_DownValue.cachedGameObject, false );
            }

            this.setUpdownColor( updown );
        }

        /// <summary>
        /// Zero hides the label and arrow and shows the no-change marker. Positive shows the label
        /// with the benefit gradient and the icon_arrow_blue sprite. Negative shows the drawback
        /// gradient and the icon_arrow_red sprite.
        /// </summary>
        private void setUpdownColor( int updown )
        {
            if( m_MainText != null )
            {
                // 変更なし
                if( updown == 0 )
                {
                    CSTransform.SetSafeActive( m_MainText.cachedGameObject, false );
                }
                // メリット
                else
                if( updown > 0 )
                {
                    CSTransform.SetSafeActive( m_MainText.cachedGameObject, true );
                    m_MainText.gradientBottom   = Utility.calcHexColorRGBA( 0x0090FFFF );
                    m_MainText.gradientTop      = Utility.calcHexColorRGBA( 0x00D2FFFF );
                    // Both colour branches set the same outline colour; only the gradient pair
                    // differs.
                    m_MainText.effectColor      = Utility.calcHexColorRGBA( 0x191919FF );
                }
                // デメリット
                else
                {
                    CSTransform.SetSafeActive( m_MainText.cachedGameObject, true );
                    m_MainText.gradientBottom   = Utility.calcHexColorRGBA( 0xE10019FF );
                    m_MainText.gradientTop      = Utility.calcHexColorRGBA( 0xFF6C00FF );
                    m_MainText.effectColor      = Utility.calcHexColorRGBA( 0x191919FF );
                }
            }

            if( m_None != null )
            {
                CSTransform.SetSafeActive( m_None, updown == 0 );
            }

            if( m_Arrow != null )
            {
                if( updown == 0 )
                {
                    CSTransform.SetSafeActive( m_Arrow.cachedGameObject, false );
                } 
                else
                {
                    CSTransform.SetSafeActive( m_Arrow.cachedGameObject, true );
                    m_Arrow.spriteName = ( updown <= 0 ) ? "icon_arrow_red" : "icon_arrow_blue";
                }
            }
        }
    }
}
