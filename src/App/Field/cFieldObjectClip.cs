/*
 * Holds how many faces the field view draws in front, to the side and behind, plus a separate far
 * front count. A float alpha value is kept one below each front count. The constructor sets
 * defaults, and setClip replaces only the two front counts, recomputing both alpha values each
 * time. Side and back never change after construction.
 */
using UnityEngine;

namespace Samurai.App.Field
{
    /// <summary>
    /// 標準描画クリップサイズ.
    /// </summary>
    public class cFieldObjectClip
    {
        //!< 正面描画面数.
        private int m_FrontClip;

        //!< 側面描画面数.
        private int m_SideClip;

        //!< 背面描画面数.
        private int m_BackClip;

        //!< 透過側面描画面数.
        private float m_AlphaClip;

        //!< 先方正面描画面数.
        private int m_FarFrontClip;

        //!< 先方透過側面描画面数.
        private float m_FarAlphaClip;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cFieldObjectClip()
        {
            // The defaults give Front 6, Alpha 5, Side 4, Back 1, FarFront 16 and FarAlpha 15.
            m_FrontClip     = 6;
            m_SideClip      = 4;
            m_BackClip      = 1;
            m_AlphaClip     = ( float )( m_FrontClip - 1 );
            m_FarFrontClip  = 16;
            m_FarAlphaClip  = ( float )( m_FarFrontClip - 1 );
        }

        /// <summary>
        /// フィールド描画クリップ設定.
        /// </summary>
        /// <param name="normal">通常描画クリップ.</param>
        /// <param name="far">先方描画クリップ.</param>
        public void setClip( int normal, int far )
        {
            // Any request at or below the side count of 4 is raised to 4, so the front counts
            // never drop below Side. Example: setClip(3, 20) gives Front 4, Alpha 3, FarFront 20
            // and FarAlpha 19.
            m_FrontClip     = ( normal <= m_SideClip ) ? ( m_SideClip )     : ( normal );
            m_AlphaClip     = ( float )( m_FrontClip - 1 );
            m_FarFrontClip  = ( far <= m_SideClip ) ? ( m_SideClip )        : ( far );
            m_FarAlphaClip  = ( float )( m_FarFrontClip - 1 );
        }

        /// <summary>
        /// 正面描画クリップ取得.
        /// </summary>
        public int Front
        {
            get { return m_FrontClip; }
        }

        /// <summary>
        /// 側面描画クリップ取得.
        /// </summary>
        public int Side
        {
            get { return m_SideClip; }
        }

        /// <summary>
        /// 背面描画クリップ取得.
        /// </summary>
        public int Back
        {
            get { return m_BackClip; }
        }

        /// <summary>
        /// 描画クリップ取得.
        /// </summary>
        public int Area
        {
            // Area reads the same field as Front, so the two always report the same value.
            get { return m_FrontClip; }
        }

        /// <summary>
        /// 透過側面描画クリップ取得.
        /// </summary>
        public float Alpha
        {
            get { return m_AlphaClip; }
        }

        /// <summary>
        /// 先方正面描画クリップ取得.
        /// </summary>
        public int FarFront
        {
            get { return m_FarFrontClip; }
        }

        /// <summary>
        /// 先方透過側面描画クリップ取得.
        /// </summary>
        public float FarAlpha
        {
            get { return m_FarAlphaClip; }
        }
    }
}
