/*
 * Lets a renderer's materials be edited per object and later put back. The constructor snapshots
 * sharedMaterials, Modify swaps in instance copies through Renderer.materials, and Restore
 * reassigns the snapshot and then calls Release to destroy the copies. Get returns null until
 * Modify has run.
 */
using UnityEngine;

namespace Samurai
{
    public class cMaterialsProxy
    {
        private Renderer   m_Renderer;
        private Material[] m_Materials;
        private Material[] m_BackupMaterials;
        private bool       m_Modify;

        public cMaterialsProxy( Renderer renderer )
        {
            m_Renderer        = renderer;
            m_Materials       = null;
            m_BackupMaterials = m_Renderer.sharedMaterials;
            m_Modify          = false;
        }

        /// <summary>
        /// Counts from the snapshot, so it bounds both the copies and the shared originals.
        /// </summary>
        public int Count { get { return m_BackupMaterials.Length; } }
        
        public void Modify()
        {
            // Repeated calls keep the first set of copies instead of making new ones.
            if ( m_Modify )
            {
                return;
            }

            m_Modify   = true;
            m_Materials = m_Renderer.materials;
        }
        
        public Material[] Get()
        {
            return m_Materials;
        }

        public Material Get( int n )
        {
            if ( m_Materials != null && 0 <= n && n < Count )
            {
                return m_Materials[n];
            }
            return null;
        }

        public Material GetShared( int n )
        {
            if ( 0 <= n && n < Count )
            {
                return m_BackupMaterials[n];
            }
            return null;
        }

        public void Restore()
        {
            if ( !m_Modify )
            {
                return;
            }
            
            m_Renderer.materials = m_BackupMaterials;

            // Release clears m_Modify, so a later Modify makes fresh copies.
            Release();
        }

        public void Release()
        {
            m_Modify = false;
            
            if ( m_Materials != null )
            {
                for ( int m = 0; m < m_Materials.Length; ++m )
                {
                    GameObject.DestroyObject( m_Materials[m] );
                }
                m_Materials = null;
            }
        }
    }
}
