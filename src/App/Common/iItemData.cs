/*
 * Base for item data that loads two UI atlases, a main one and a thumbnail, from paths built from
 * the base name, a bundle name and an ID string, and counts references to them. loadAtlas and
 * loadThumbAtlas are coroutines. The first call loads through the resource manager, first asking
 * the global binder to fetch the item in high-spec mode. Later calls only add a reference to the
 * atlas already held. Each load or AddReference call is meant to be paired with a release, which
 * forgets the atlas once either its own count or the local count reaches zero. Subclasses supply
 * the names, IDs, division counts and category.
 */
namespace Samurai.App.Common
{
	public abstract class iItemData
	{
		private cUIAtlas			m_AtlasAsset;
		private cUIAtlas			m_ThumbAtlasAsset;
		/// <summary>
		/// Local count of references taken through this object, kept alongside the atlas's own
		/// reference count.
		/// </summary>
		private int					m_AtlasRefer;
		private int					m_ThumbAtlasRefer;
		private cMbResourceAsyncLoader 	  m_Sync;
		private cMbResourceAsyncLoader 	  m_ThumbSync;

		protected string			m_baseName;

		public iItemData( string baseName )
		{
			m_baseName = baseName;
		}

		protected abstract string	IDtoString		{ get; }
		protected abstract string	AssetBundleName	{ get; }
		protected abstract string	ThumbAssetBundleName	{ get; }

		public cUIAtlas AtlasAsset
		{
			get { return m_AtlasAsset; }
		}

		public cUIAtlas ThumbAtlasAsset
		{
			get { return m_ThumbAtlasAsset; }
		}

		/// <summary>
		/// 分割数
		/// </summary>
		public virtual int AtlasFrac
		{
			get { return 0; }
		}

		/// <summary>
		/// 分割数
		/// </summary>
		public abstract int ThumbFrac
		{
			get;
		}

		/// <summary>
		/// IDから数値変換
		/// </summary>
		public virtual int IDtoInt
		{
			get { return -1; }
		}

		/// <summary>
		/// IDから数値変換
		/// </summary>
		public abstract int IDtoIntThumb
		{
			get;
		}

		/// <summary>
		/// アセット読み込み先取得
		/// </summary>
		public virtual string GetAtlasPath()
		{
			// For example, base "Weapon", bundle "w01" and ID "0001" give
			// "Actor2D/Weapon/w01/0001".
			return "Actor2D/" + m_baseName + "/"+ AssetBundleName + "/"+IDtoString;
		}

		/// <summary>
		/// サムネイルアセット読み込み先取得
		/// </summary>
		public virtual string GetThumbAtlasPath()
		{
			// Appends "Thumb" to the base folder, as in "Actor2D/WeaponThumb/...", but still uses
			// IDtoString rather than a thumbnail ID.
			return "Actor2D/" + m_baseName + "Thumb/"+ ThumbAssetBundleName + "/"+IDtoString;
		}

