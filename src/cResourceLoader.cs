/*
 * Collects and preloads the downloadable assets that gacha presentations need. As an
 * iGachaInfoCallback it is cleared through InitGachaInfo and then given each gacha through
 * GetGachaInfo. That method records the actor paths, and the samurai or weapon data, whose paths
 * have a DLC manifest. GachaCMLoad then loads every recorded directory and atlas with at most two
 * coroutines queued at a time, reports progress through rateCallback, and holds
 * IsLoadingGachaCMLoad true until the run finishes. GetGachaLineup is separate: it returns the
 * manifests for every listed samurai and weapon whose assets are not yet in the load-all cache.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai
{
	namespace App.Home
	{
		public class cResourceLoader : iGachaInfoCallback
		{
			/// <summary>
			/// This is an exclusive upper bound on the weapon ids scanned in GetGachaLineup;
			/// cWeaponData.Count also limits the scan.
			/// </summary>
			private const int WEAPON_ID_END = 2001;

			/// <summary>
			/// Sets are used so that a path or data entry shared by several gachas is loaded only
			/// once.
			/// </summary>
			private	HashSet<string>				m_paths;
			private	HashSet<cSamuraiData>		m_samurais;
			private	HashSet<cWeaponData>		m_weapons;

			public cResourceLoader()
			{
				this.m_paths		= new HashSet<string>();
				this.m_samurais		= new HashSet<cSamuraiData>();
				this.m_weapons		= new HashSet<cWeaponData>();
				// The constructor only needs the sets emptied, which InitGachaInfo does whatever
				// list it is given.
				this.InitGachaInfo( null );
			}

			private IEnumerator LoadDirectory( string path )
			{
				// Loading works on the whole containing directory, and it is skipped when the
				// resource manager already reports that directory in its load-all cache.
				string	dir = Path.GetDirectoryName( path );
				if( cResourceManager.GetInstance().IsExistsLoadAllFromPathCache( dir ) == true )	yield break;

				cAssetBundle ab = cResourceManager.GetInstance().LoadDirectory( dir, true, false );
				while( ab.IsLoading == true ) yield return null;
				ab.Unload( false );
			}

			private IEnumerator LoadSamuraiAtlas( cSamuraiData samurai )
			{
				// ラッパーキャッシュ
				yield return cGameManager.StartCoroutine( samurai.loadAtlas( false ) );
				samurai.releaseAtlas();
			}

			private IEnumerator LoadWeaponAtlas( cWeaponData weapon )
			{
				// ラッパーキャッシュ
				yield return cGameManager.StartCoroutine( weapon.loadAtlas( false ) );
				weapon.releaseAtlas();
			}

			public void InitGachaInfo( List<cGachaOperationData.cGachaListData> gachaList )
			{
				// This clears everything collected so far, so a new round of GetGachaInfo calls
				// starts empty.
				this.m_paths.Clear();
				this.m_samurais.Clear();
				this.m_weapons.Clear();
			}

			public void GetGachaInfo( cGachaOperationData.cGachaListData gacha )
			{
				cResourceManager rm = cResourceManager.GetInstance();

				// The first CM entry alone decides whether the gacha is read as samurai or weapon,
				// and samurai wins if both are set. CM must therefore have at least one entry; if
				// that entry has neither, nothing is collected.
				if( gacha.CM[0].Samurai != null )
				{
					// 各武将の背景になるアトラスのプレハブが収まっているディレクトリを集めていく
					foreach( var cm in gacha.CM )
					{
						cSamurai cmSamurai = cm.Samurai;
						string path = cmSamurai.ActorPath;

						cDlcManifest man = rm.getDlcManifest( path, eDLCManifestGetMode.PrefabName );

						//---------------------------------------------------------------
						// DLCかどうか確認
						//---------------------------------------------------------------
						if( man != null )
						{
							// Only entries whose actor path has a DLC manifest are recorded, and
							// the path is kept so its directory gets loaded too.
							this.m_samurais.Add( cmSamurai.Data );
							this.m_paths.Add( path );
						}
					}
				}
				else if( gacha.CM[0].WeaponData != null )
				{
					foreach( var cm in gacha.CM )
					{
						cWeaponData cmWeaponData = cm.WeaponData;
						string path = cmWeaponData.ActorPath;

						cDlcManifest man = rm.getDlcManifest( path, eDLCManifestGetMode.PrefabName );

						//---------------------------------------------------------------
						// DLCかどうか確認
						//---------------------------------------------------------------
						if( man != null )
						{
							this.m_weapons.Add( cmWeaponData );
							this.m_paths.Add( path );
						}
					}
				}
			}

			public bool IsLoadingGachaCMLoad{ get; private set; }
			public IEnumerator GachaCMLoad( cGachaOperationData gachaData, System.Action<int> rateCallback )
			{
				this.IsLoadingGachaCMLoad = true;

				HashSet<string>				paths = m_paths;
				HashSet<cSamuraiData>		samurais = m_samurais;
				HashSet<cWeaponData>		weapons = m_weapons;
				cResourceManager.GetInstance().ClearExistsFromPathCache();

				ArrayList	corList = new ArrayList();

				// rateCallback always receives this total. It is called once after each item is
				// queued and again on every frame while the remaining coroutines finish, so the
				// number of calls can exceed sum.
				int			sum = paths.Count + samurais.Count + weapons.Count;

				foreach( var path in paths )
				{
					// A non-null return is a started coroutine, and the loop waits for it before
					// queuing the next item; otherwise the item stays pooled in corList.
					Coroutine	co = cCoroutine.PoolOrStartByLimit( this.LoadDirectory( path ), corList, 2 );
					if( co != null ) yield return co;
					rateCallback( sum );
				}

		        foreach( var samurai in samurais )
		        {
		            Coroutine co = cCoroutine.PoolOrStartByLimit( this.LoadSamuraiAtlas( samurai ), corList, 2 );
		            if( co != null ) yield return co;
		            rateCallback( sum );
		        }

		        foreach( var weapon in weapons )
		        {
		            Coroutine	co = cCoroutine.PoolOrStartByLimit( this.LoadWeaponAtlas( weapon ), corList, 2 );
		            if( co != null ) yield return co;
		            rateCallback( sum );
		        }

		        // The pooled coroutines are stepped once per frame until Run reports that none
		        // remain.
		        while( cCoroutine.Run( corList, 50 ) == true )
		        {
		            yield return null;
		            rateCallback( sum );
		        }

				// The flag is cleared only when the whole run completes.
				this.IsLoadingGachaCMLoad = false;
			}

			public HashSet<cDlcManifest> GetGachaLineup()
			{
				cGameParamManager	pm          = cGameManager.GetInstance().ParamManager;
				cResourceManager	rm			= cResourceManager.GetInstance();
				HashSet<int>		sortNo_samurai = new HashSet<int>();
				HashSet<int>		sortNo_weapon = new HashSet<int>();
				HashSet<cDlcManifest>man_set = new HashSet<cDlcManifest>();

				// Index 0 is skipped. Only the first samurai for each SortNo is checked, and any
				// later one with the same SortNo is ignored.
				for( int i = 1; i < cSamuraiData.Count; i++ )
		        {
		            eSamurai		no		= ( eSamurai )i;
		            cSamuraiData    data    = pm.getSamuraiData( no );
		            if( data.SortNo == 0 )	continue;	// 非表示データは除く
					if( data.VoiceActor == "???" )						continue;	// まだ登場していない武将も除く
					if( sortNo_samurai.Add( (int)data.SortNo ) == true )
		            {
		                string          aimagePath = data.AtlasPath;
						string			dir = Path.GetDirectoryName( aimagePath );
						bool			inLoadAll = cResourceManager.GetInstance().IsExistsLoadAllFromPathCache( dir );
						cDlcManifest	man = rm.getDlcManifest( aimagePath, eDLCManifestGetMode.PrefabName );
		                // A manifest is added only when DLC exists and its directory is not
		                // already in the load-all cache; the voice cue sheet under "ADX2/" is
		                // checked the same way.
		                if( man != null && inLoadAll == false )
		                {
		                    man_set.Add( man );
		                }

		                //---------------------------------------------------------------

		                string          cpkPath = "ADX2/" + data.CueSheetName;

		                //---------------------------------------------------------------

		                inLoadAll = cResourceManager.GetInstance().IsExistsCPKFromPathCache( cpkPath );
		                cDlcManifest    cpkMan = rm.getDlcManifestFromCpkPath( cpkPath );

		                if( cpkMan != null && inLoadAll == false )
		                {
		                    man_set.Add( cpkMan );
		                }
		            }
				}

				// The scan includes eWeapon.None and stops at the smaller of WEAPON_ID_END and
				// Count. For example, with Count 2500 the last id checked is 2000.
				for( eWeapon no = eWeapon.None; (int)no < WEAPON_ID_END && (int)no < cWeaponData.Count; ++no )
				{
					cWeaponData    data    = pm.getWeaponData( no );
		            if( data.SortNo == 0 ) continue;			// 非表示データは除く
					if( sortNo_weapon.Add( (int)data.SortNo ) == true )
		            {
		                string                  aimagePath = data.GetAtlasPath();
						string					dir = Path.GetDirectoryName( aimagePath );
						bool					inLoadAll = cResourceManager.GetInstance().IsExistsLoadAllFromPathCache( dir );
						cDlcManifest			man = rm.getDlcManifest( aimagePath, eDLCManifestGetMode.PrefabName );
		                if( man != null && inLoadAll == false )
		                {
		                    man_set.Add( man );
		                }
		            }
				}

				// The set merges a manifest that is shared by several entries into one element.
				return man_set;
			}
		}
	}
}
