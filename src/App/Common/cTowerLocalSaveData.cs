/*
 * Stores a local snapshot of a tower battle in progress: deck slot HP and MP, per-command usage
 * counts, the kunoichi's MP, and damage and MP for five enemies. copyPlayerParam fills it from the
 * player and tower state. writePlayerParam writes it back after selecting the tower deck again. A
 * stored version string lets IsVersionValid reject data whose version is not in the list.
 */
using System;

namespace Samurai.App.Common {
	[Serializable]
	public class cTowerLocalSaveData {

		// 鍵
		public int m_ID;
		public int m_Floor;
		public int m_Count;
		public int m_Wave;

		static readonly string[] VersionList = new string[] {
			"13.0.0",
		};
		/// <summary>
		/// The first list entry is the current version. versionUpdate stamps it, and IsVersionValid
		/// accepts any entry in the list.
		/// </summary>
		static readonly string currentVersion = VersionList[0];

		public int[] SamuraiHP = new int[cDeck.SamuraiMax];
		public int[] SamuraiMP = new int[cDeck.SamuraiMax];
		/// <summary>
		/// Indexed as [deck slot, command].
		/// </summary>
		public int[,] SamuraiCommandUsageCount = new int[cDeck.SamuraiMax, cSamurai.SAMURAI_COMMAND_MAX];	// [番号 ][コマンド]
		public bool m_Enable = true;
		private string version = currentVersion;

		public uint m_UID;

		// データ
		public int CurrentDeckNo = 0;
		public int KunoichiMP;
		public int[] EnemyDamage = new int[5];
		public int[] EnemyMP = new int[5];
		public cTowerLocalSaveData() {
		}
		public void versionUpdate() {
			version = currentVersion;
		}
		public bool IsVersionValid()
		{
			foreach( string value in VersionList )
			{
				if( value == version )
				{
					return true;
				}
			}
			return false;
		}

		// プレイヤーからパラメータコピー
		public void copyPlayerParam() {
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			cPlayer player = pm.Player;
			cDeck deck = player.TowerDeck;

			CurrentDeckNo = player.TowerCurrentDeckNo;

			// Empty slots and null commands are skipped and keep their previous values.
			for(int i=0; i<cDeck.SamuraiMax; ++i) {
				cSamurai sam = deck.getSamurai(i);
				if(sam != null) {
					SamuraiHP[i] = sam.HP;
					SamuraiMP[i] = sam.MP;
					for(int j=0; j<cSamurai.SAMURAI_COMMAND_MAX; ++j) {
						if(sam.Command[j] != null) {
							SamuraiCommandUsageCount[i, j] = sam.Command[j].getUsageCount();
						}
					}
				}
			}
			KunoichiMP = player.Kunoichi.MP;
			// Copies exactly five enemies, so the tower's arrays must have at least five entries.
			for(int i=0; i<5; ++i) {
				EnemyDamage[i] = pm.Tower.EnemyDamage[i];
				EnemyMP[i] = pm.Tower.EnemyMP[i];
			}
		}

		// プレイヤーにパラメータ設定
		public void writePlayerParam() {
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			cPlayer player = pm.Player;
			// The deck is selected and rebuilt first so getSamurai returns the samurai the saved
			// slots refer to. Values return by slot index and line up only if the slot order
			// matches the time of copying.
			player.setTowerCurrentDeck( CurrentDeckNo );
			player.setTowerDeck();

			cDeck deck = player.TowerDeck;

			for(int i=0; i<cDeck.SamuraiMax; ++i) {
				cSamurai sam = deck.getSamurai(i);
				if(sam == null) {
					continue;
				}

				sam.HP = SamuraiHP[i];
				sam.MP = SamuraiMP[i];

				for(int j=0; j<cSamurai.SAMURAI_COMMAND_MAX; ++j) {
					if(sam.Command[j] != null) {
						sam.Command[j].setUsageCount(SamuraiCommandUsageCount[i, j]);
					}
				}
			}
			player.Kunoichi.MP = KunoichiMP;

			// copyPlayerParam never sets m_Wave; it must be filled in some other way before this
			// runs.
			pm.Tower.Wave = this.m_Wave;
			pm.Tower.SaveEnemyDamage(EnemyDamage);
			pm.Tower.SaveEnemyMP(EnemyMP);
		}

	}
}
