/*
 * A third-cut component that passes its NEW symbol object to RootScript's Cut3TurnBrandnew and
 * asks RootScript to rotate the weapon. Neither method does any work of its own.
 */
using UnityEngine;
using Samurai;


namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cCutMain3 : cCutAnimation
    {
        [SerializeField]
        private GameObject m_SymbolNew;

        /************************************************************************/

        private void Cut3TurnBrandnew()
        {
            aMb.printf( "【新規で手に入れた武器にはＮＥＷ】" );
            RootScript.Cut3TurnBrandnew( m_SymbolNew );
        }

        private void RotateWeapon()
        {
            RootScript.Cut3RotateWeapon();
        }
    }
}
