/*
 * Holds the tower floor table read from a binary stream. load reads consecutive floor records
 * until the end of the stream, each with its rewards, experience values and one enemy party per
 * wave. The records are stored so that floor numbers index the list directly. cEnemyParty also
 * builds battle-ready enemies in a fixed drawing order.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;

namespace Samurai.App.Common {
public class cTowerData {
	public const int ENEMY_MAX = 5;
	
	/// <summary>
	/// Index 0 holds null so that floor n sits at index n; FloorNum therefore counts that empty
	/// slot too.
	/// </summary>
	private ArrayList m_Floor = new ArrayList();		// 先頭はnullでフロアは1から始まる。
	
	public cTowerData () {
	}
	public int FloorNum {
		get {
			return m_Floor.Count;
		}
	}
	/// <summary>
	/// Out-of-range indexes give null, and so does index 0.
	/// </summary>
	public cTowerData.cFloor getFloorInfo(int index) {
		if (index < 0 || m_Floor.Count <= index ) {
			return null;
		}
		return (cTowerData.cFloor)m_Floor[ index ];
	}
	
	public void load( cBinaryReader reader ) {
		m_Floor.Add(null);		// フロアは1origine
		// Each pass reads one whole floor record, so the stream must end exactly on a record
		// boundary.
		while (reader.Reader.BaseStream.Position < reader.Reader.BaseStream.Length ) {
			m_Floor.Add(new cTowerData.cFloor( reader ));
		}
	}
	public class cEnemyParty {
		private ushort 	m_BGM;
		/// <summary>
		/// Five slots, read as pairs of enemy id and level; a slot holding eEnemy.None is empty.
		/// </summary>
		private eEnemy[]	m_Enemy	= new eEnemy[ ENEMY_MAX ];
		private ushort[]	m_Level	= new ushort[ ENEMY_MAX ];

		public cEnemyParty( cBinaryReader reader ) {
			m_BGM			= reader.getUShort();
			for( int i=0; i<ENEMY_MAX; ++i ) {
				m_Enemy[ i ]	= (eEnemy)reader.getUShort();
				m_Level[ i ]	= reader.getUShort();
			}
		}
		
		public ushort  BGM {
			get {
				return m_BGM;
			}
		}
		
		public eEnemy[]  Enemy {
			get {
				return m_Enemy;
			}
		}
		
		public ushort[]  Level {
			get {
				return m_Level;
			}
		}
		
		public cEnemy[]  BattleEnemys {
			get {
				// 描画順を考慮
				int[] enemyIndex = new int[] {3, 1, 0, 2, 4};
				// Builds enemies in slot order 3, 1, 0, 2, 4, skipping empty slots and passing
				// each slot's level.
				return (
					from i in enemyIndex
					where (Enemy[i] != eEnemy.None)
	                select new cEnemy(cGameManager.GetInstance().ParamManager.getEnemyData(Enemy[i]), Level[i], 1.0f)
				).ToArray();
			}
		}

		/// <summary>
		/// Returns slot indexes in the same order and with the same skips as BattleEnemys, so the
		/// two arrays line up. Example: with only slots 0 and 3 filled, the result is [3, 0].
		/// </summary>
		public int[] BattleIndexes {
			get {
				// 描画順を考慮
				int[] enemyIndex = new int[] {3, 1, 0, 2, 4};
				return (
					from i in enemyIndex
					where (Enemy[i] != eEnemy.None)
					select i
				).ToArray();
			}
		}
	};
	
	public class cFloor {
		private ushort 				m_No;
		private ushort 				m_BG;
		private short 				m_Life;
		private eItemCategory 		m_RewardCategory;
		private short 				m_RewardID;
		private int 				m_RewardNum;
		private int					m_PlayerExp;
		private int					m_SamuraiExp;
		private int					m_SamuraiLevel;
		private int					m_SamuraiPower;
		private ushort				m_WaveCount;
		private cEnemyParty[]		m_EnemyParty;
		/// <summary>
		/// Field order matches the binary layout: the header values are read in the order below,
		/// then the wave count, then that many enemy party records.
		/// </summary>
		public cFloor( cBinaryReader reader ) {
				m_No				= reader.getUShort();
				m_BG 				= reader.getUShort();
				m_Life				= reader.getShort();
				m_RewardCategory	= (eItemCategory)reader.getUShort();
				m_RewardID			= reader.getShort();
				m_RewardNum			= reader.getInt();
				m_PlayerExp			= reader.getInt();
				m_SamuraiExp		= reader.getInt();
				m_SamuraiLevel		= reader.getShort();
				m_SamuraiPower		= reader.getInt();
				m_WaveCount			= reader.getUShort();
				// One enemy party per wave, read right after the floor header.
				m_EnemyParty		= new cEnemyParty[m_WaveCount];
				for( int i = 0; i <m_WaveCount; i++ ) {
					m_EnemyParty[i] = (new cEnemyParty(reader));
				}
		}
		
		public ushort  No {
			get {
				return m_No;
			}
		}
		public ushort  BG {
			get {
				return m_BG;
			}
		}
		
		public short  Life {
			get {
				return m_Life;
			}
		}
		
		public eItemCategory  RewardCategory {
			get {
				return m_RewardCategory;
			}
		}
		
		public int  RewardID {
			get {
				return m_RewardID;
			}
		}
		
		public int  RewardNum {
			get {
				return m_RewardNum;
			}
		}
		
		public int  PlayerExp {
			get {
				return m_PlayerExp;
			}
		}
		public int  SamuraiExp {
			get {
				return m_SamuraiExp;
			}
		}
		public int  SamuraiLevel {
			get {
				return m_SamuraiLevel;
			}
		}
		public int  SamuraiPower {
			get {
				return m_SamuraiPower;
			}
		}
		public ushort  WaveCount {
			get {
				return m_WaveCount;
			}
		}
		
		public cEnemyParty[]  EnemyParty {
			get {
				return m_EnemyParty;
			}
		}
		
		/// <summary>
		/// Returns null for an index outside the wave range.
		/// </summary>
		public cEnemyParty getEnemyParty(int index) {
			if (index < 0 || m_EnemyParty.Length <= index) {
				return null;
			}
			if (EnemyParty == null) {
				return null;
			}
			return EnemyParty[index];
		}
	}//　End of class
}
}
