/*
 * First evolution cut. It hands its move-set objects to the root script's RepositionItem to place
 * the material thumbnails, and reports how many move-set objects it has through LengthMoveSet.
 */
using System;
using UnityEngine;
using Galnovo.Demo.Common;
using Samurai;
using Samurai.App.Common;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponEvolution
{
    public class cCutEvolution1 : cCutAnimation
    {

        [SerializeField]
        private GameObject[] m_MoveSet;

        /// <summary>
        /// カットシーンの時に、画像を上から降ってくる演出をするために、上に配置する。
        /// </summary>
        private void RepositionItem()
        {
            RootScript.RepositionItem(m_MoveSet);
        }

        public Int32 LengthMoveSet
        {
            get
            {
                return m_MoveSet.Length;
            }
        }
    }
}
