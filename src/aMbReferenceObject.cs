using UnityEngine;

namespace Samurai
{
    /// <summary>
    /// Reference-counted base for MonoBehaviours; the count is only a number and destroys nothing
    /// when it reaches zero.
    /// </summary>
    abstract public class aMbReferenceObject : aMb
    {
        // ========================================================================
        //  Define variable.
        //
        int m_ReferenceCount = 0;	// reference count.
        /// <summary>
        /// A name that the owning manager can use to identify the object.
        /// </summary>
        string m_DetermineName = "";

        // ------------------------------------------------------------------------
        //  Get access.
        //
        //! ReferenceCount.
        public int ReferenceCount
        {
            // The count can drop below zero when Release is called more often than AddReference.
            get { return m_ReferenceCount; }
        }

        //! DetermineName.
        public string DetermineName
        {
            // Starts as an empty string until assigned.
            get { return m_DetermineName; }
            set{ m_DetermineName = value;}
        }

        //! 
        /*!
         * 
         * \brief		initialize.
         * 
         * \param	なし
         * \param	なし
         * 
         * \return	無し
         */
        public override void Awake()
        {
            // set initialize reference count.
            m_ReferenceCount = 0;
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
        public int AddReference()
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
