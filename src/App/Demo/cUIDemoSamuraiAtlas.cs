/*
 * Atlas wrapper over a samurai's atlas that keeps a reference on the samurai data for as long as
 * it is held.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
	/// <summary>
	/// Class cUIDemoSamuraiAtlas
	/// </summary>
	public class cUIDemoSamuraiAtlas : cUIAtlas
	{
		private cSamuraiData m_SamuraiData;

		public cUIDemoSamuraiAtlas(cSamuraiData data):base(data.getAtlas()) {
			m_SamuraiData = data;
			// The constructor takes one reference on the samurai data's atlas and one on itself.
			// Each Release passes one release back to the samurai data as well.
			m_SamuraiData.AddReferenceAtlas();
			
			DetermineName = data.AtlasPath + "[DemoSamuraiAtlas]";
			
			AddReference();
		}
		
        // アトラスを解放する
        // @return	アトラスの参照カウント
        public override int Release()
        {
            // 解放して参照カウントを取得する
            int count = base.Release();

            if( m_SamuraiData != null )
            {
                m_SamuraiData.releaseAtlas();
            }

            return count;
        }
	}
}
