/*
 * Holds the outcome of a battle: an identifier, player and samurai experience, reward and bonus
 * reward items, and two per-slot result arrays of 6 and 5 entries. It is serializable, and the
 * version and bonus reward fields are marked optional so that data saved without them still loads.
 * The constructor and clear reset the values, and copy overwrites this instance from another one.
 */
#define NO_SEND_CRASH_REPORT
#define NO_GAME_RESUME_ON_IGAWA
#define IMAGIN_IN_APP_APRICOT
#define ONLY_ONE_HAVEN_KEY
#define UNSPLIT_UNIQUE_ITEM
#define NO_PLAYERPREFS
#define NO_COMMON_VALUE_BATTLE_MAIN_ENEMY_TURN_SKIP
using Samurai.App.Common;
using System;
using UnityEngine;

namespace Samurai.App.Battle {
	[Serializable]
	public class cBattleInfomation 
	{
		/// <summary>
		/// Deserialization does not run field initializers, so this value comes from the saved
		/// data, or from OnDeserialized when it is missing.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		private string version = currentVersion;
		private static readonly string[] VersionList = {"1.5.0"};
		//==========================================
		public cBattleInfomation()
		{
			clear () ;
		}

		//==========================================
		private static readonly string currentVersion = VersionList [0];

		private uint 	m_UniqueID ;
		private int 	m_PlayerExp ;
		private int 	m_SamuraiExp ;
		private cItem[] m_Reward ;

        [System.Runtime.Serialization.OptionalField]
        private cItem[] m_BonusReward;

		private uint[] 	m_SamuraiResultList ;
		private uint[] 	m_EnemyResultList ;

		//==========================================
		public uint					UniqueID             { get { return( m_UniqueID ) ; } set { m_UniqueID = value ; } }
		public int 					PlayerExp            { get { return( m_PlayerExp ) ; } set { m_PlayerExp = value ; } }
		public int 					SamuraiExp           { get { return( m_SamuraiExp ) ; } set { m_SamuraiExp = value ; } }
		public cItem[]				Reward               { get { return( m_Reward ) ; } set { m_Reward = value ; } }
        public cItem[] BonusReward
        {
            get { return (m_BonusReward); }
            set { m_BonusReward = value; }
        }

		public uint[]				SamuraiResultList    { get { return( m_SamuraiResultList ) ; } set { m_SamuraiResultList = value ; } }
		public uint[]				EnemyResultList      { get { return( m_EnemyResultList ) ; } set { m_EnemyResultList = value ; } }

		//==========================================
		public void	clear()
		{
			m_UniqueID    = 0 ;
			m_PlayerExp   = 0 ;
			m_SamuraiExp  = 0 ;
			m_Reward      = null ;

			clearResultList();
		}

		//==========================================
		public void	clearResultList()
		{
			const int SAMURAI_RESULT_LIST = 6 ;
			const int ENEMY_RESULT_LIST   = 5 ;
			// The arrays are replaced rather than zeroed in place; copy relies on these sizes of 6
			// and 5.
			m_SamuraiResultList = new uint[ SAMURAI_RESULT_LIST ] ;
			m_EnemyResultList   = new uint[ ENEMY_RESULT_LIST ] ;
		}

		//==========================================
		public void	copy( cBattleInfomation battleinfo )
		{
			// A null source resets this instance instead of failing.
			if( battleinfo == null ){
				clear() ;
			}else{
				m_UniqueID    = battleinfo.m_UniqueID ;
				m_PlayerExp   = battleinfo.m_PlayerExp ;
				m_SamuraiExp  = battleinfo.m_SamuraiExp ;
				// Only the array reference is copied, so both instances share the same reward
				// items.
				m_Reward      = battleinfo.m_Reward ;

				// All 6 samurai results are copied.
				for( int i=0; i<6; ++i ){
					// copy writes into the existing arrays, so both this instance and the source
					// must hold arrays at least this long. A shorter array set through the
					// properties throws IndexOutOfRangeException.
					m_SamuraiResultList[i] = battleinfo.m_SamuraiResultList[i] ;
				}

				for( int i=0; i<5; ++i ){
					m_EnemyResultList[i] = battleinfo.m_EnemyResultList[i] ;
				}
			}
		}

		//==========================================
		[System.Runtime.Serialization.OnDeserialized()]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext sc) {
			// セーブデータを読み込んでバージョンが入ってなかったら入れておく
			if (string.IsNullOrEmpty (version)) {
				// Deserialization skips constructors and field initializers, so a save without the
				// field would otherwise leave version null.
				version = currentVersion;
			}
		}
	}

}
