using UnityEngine;
using System;

namespace Samurai
{
    // #################################################################################
    /*  Description：リファレンスオブジェクト ベースクラス
     *  解説：集約管理対象となるオブジェクトのベースクラス。
     * 
     */
    /*! \class	aReferenceObject
     *  \brief	リファレンスオブジェクト ベースクラス
     */
    // #################################################################################
    [System.SerializableAttribute]
    abstract public class aReferenceObject
    {
        // ========================================================================
        //  Define variable.
        //
        int m_ReferenceCount = 0;	// reference count.
        /// <summary>
        /// Holds a name that a manager assigns to identify this object.
        /// </summary>
        string m_DetermineName = "";

        // ------------------------------------------------------------------------
        // constructor.
        public aReferenceObject()
        {
            // set initialize reference count.
            m_ReferenceCount = 0;
        }

        // ------------------------------------------------------------------------
        //  Get access.
        //
        //! ReferenceCount.
        public int ReferenceCount
        {
            // This count is unchecked, so calls to AddReference and Release must be kept balanced.
            get { return m_ReferenceCount; }
        }

        //! DetermineName.
        public virtual string DetermineName
        {
            // Virtual so a subclass can compute the name rather than store it.
            get { return m_DetermineName; }
            set{ m_DetermineName = value;}
        }

        // ------------------------------------------------------------------------
        /*!
         * 
         * \brief		increase reference count.
         * 
         * \param	なし
         * 
         * \return	reference count.
         *
         * ---------------------------------------
         */
        public virtual int AddReference()
        {
            // incrementing reference count.
            m_ReferenceCount++;

            // return reference count.
            return m_ReferenceCount;
        }

        // ------------------------------------------------------------------------
        /* 
         *  Release reference object.
         * 
         */
        //! 
        /*!
         * 
         * \brief		reduce reference count.
         * 
         * \param	なし
         * 
         * \return	reference count.
         */
        public virtual int Release()
        {
            // decrementing reference count.
            m_ReferenceCount--;

            // return reference count.
            return m_ReferenceCount;
        }
    }
}
