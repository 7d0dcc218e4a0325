/*
 * Binds rune data to a shared item-thumbnail prefab inside a grid list. A cRuneThumbGridItemParam
 * carries one rune plus selection, equip, button-mode and thumbnail-style flags, and its nested
 * comparer lets a sort manager order those params by rune. cMbUICommonRuneThumbGridItem is
 * attached to a thumbnail through AddComponentToItemThumb. When the grid hands it a param,
 * applyListItemParam pushes the rune's icon, button mode, equip mark and favorite lock onto the
 * thumbnail, then runs an optional callback for extra per-screen changes.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Home;

namespace Samurai.App.Common
{
    public class cRuneThumbGridItemParam
    {
        public cRune            Rune;
        public bool             Select;
        public bool             Equip;
        public eBtnInputMode    ButtonMode      = eBtnInputMode.Enable;
        public bool             IsDefaultThumb  = true;


        public cRuneThumbGridItemParam( cRune rune = null,  bool isDefaultThumb = true )
        {
            Rune = rune;
            IsDefaultThumb = isDefaultThumb;
        }
        
        /// <summary>
        /// Non-generic comparer for sorting lists of params. Both arguments must be
        /// cRuneThumbGridItemParam, or the casts throw.
        /// </summary>
        public class cComparer : IComparer
        {
            private cRuneSortManager m_SortManager;
            public cComparer( cRuneSortManager sort )
            {
                m_SortManager   = sort;
            }
            
            int IComparer.Compare( object x, object y )
            {
                cRuneThumbGridItemParam Xparam    = (cRuneThumbGridItemParam)x;
                cRuneThumbGridItemParam Yparam    = (cRuneThumbGridItemParam)y;

                // The sort manager alone decides the order from the two runes, so changing its
                // sort keys reorders the grid.
                return m_SortManager.Compare( Xparam.Rune, Yparam.Rune );
            }
        }
    }
    
    public class cMbUICommonRuneThumbGridItem : aMbUICommonThumbGridItem
    {
        private System.Action<cRuneThumbGridItemParam, cPrefabControllerCommonItemThumb> applyCallBack;

        public static cMbUICommonRuneThumbGridItem AddComponentToItemThumb( cPrefabControllerCommonItemThumb thumb )
        {
            // Adding the component and binding the controller in one step means the controller is
            // set before the grid first calls applyListItemParam.
            var adder = thumb.Object.AddComponent<cMbUICommonRuneThumbGridItem>();
            adder.SetThumbController( thumb );
            return adder;
        }


        public override void applyListItemParam()
        {
            var prefab_thumb = this.m_ThumbController as cPrefabControllerCommonItemThumb;
            var rune_param = this.m_GridItemParam as cRuneThumbGridItemParam;

            // Does nothing when either the controller or the param is of another type, for example
            // a non-rune param reaching a rune thumb.
            if( prefab_thumb == null || rune_param == null )
                return;

            prefab_thumb.setRune( rune_param.Rune, eItemThumbType.Simple );
            prefab_thumb.setButtonMode( rune_param.ButtonMode );
            // Both branches set the favorite lock, so the flag only picks which equip marker the
            // thumbnail draws. Rune must be set here, because its Equip and Favorite are read.
            if( rune_param.IsDefaultThumb )
            {
                prefab_thumb.setEquip( rune_param.Rune.Equip );
                prefab_thumb.setLock( rune_param.Rune.Favorite );
            }
            else
            {
                prefab_thumb.setRuneEquip( rune_param.Rune.Equip );
                prefab_thumb.setLock( rune_param.Rune.Favorite );
            }
            // Runs last so the callback can override anything set above.
            if( applyCallBack != null ) applyCallBack( rune_param, prefab_thumb );
        }

        public void SetApplyCallback( System.Action<cRuneThumbGridItemParam, cPrefabControllerCommonItemThumb> callback )
        {
            applyCallBack = callback;
        }
    }
}
