/*
 * Tallies enemies defeated in battle as (enemy ID, count) entries in an ArrayList and keeps them
 * in PlayerPrefs as one comma-separated string. Add walks a party's member slots and counts each
 * non-null ID. Save writes "id,count," for each entry, Load rebuilds the list from that string,
 * and Clear empties both the list and the stored string.
 */
using System;
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using System.Collections.Generic;

namespace Samurai.App.Field
{
	//------------------------------
	//	戦闘で倒した敵のリスト
	//	戦闘でリスト追加する
	//	フィールドのコールバックで呼び出す
	//------------------------------
	public class cEnemyKilled
	{
		private const string LocalKey = "EnemyKilled";
		private const int MaxMember = 5;

		public class cKillCount {
			public cKillCount(Common.eEnemy id, int count) {
				ID = id;
				Count = count;
			}
			public Common.eEnemy	ID;
			public int				Count;
		};

		private ArrayList			m_List;
	
		public			cEnemyKilled() {
			this.m_List	= new System.Collections.ArrayList();
		}

		public ArrayList List {
			get { return m_List; }
		}

		public void	Clear()
		{
			this.m_List.Clear();
			PlayerPrefs.SetString(LocalKey, string.Empty);
		}

		public void Add( cEnemyParty p )
		{
			if ( ( p == null ) || (m_List == null) ) return;
			// Only slots 0 to 4 are read. A party holding the same enemy twice raises its count by
			// two.
			for ( int i=0 ; i < MaxMember ; i++ ) {
				cEnemyParty.cEnemyMember	e	= p.getEnemy(i);

				if ( e == null ) continue;
				
				eEnemy	id	= e.ID;
				if ( id == eEnemy.Null ) continue;

				Add( id );
			}
		}
	
		private void	Add( eEnemy	id )
		{
			// Linear search keeps one entry per ID.
			foreach ( cKillCount kill in m_List ) {
				if ( kill.ID == id ) {
					kill.Count++;
					return;
				}
			}

			m_List.Add( new cKillCount( id, 1 ) );
		}

		// シリアライズ
		public void Load()
		{
			m_List.Clear();

			try {
				string	serialized	= PlayerPrefs.GetString(LocalKey, string.Empty);
				if (serialized == string.Empty) return;
				string[]	parts	= serialized.Split(',');
				int		maxCount	= parts.Length;
				// Save ends with a comma, so Split gives an extra empty last element, which the
				// even rounding drops. Example: "3,2,7,1," splits into 5 parts, uses 4, and gives
				// (3,2) and (7,1).
				if ((maxCount & 1) != 0) maxCount--;
				for ( int i = 0 ; i < maxCount ; i += 2 ) {
					eEnemy	id	= (eEnemy)int.Parse( parts[i] );
					int		n	= int.Parse( parts[i+1] );
					m_List.Add( new cKillCount( id, n ) );
				}
			}
			catch ( Exception e ) {
				// A parse failure clears the list and also wipes the stored string.
				Clear();
				Debug.Log(e.ToString());
			}
		}
	
		public void Save()
		{
			try {
				string serialized = string.Empty;
				foreach ( cKillCount kill in m_List ) {
					serialized += ((int)kill.ID).ToString() + "," + kill.Count.ToString() + ",";
				}
				PlayerPrefs.SetString(LocalKey, serialized);
			}
			catch ( Exception e ) {
				Clear();
				Debug.Log(e.ToString());
			}
		}

		private int getCount(eEnemy id)
		{
			// IDs never recorded count as 0.
			foreach (cKillCount kill in m_List) {
				if (kill.ID == id) {
					return kill.Count;
				}
			}

			return 0;
		}
	};
}
