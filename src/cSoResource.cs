/*
 * Reference-counted holder for a loaded scriptable object. Construction registers it with the
 * resource manager and adds a reference to the optional memory checker. When the count drops to
 * zero or below, Release undoes both and drops the object.
 */
namespace Samurai
{
	using UnityEngine;
	using Samurai.App;
	using Samurai.SDebug;

	// ============================================================

	/**
		リソースのキャッシュ情報を管理するクラスの基底.
	*/
	[System.Serializable]
	public class cSoResource : aReferenceObject
	{
		private int m_Index;
		private aSo m_So;
		private cMemoryUsedChecker m_memChecker;

		/** コンストラクタ. */
		public cSoResource( aSo so, cMemoryUsedChecker memChecker = null )
		{
			m_So = so;
			if( memChecker != null ){
				m_memChecker = memChecker;
				m_memChecker.AddReference();
			}
			// The constructor needs a live cResourceManager instance, while Release checks for
			// one.
			cResourceManager.GetInstance().AddSoResourceList( this );
		}

		/** リソースグループ内での配列番号.(リソースロード管理用) */
		public int Index{
			get{ return this.m_Index; }
			set{ this.m_Index = value; }
		}

		/** ロードしたスクリプタブルオブジェクトを取得する.(開発用). */
		public aSo So{ get{ return this.m_So; } }

		/** 参照カウンタをデクリメントする. */
		public override int Release()
		{
			int count = base.Release();
			// Cleanup runs only when the base count reaches zero or below. Earlier releases just
			// return the remaining count.
			if( count <= 0 ){
				if( cResourceManager.GetInstance() != null ){
					cResourceManager.GetInstance().RemoveSoResourceList( this );
				}
				m_So = null;
				if( m_memChecker != null ){
					m_memChecker.Release();
					m_memChecker = null;
				}
			}
			return count;
		}
	}

}
