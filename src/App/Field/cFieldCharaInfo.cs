/*
 * Serializable record of a character met during a quest: its grid position, facing, movement
 * pattern, power and agility. It also keeps the ID it was created with, which survives erasure.
 */
using UnityEngine;

namespace Samurai.App.Field {
	using Common;
	// クエスト中で出会うキャラクター.
	[System.Serializable]
	public class cFieldCharaInfo {
		//====================================
		// メンバ変数.
		//====================================
		private int						m_ID;			// ID.
		private int						m_X;			// マス座標X.
		private int						m_Y;			// マス座標Y.
		private eDir					m_Dir;			// 向き.
		private eEnemyMove				m_EnemyMove;	// 動き方.

		private int						m_Power;		// パワー.
		private int						m_Agility;		// スピード.
		/// <summary>
		/// Set only by the four-argument constructor and unchanged by `erase`, so it still holds
		/// the first ID.
		/// </summary>
		private int						m_OriginalID;	
		//====================================
		// プロパティ.
		//====================================
		public int ID {
			get{return m_ID;}
		}
		public int OriginalID {
			get{return m_OriginalID;}
		}
		public int X {
			get{return m_X;}
		}
		public int Y {
			get{return m_Y;}
		}
		public eDir Dir {
			get{return m_Dir;}
		}
		public eEnemyMove EnemyMove {
			get {return this.m_EnemyMove;}
			set {this.m_EnemyMove = value;}
		}
		public int Power {
			get{return m_Power;}
			set{m_Power = value;}
		}
		public int Agility {
			get{return m_Agility;}
			set{m_Agility = value;}
		}
		//====================================
		// コンストラクタ.
		//====================================
		public cFieldCharaInfo() {
			;
		}
		public cFieldCharaInfo(int _id, int _x, int _y, eDir _dir) {
			// Both IDs start equal; only `m_ID` changes afterwards.
			m_ID = m_OriginalID = _id;
			m_X  = _x;
			m_Y  = _y;
			m_Dir = _dir;
		}
		//====================================
		// パブリックメソッド.
		//====================================
		public void set(int _x, int _y, eDir _dir) {
			// Moves and turns the character without touching its IDs or stats.
			m_X  = _x;
			m_Y  = _y;
			m_Dir = _dir;
		}
		//====================================
		// ゲーム用：消去.
		//====================================
		public void erase() {
			// Marks the entry erased with -1, while `OriginalID` keeps the first value.
			m_ID = -1;
		}
	}
}
