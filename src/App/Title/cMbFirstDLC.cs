using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Title
{
	/// <summary>
	/// Checker of the first download, on the UIFirstDownload prefab. It picks the data that the
	/// download before the tutorial fetches, and loads the sprites of each intro animation state
	/// from the bundle m_SpritePath + state name.
	/// </summary>
	[AddComponentMenu("Samurai/UI/FirstDLC")]
	public class cMbFirstDLC : aMb
	{
		public string m_SpritePath;

		private bool m_IsAwaked;

		/// <summary>
		/// Bundles that this download has brought, by name, so they count as present before the
		/// path cache is read again.
		/// </summary>
		private HashSet<string> m_Downloaded = new HashSet<string>();

		private Dictionary<string, cAssetBundle> m_Sprites = new Dictionary<string, cAssetBundle>();

		public bool IsAwaked
		{
			get { return m_IsAwaked; }
		}

		/// <summary>
		/// True when the manifest names data for before the tutorial that is not on the device.
		/// False while there is no manifest yet.
		/// </summary>
		public bool IsNeedDownload
		{
			get
			{
				cResourceManager rm = cResourceManager.GetInstance();
				List<cDlcManifest> manifests = rm.getDlcManifestList();
				if( manifests == null ) return false;

				return manifests.Exists( m => DataCheckProcess( 0, m, () => IsExists( rm, m ) ) );
			}
		}

		public override void Awake()
		{
			base.Awake();
			m_IsAwaked = true;
		}

		public override void OnDestroy()
		{
			foreach( cAssetBundle ab in m_Sprites.Values ) ab.Unload( false );
			m_Sprites.Clear();

			base.OnDestroy();
		}

		public bool DataCheckProcess( int num, cDlcManifest manifest, Func<bool> isExists )
		{
			if( manifest.cache == eCacheType.OnMemory ) return false;

			return manifest.downloadType == eDownloadType.BeforeTutorial && !isExists();
		}

		public void assetBundleCallback( cAssetBundle ab )
		{
			m_Downloaded.Add( ab.DetermineName );
		}

		public IEnumerator LoadSprite( string state )
		{
			if( string.IsNullOrEmpty( state ) || m_Sprites.ContainsKey( state ) ) yield break;

			cAssetBundle ab = cResourceManager.GetInstance().Load( m_SpritePath + state );
			m_Sprites.Add( state, ab );
			while( ab.IsLoading ) yield return null;
		}

		public void UnloadSprite( string state )
		{
			cAssetBundle ab;
			if( state == null || !m_Sprites.TryGetValue( state, out ab ) ) return;

			m_Sprites.Remove( state );
			ab.Unload( false );
		}

		private bool IsExists( cResourceManager rm, cDlcManifest manifest )
		{
			string name = manifest.baseDlcName;
			if( m_Downloaded.Contains( name ) ) return true;

			return manifest.dataType == eDataType.Cpk ? rm.IsExistsCPKFromPathCache( name ) : rm.IsExistsLoadAllFromPathCache( name );
		}
	}
}