		/// <summary>
		/// アセットの読み込み
		/// </summary>
		public System.Collections.IEnumerator loadAtlas( bool DLCDownloadMode = false )
		{
			// The count rises before any yield, so it is taken as soon as the coroutine starts.
			m_AtlasRefer++;

			if( m_AtlasAsset == null )
			{
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                // The binder is used only in high-spec mode, when it lacks this item and IDtoInt
                // is not negative. The base IDtoInt returns -1, so subclasses that don't override
                // it skip this path.
                if (gabb.HighSpecMode && !gabb.hasItem(this) && IDtoInt >= 0) {
                    yield return cGameManager.StartCoroutine(gabb.loadItem(this));
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(GetAtlasPath(), DLCDownloadMode );
				while( sync.IsLoading ) yield return null;

				// The atlas is kept in m_AtlasAsset, and the loader is then released.
				m_AtlasAsset = sync.UIAtlas;
				sync.Release();
			}
			else
			{
				// When the atlas is already loaded, both its own count and m_AtlasRefer go up by
				// one.
				m_AtlasAsset.AddReference();
			}
		}

		/// <summary>
		/// アセットの解放
		/// </summary>
		public void releaseAtlas()
		{
			if( m_AtlasAsset != null )
			{
				// Release returns the remaining count. At zero the atlas is forgotten and the
				// local count is reset, so the block below does nothing.
				int refer = m_AtlasAsset.Release();

				if( refer == 0 )
				{
					m_AtlasAsset = null;
					m_AtlasRefer = 0;
				}
			}

			// Otherwise the local count drops by one, and reaching zero forgets the atlas even if
			// the atlas's own count is still above zero.
			if( m_AtlasRefer > 0 )
			{
				m_AtlasRefer--;

				if( m_AtlasRefer == 0 )
				{
					m_AtlasAsset = null;
				}
			}
		}
		public UIAtlas getAtlas()
		{
			 return m_AtlasAsset!=null?m_AtlasAsset.UIAtlas:null;
		}

		public UnityEngine.Vector2 getAtlasSize( string key )
		{
			return m_AtlasAsset!=null?m_AtlasAsset.GetSize(key):UnityEngine.Vector2.zero;
		}

		public void AddReferenceAtlas()
		{
			if (m_AtlasAsset != null) 
			{
				m_AtlasAsset.AddReference();
				m_AtlasRefer++;
			}
		}

		public void AddReferenceThumbAtlas()
		{
			if (m_ThumbAtlasAsset != null) 
			{
				m_ThumbAtlasAsset.AddReference();
				m_ThumbAtlasRefer++;
			}
		}

		/// <summary>
		/// サムネイルアセットの読み込み
		/// </summary>
		public System.Collections.IEnumerator loadThumbAtlas( bool DLCDownloadMode = false )
		{
			m_ThumbAtlasRefer++;

			if( m_ThumbAtlasAsset == null )
			{
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if (gabb.HighSpecMode && !gabb.hasItemThumb(this) && IDtoIntThumb >= 0) {
                    yield return cGameManager.StartCoroutine(gabb.loadItemThumb(this));
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(GetThumbAtlasPath(), DLCDownloadMode);
				while( sync.IsLoading ) yield return null;
				
				m_ThumbAtlasAsset = sync.UIAtlas;
				sync.Release();
			}
			else
			{
				m_ThumbAtlasAsset.AddReference();
			}
		}

		/// <summary>
		/// サムネイルアセットの読み込み（ロード済みでなければfalse）
		/// </summary>
		public bool isLoadedThumbAtlasAndAddRefer()
		{
			// Returns false without changing any count when nothing is loaded; in that case
			// loadThumbAtlas is the way to get the atlas.
			if (m_ThumbAtlasAsset == null)	return false;
			m_ThumbAtlasRefer++;
			m_ThumbAtlasAsset.AddReference();
			return true;
		}
		
		
		/// <summary>
		/// サムネイルアセットの解放
		/// </summary>
		public void releaseThumbAtlas()
		{
			if( m_ThumbAtlasAsset != null )
			{
				int refer = m_ThumbAtlasAsset.Release();
				
				if( refer == 0 )
				{
					m_ThumbAtlasAsset = null;
					m_ThumbAtlasRefer = 0;
				}
			}
			
			if( m_ThumbAtlasRefer > 0 )
			{
				m_ThumbAtlasRefer--;
				
				if( m_ThumbAtlasRefer == 0 )
				{
					m_ThumbAtlasAsset = null;
				}
			}
		}
		
		/// <summary>
		/// サムネイルアトラスの取得
		/// </summary>
		public UIAtlas getThumbAtlas()
		{
			return m_ThumbAtlasAsset!=null?m_ThumbAtlasAsset.UIAtlas:null;
		}
		
		public UnityEngine.Vector2 getThumbAtlasSize( string key )
		{
			return m_ThumbAtlasAsset!=null?m_ThumbAtlasAsset.GetSize(key):UnityEngine.Vector2.zero;
		}

		// IDから数値変換
		public abstract int IDMaxThumb
		{
			get;
        }

        // IDから数値変換
        public virtual int IDMax
        {
            get { return 0; }
        }

        // カテゴリ取得
        public abstract int category
        {
            get;
        }
        /// <summary>
        /// アイテムのソート番号
        /// </summary>
        /// <returns>ソート番号</returns>
        public virtual ushort SortNo
        {
            get { return 0; }
        }
    }
}
