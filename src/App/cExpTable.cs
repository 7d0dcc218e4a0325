/*
 * Holds the level tables read from the "Exp" asset and answers level, experience and limit
 * questions from them. loadExpData must run first: it reads nine sections, each an int count
 * followed by that many records, into arrays whose index the getters use directly as the level.
 * Rarity caps come from scanning the Limit field of the samurai, parts and weapon tables, and the
 * samurai cap is raised by the AddLevel of the current parts level. Most lookups outside their
 * range return 0 or -1, and the "is max" checks rely on that 0.
 */
using Samurai.App.Common;


namespace Samurai.App
{
	/// <summary>
	/// 武将・プレイヤー・ゲームの成長値テーブル
	///
	/// レベルがわかっている時に経験値を取得したり
	/// 経験値がわかっているときにレベルを取得したりすることができる
	///	</summary>
	public class cExpTable
	{
		/// <summary>
		/// Each array is filled only by loadExpData, and the getters index it by level, so entry i
		/// is read as level i.
		/// </summary>
		private cSamuraiExpData[]			m_SamuraiExpData;		// 武将の攻撃力・ＨＰ・回復力・（巧みさ）の成長テーブル（レベル順）
		private cExpData[]					m_SamuraiCommandExpData;// 武将指揮の経験値テーブル（レベル順）
		private cSamuraiPartsCountData[]	m_SamuraiPartsCountData;// 武器カードのブラッシュアップ数の経験値テーブル（レベル順）
		private cExpData[]					m_KunoichiExpData;		// プレイヤーのくノ一経験値テーブル（レベル順）
		private cPlayerExpData[]			m_PlayerExpData;		// プレイヤーの経験値テーブル（レベル順）
		private cExpData[]					m_VipMoneyData;			// VIPレベルごとに必要なお金テーブル（レベル順）
		private cWeaponExpData[]			m_WeaponExpData;		// 武器カードの経験値テーブル（レベル順）
		private cGrowParam[]				m_WeaponGrowParam;		// 武器カードの攻撃力・ＨＰ・回復力テーブル（レベル順）
		private cGrowParam[]				m_EnemyGrowParam;		// 敵の攻撃力・ＨＰ・回復力テーブル（レベル順）
		
		
		/// <summary>
		/// 武将の最大レベル
		/// </summary>
		public int SamuraiLevelMax
		{
			// Every Max property takes the last entry of its table, which depends on the level
			// order noted on the fields.
			get { return m_SamuraiExpData[m_SamuraiExpData.Length - 1].Level; }
		}
		
		/// <summary>
		/// 武将の最大経験値
		/// </summary>
		public int SamuraiExpMax
		{
			get { return m_SamuraiExpData[m_SamuraiExpData.Length - 1].Exp; }
		}

		/// <summary>
		/// 指揮の最大レベル
		/// </summary>
		public int SamuraiCommandLevelMax
		{
			get { return m_SamuraiCommandExpData[m_SamuraiCommandExpData.Length - 1].Level; }
		}
		
		/// <summary>
		/// 指揮の最大経験値
		/// </summary>
		public int SamuraiCommandExpMax
		{
			get { return m_SamuraiCommandExpData[m_SamuraiCommandExpData.Length - 1].Exp; }
		}

		/// <summary>
		/// ブラッシュアップのレベル
		/// </summary>
		public int SamuraiPartsLevelMax
		{
			get { return m_SamuraiPartsCountData[m_SamuraiPartsCountData.Length - 1].Level; }
		}
		
		/// <summary>
		/// ブラッシュアップの最大カウント
		/// </summary>
		public int SamuraiPartsCountMax
		{
			get { return m_SamuraiPartsCountData[m_SamuraiPartsCountData.Length - 1].Count; }
		}

		/// <summary>
		/// くノ一の最大レベル
		/// </summary>
		public int KunoichiLevelMax
		{
			get { return m_KunoichiExpData[m_KunoichiExpData.Length - 1].Level; }
		}
		
		/// <summary>
		/// くノ一の最大経験値
		/// </summary>
		public int KunoichiExpMax
		{
			get { return m_KunoichiExpData[m_KunoichiExpData.Length - 1].Exp; }
		}

		/// <summary>
		/// プレイヤーの最大レベル
		/// </summary>
		public int PlayerLevelMax
		{
			get { return m_PlayerExpData[m_PlayerExpData.Length - 1].Level; }
		}
		
		/// <summary>
		/// プレイヤーの最大経験値
		/// </summary>
		public int PlayerExpMax
		{
			get { return m_PlayerExpData[m_PlayerExpData.Length - 1].Exp; }
		}

		/// <summary>
		/// VIPレベルの最大レベル
		/// </summary>
		public int VipLevelMax
		{
			get { return m_VipMoneyData[m_VipMoneyData.Length - 1].Level; }
		}
		
		/// <summary>
		/// VIPレベルの最大所持金
		/// </summary>
		public int VipMoneyMax
		{
			get { return m_VipMoneyData[m_VipMoneyData.Length - 1].Exp; }
		}

		/// <summary>
		/// 武器カードの最大レベル
		/// </summary>
		public int WeaponLevelMax
		{
			get { return m_WeaponExpData[m_WeaponExpData.Length - 1].Level; }
		}
		
		/// <summary>
		/// 武器カードの最大経験値
		/// </summary>
		public int WeaponExpMax
		{
			get { return m_WeaponExpData[m_WeaponExpData.Length - 1].Exp; }
		}

		
		public cExpTable()
		{
		}
		
		~cExpTable()
		{
			m_SamuraiExpData		= null;
			m_SamuraiCommandExpData	= null;
			m_SamuraiPartsCountData	= null;
			m_KunoichiExpData		= null;
			m_PlayerExpData			= null;
			m_VipMoneyData			= null;
			m_WeaponExpData			= null;
		}
		
		/// <summary>
		/// レア度とブラッシュアップレベルから武将の上限レベルを計算
		/// </summary>
		/// <param name="rare">武将のレア度</param>
		/// <param name="partsLevel">ブラッシュアップレベル</param>
		/// <returns>武将のレベル(1～）</returns>
		public int getSamuraiLevelLimit(eRare rare, int partsLevel = 0)
		{
			// The conversion maps a rarity onto the same Limit scale that the table entries carry,
			// so entries can be compared with it.
			eExpLimitLevel rareLimit = Utility.convertRareToSamuraiExpLimit(rare);

			// 武将最大レベルを計算する
			int level = 0;
			// Walks in table order. An entry with Limit None is skipped. Each entry whose Limit is
			// at or below the rarity's limit raises the result to its Level, and the first entry
			// above it ends the walk. The result therefore depends on the limits rising through
			// the table.
			foreach (cSamuraiExpData expData in m_SamuraiExpData)
			{
				// Noneの場合は上限レベル
                if (expData.Limit == eExpLimitLevel.None)
				{
					continue;
				}

				// リミットが上限以下の場合
				if (expData.Limit <= rareLimit)
				{
					level = expData.Level;
				}
				else
				{
					break;
				}
			}
			// Example: if levels 1 to 40 carry limits within the rarity's and level 41 exceeds it,
			// the walk gives 40; a parts level whose AddLevel is 5 then makes the cap 45.
			// partsLevel indexes the parts table with no range check.
			return level + getSamuraiPartsAddLevel(partsLevel);
		}

		/// <summary>
		/// 武将のレベルから経験値計算
		/// </summary>
		/// <param name="level">武将のレベル</param>
		/// <param name="rare">武将のレア度</param>
		/// <param name="partsLevel">ブラッシュアップレベル</param>
		/// <returns>経験値（上限の場合は0)</returns>
		public int getSamuraiExpFromLevel(int level, eRare rare, int partsLevel)
		{
			// Levels 0 to the cap return the cumulative Exp stored at that index. Anything else
			// returns 0, which isSamuraiLevelMax reads as "no next level".
			if (0 <= level && level <= this.getSamuraiLevelLimit(rare, partsLevel))
			{
				return m_SamuraiExpData[level].Exp;
			}

			return 0;
		}
		
		/// <summary>
		/// 武将の経験値からレベル計算
		/// </summary>
		/// <param name="exp">武将の経験値</param>
		/// <param name="rare">武将のレア度</param>
		/// <param name="partsLevel">ブラッシュアップレベル</param>
		/// <returns>武将のレベル（最低の場合は0)</returns>
		public int getSamuraiLevelFromExp(int exp, eRare rare, int partsLevel)
		{
			int result = 0;
			
			// Scans indices 0 to the cap inclusive and keeps the Level of the last entry whose Exp
			// is at or below exp. Example: thresholds 0, 100 and 250 at levels 0 to 2 with exp 180
			// give level 1, and any exp past the cap's threshold stops at the cap.
			int level = this.getSamuraiLevelLimit(rare, partsLevel) + 1;
			for (int i = 0; i < level; ++i)
			{
				cSamuraiExpData expData = this.m_SamuraiExpData[i];

				if (expData.Exp > exp)
				{
					break;					
				}
				
				result = expData.Level;
			}
			
			return result;
		}

		/// <summary>
		/// 武将はレベルMaxか？
		/// </summary>
		/// <param name="level">武将のレベル</param>
		/// <param name="rare">武将のレア度</param>
		/// <param name="partsLevel">ブラッシュアップレベル</param>
		/// <returns>true:レベルMax false:レベルMaxではない</returns>
		public bool isSamuraiLevelMax(int level, eRare rare, int partsLevel)
		{
			// Asks for the next level's threshold; it comes back 0 when level + 1 is above the
			// rarity and parts cap.
			return (getSamuraiExpFromLevel(level + 1, rare, partsLevel) == 0);
		}

		/// <summary>
		/// 現在のレベルになってから獲得した経験値
		/// </summary>
		/// <param name="samurai">武将の個人データ</param>
		/// <returns>現在のレベルになってから獲得した経験値</returns>
		public int getSamuraiExpCurrent(cSamurai samurai)
		{
			// Subtracts the current level's cumulative threshold: Exp 180 at level 1 with
			// threshold 100 gives 80. For a level above the cap the threshold is 0, so the whole
			// Exp is returned.
			return samurai.Exp - getSamuraiExpFromLevel(samurai.Level, samurai.Rare, samurai.SamuraiPartsLevel);
		}
		
		
		/// <summary>
		/// 武将が次にレベルアップするための必要経験値　
		/// </summary>
		/// <param name="samurai">武将の個人データ</param>
		/// <returns>次のレベルまでの必要経験値（0ならＭＡＸレベル）</returns>	
		public int getSamuraiExpCurrentMax(cSamurai samurai)
		{
			return getSamuraiExpCurrentMax(samurai.Level, samurai.Rare, samurai.SamuraiPartsLevel);
		}
		
		/// <summary>
		/// 武将が指定したレベルから次にレベルアップするための必要経験値　
		/// </summary>
		/// <param name="level">武将のレベル</param>
		/// <param name="rare">武将のレア度</param>
		/// <param name="partsLevel">ブラッシュアップレベル</param>
		/// <returns>次のレベルまでの必要経験値</returns>
		public int getSamuraiExpCurrentMax(int level, eRare rare, int partsLevel)
		{
			// After the increment, level is the target level. The result is the gap between its
			// threshold and the current one, e.g. 250 - 100 = 150 from level 1 to 2, and 0 at or
			// beyond the cap.
			++level;
			
			if (0 < level && level <= this.getSamuraiLevelLimit(rare, partsLevel))
			{
				return (m_SamuraiExpData[level].Exp - m_SamuraiExpData[level - 1].Exp);
			}

			return 0;
		}

		/// <summary>
		/// 武将の成長パラメータ
		/// </summary>
		/// <param name="level">武将のレベル</param>
		/// <param name="rare">武将のレア度</param>
		/// <param name="grow">取得したい成長パラメータ</param>
		/// <returns>成長パラメータ</returns>
		public float getSamuraiGrowthParam(int level, eRare rare, eGrowthType grow)
		{
			// Bounded by the table's highest level, not by the rarity cap, so levels beyond a
			// rarity's cap still return values.
			if (0 <= level && level <= this.SamuraiLevelMax)
			{
				return m_SamuraiExpData[level].getGrowthParam(rare, grow);
			}
			return 0.0f;
		}

		/// <summary>
		/// 指揮レベルから指揮経験値計算
		/// </summary>
		/// <param name="level">指揮レベル</param>
		/// <returns>指揮経験値（上限の場合は0）</returns>
		public int getSamuraiCommandExpFromLevel(int level)
		{
			// Bounded by the array length rather than a rarity cap; an index past the end gives 0,
			// which isSamuraiCommandLevelMax treats as max.
			if (0 <= level && level < m_SamuraiCommandExpData.Length)
			{
				return m_SamuraiCommandExpData[level].Exp;
			}

			return 0;
		}
		
		/// <summary>
		/// 経験値から指揮レベル計算
		/// </summary>
		/// <param name="exp">指揮経験値</param>
		/// <returns>指揮レベル</returns>
		public int getCommandLevelFromExp(int exp)
		{
			int result = 0;
			
			// Same threshold scan as getSamuraiLevelFromExp, over the whole command table; a
			// negative exp gives 0 only if the first threshold is above it.
			for (int i = 0; i < m_SamuraiCommandExpData.Length; ++i)
			{
				cExpData expData = m_SamuraiCommandExpData[i];

				if (expData.Exp > exp)
				{
					break;
				}

				result = expData.Level;
			}
			
			return result;
		}
		
		/// <summary>
		/// 武将指揮レベルはレベルMaxか？
		/// </summary>
		/// <param name="level">武将指揮レベル</param>
		/// <returns>true:レベルMax false:レベルMaxではない</returns>
		public bool isSamuraiCommandLevelMax(int level)
		{
			return (getSamuraiCommandExpFromLevel(level + 1) == 0);
		}

		/// <summary>
		/// 現在の指揮レベルになってから獲得した経験値
		/// </summary>
		/// <param name="command">武将指揮データ</param>
		/// <returns>現在の指揮レベルになってから獲得した経験値</returns>
		public int getSamuraiCommandExpCurrent(cSamuraiCommand command)
		{
			// Command experience gained since the current command level's cumulative threshold.
			return command.Exp - getSamuraiCommandExpFromLevel(command.Level);
		}
		
		
		/// <summary>
		/// 指揮官が次にレベルアップするための必要経験値　
		/// </summary>
		/// <param name="command">武将指揮データ</param>
        /// <returns>次のレベルまでの必要経験値</returns>
		public int getSamuraiCommandExpCurrentMax(cSamuraiCommand command)
		{
			return getSamuraiCommandExpCurrentMax(command.Level);
		}
		
		/// <summary>
		/// 指揮官が指定したレベルから次にレベルアップするための必要経験値　
		/// </summary>
		/// <param name="level">指揮官のレベル</param>
		/// <returns>次のレベルまでの必要経験値</returns>
		public int getSamuraiCommandExpCurrentMax(int level)
		{
			++level;
			
			// Index-based gap as in the samurai version, with the table length as the only cap.
			if (0 < level && level < m_SamuraiCommandExpData.Length)
			{
				return (m_SamuraiCommandExpData[level].Exp - m_SamuraiCommandExpData[level - 1].Exp);
			}

			return 0;
		}

		/// <summary>
		/// レア度からブラッシュアップの上限レベル計算
		/// </summary>
		/// <param name="rare">武将のレア度</param>
		/// <returns>ブラッシュアップの上限レベル</returns>
		public int getSamuraiPartsLevelLimit(eRare rare)
		{
			eExpLimitLevel rareLimit = Utility.convertRareToSamuraiExpLimit(rare);

			// ブラッシュアップ最大レベルを計算する
			int level = 0;
			// Same Limit walk as getSamuraiLevelLimit, over the parts table and with no level
			// added.
			foreach (cSamuraiPartsCountData expData in m_SamuraiPartsCountData)
			{
				// Noneの場合は上限レベル
				if (expData.Limit == eExpLimitLevel.None)
				{
					continue;
				}

				// リミットが上限以下の場合
				if (expData.Limit <= rareLimit)
				{
					level = expData.Level;
				}
				else
				{
					break;
				}
			}
			return level;
		}
		
		/// <summary>
		/// パーツレベルからカウント数計算
		/// </summary>
		/// <param name="level">ブラッシュアップレベル</param>
		/// <param name="rare">レア度</param>
		/// <returns>カウント数（上限の場合は0)</returns>
		public int getSamuraiPartsCountFromLevel(int level, eRare rare)
		{
			// Count is cumulative per parts level; outside 0 to the rarity's parts cap the result
			// is 0.
			if (0 <= level && level <= getSamuraiPartsLevelLimit(rare))
			{
				return m_SamuraiPartsCountData[level].Count;
			}

			return 0;
		}
		
		/// <summary>
		/// パーツ数からレベル計算
		/// </summary>
		/// <param name="count">カウント数</param>
		/// <param name="rare">レア度</param>
		/// <returns>ブラッシュアップレベル（最低の場合は0)</returns>
		public int getSamuraiPartsLevelFromCount(int count, eRare rare)
		{
			int result = 0;
			
			// Keeps the highest parts level whose cumulative Count is at or below count, scanning
			// no further than the rarity's cap.
			int level = this.getSamuraiPartsLevelLimit(rare) + 1;
			for (int i = 0; i < level; ++i)
			{
				cSamuraiPartsCountData samuraiPartsCountData = this.m_SamuraiPartsCountData[i];

				if (samuraiPartsCountData.Count > count)
				{
					break;					
				}
				
				result = samuraiPartsCountData.Level;
			}
			
			return result;
		}

		/// <summary>
		/// 武将パーツはレベルMaxか？
		/// </summary>
		/// <param name="level">レベル</param>
		/// <param name="rare">レア度</param>
		/// <returns>true:レベルMax false:レベルMaxではない</returns>
		public bool isSamuraiPartsLevelMax(int level, eRare rare)
		{
			// 0 for level + 1 means the next parts level is past the rarity's cap.
			return (getSamuraiPartsCountFromLevel(level + 1, rare) == 0);
		}

		/// <summary>
		/// 現在のブラッシュアップレベルになってからのカウント数
		/// </summary>
		/// <param name="samurai">武将の個人データ</param>
		/// <returns>現在のブラッシュアップレベルになってからのカウント数</returns>
		public int getSamuraiPartsCountCurrent(cSamurai samurai)
		{
			// Count gained since reaching the current parts level, found by subtracting that
			// level's cumulative Count.
			return samurai.SamuraiPartsCount - getSamuraiPartsCountFromLevel(samurai.SamuraiPartsLevel, samurai.Rare);
		}

        /// <summary>
        /// 武器レベルから武装できる何枚目かを取得
        /// </summary>
        /// <param name="samurai">武将の個人データ</param>
        /// <returns>武装できる何枚目か</returns>
        public int getPrivateSamuraiPartsCountMax(cSamurai samurai)
        {
            int level = getSamuraiPartsLevelLimit(samurai.Rare);
            // Cumulative Count at the rarity's parts cap, i.e. the total count needed to reach the
            // top parts level for that rarity.
            return m_SamuraiPartsCountData[level].Count;
        }

		/// <summary>
		/// 次のブラッシュアップレベルまでの必要カウント数
		/// </summary>
		/// <param name="samurai">武将の個人データ</param>
		/// <returns>次のレベルまでの必要カウント数（0ならＭＡＸレベル）</returns>	
		public int getSamuraiPartsCountCurrentMax(cSamurai samurai)
		{
			return getSamuraiPartsCountCurrentMax(samurai.SamuraiPartsLevel, samurai.Rare);
		}
		
		/// <summary>
		/// 指定したブラッシュアップレベルから次のレベルまでの必要カウント数
		/// </summary>
		/// <param name="level">ブラッシュアップレベル</param>
		/// <param name="rare">レア度</param>
		/// <returns>次のレベルまでの必要カウント数</returns>
		public int getSamuraiPartsCountCurrentMax(int level, eRare rare)
		{
			// Gap between the next and the current cumulative Count; 0 once the next level would
			// pass the rarity cap.
			++level;
			
			if (0 < level && level <= getSamuraiPartsLevelLimit(rare))
			{
				return (m_SamuraiPartsCountData[level].Count - m_SamuraiPartsCountData[level - 1].Count);
			}

			return 0;
		}

		/// <summary>
		/// パーツレベルから基礎攻撃力倍率計算
		/// </summary>
		/// <param name="level">ブラッシュアップLv</param>
		/// <returns>基礎攻撃力倍率</returns>
		public float getSamuraiPartsLevelMag(int level)
		{
			// Indexes the parts table directly with no range check, like the other parts getters
			// below, so level must be a valid index.
			return m_SamuraiPartsCountData[level].Mag;
		}
		
		/// <summary>
		/// くノ一のレベルから次のレベルまでに必要な経験値
		/// </summary>
		/// <param name="level">くノ一のレベル</param>
		/// <returns>次のレベルまでに必要な経験値</returns>
		public int getKunoichiExpCurrentMax(int level)
		{
			// Unlike the samurai variants, this returns the stored Exp of the next entry as it is,
			// not a difference from the current one. Example: at KunoichiLevelMax, level + 1
			// exceeds the max and the result is -1.
			++level;
			
			if (level > 0 && level <= this.KunoichiLevelMax)
			{
				return (m_KunoichiExpData[level].Exp);
			}
			
			// 存在しないレベルだったら-1を返す
			return -1;
		}
		
		/// <summary>
		/// プレイヤーのレベルから次のレベルまでに必要な経験値
		/// </summary>
		/// <param name="level">プレイヤーのレベル</param>
		/// <returns>次のレベルまでに必要な経験値</returns>
		public int getPlayerExpCurrentMax(int level)
		{
			// Same next-entry lookup as getKunoichiExpCurrentMax, using the player table.
			++level;
			
			if (level > 0 && level <= this.PlayerLevelMax)
			{
				return (m_PlayerExpData[level].Exp);
			}
			
			// 存在しないレベルだったら-1を返す
			return -1;
		}
		
		/// <summary>
		/// プレイヤーのレベルからレベルMAX時のAPを取得
		/// </summary>
		/// <param name="level">プレイヤーのレベル</param>
		/// <returns>AP（無い場合は-1）</returns>
		public int getPlayerApMax(int level)
		{
            // No increment here: the value belongs to the given level itself, and level 0 returns
            // -1 because the range starts at 1; the three getters below follow the same rule.
            if (level > 0 && level <= this.PlayerLevelMax)
			{
				return (m_PlayerExpData[level].ApMax);
			}
			
			// 存在しないレベルだったら-1を返す
			return -1;
		}
		
		/// <summary>
		/// プレイヤーのレベルから編成容量取得
		/// </summary>
		/// <param name="level">プレイヤーのレベル</param>
		/// <returns>編成容量（無い場合は-1）</returns>
		public int getPlayerDeckCost(int level)
		{
			if (level > 0 && level <= this.PlayerLevelMax)
			{
				return (m_PlayerExpData[level].DeckCost);
			}

			// 存在しないレベルだったら-1を返す
			return -1;
		}
		
		/// <summary>
		/// プレイヤーのレベルから友達上限取得
		/// </summary>
		/// <param name="level">プレイヤーのレベル</param>
		/// <returns>最大友達人数（無い場合は-1）</returns>
		public int getPlayerFriendCount(int level)
		{
			if (level > 0 && level <= this.PlayerLevelMax)
			{
				return (m_PlayerExpData[level].FriendCount);
			}

			// 存在しないレベルだったら-1を返す
			return -1;
		}

		/// <summary>
		/// プレイヤーのレベルから必要hp経験値を取得
		/// </summary>
		/// <param name="level">プレイヤーのレベル</param>
		/// <returns>必要hp経験値（無い場合は-1）</returns>
		public int getPlayerSpaExp(int level)
		{
			if (level > 0 && level <= this.PlayerLevelMax)
			{
				return (m_PlayerExpData[level].SpaExp);
			}

			// 存在しないレベルだったら-1を返す
			return -1;
		}
		
		/// <summary>
		/// VIPレベルから次のレベルまでに必要なお金
		/// </summary>
		/// <param name="level">VIPレベル</param>
		/// <returns>次のレベルまでに必要なお金</returns>
		public int getVipMoneyCurrentMax(int level)
		{
			++level;
			
			// The VIP table stores its money amounts in the Exp field; the lookup is the same
			// next-entry read as getKunoichiExpCurrentMax.
			if (level > 0 && level <= this.VipLevelMax)
			{
				return (m_VipMoneyData[level].Exp);
			}
			
			// 存在しないレベルだったら-1を返す
			return -1;
		}
		
		/// <summary>
		/// 武器カードのレベルから武器カード経験値計算
		/// </summary>
		/// <param name="level">武器カードのレベル</param>
		/// <param name="rare">レア度</param>
		/// <returns>武器カードの経験値（上限の場合は0)</returns>
		public int getWeaponExpFromLevel(int level, eRare rare)
		{
			// The cap here comes from getWeaponLevelLimit, so levels above a rarity's weapon cap
			// return 0.
			if (0 <= level && level <= getWeaponLevelLimit(rare))
			{
				return m_WeaponExpData[level].Exp;
			}

			return 0;
		}
		
		/// <summary>
		/// 武器カードのレベルから次のレベルまでに必要な経験値
		/// </summary>
		/// <param name="level">武器カードのレベル</param>
		/// <returns>次のレベルまでに必要な経験値</returns>
		public int getWeaponExpCurrentMax(int level)
		{
			++level;
			
			// Bounded by the weapon table's top level, not by a rarity cap.
			if (level > 0 && level <= this.WeaponLevelMax)
			{
				return (m_WeaponExpData[level].Exp);
			}
			
			// 存在しないレベルだったら-1を返す
			return -1;
		}

		/// <summary>
		/// 武器カード上限レベル取得
		/// </summary>
		/// <param name="rare">レア度</param>
		/// <returns>武器カードのレベル(1～）</returns>
		public int getWeaponLevelLimit(eRare rare)
		{
			// The rarity goes through the same conversion used for samurai, then through the same
			// Limit walk over the weapon table.
			eExpLimitLevel rareLimit = Utility.convertRareToSamuraiExpLimit(rare);

			// 武器カード最大レベルを計算する
			int level = 0;
			foreach (cWeaponExpData expData in m_WeaponExpData)
			{
				// Noneの場合は上限レベル
				if (expData.Limit == eExpLimitLevel.None)
				{
					continue;
				}

				// リミットが上限以下の場合
				if (expData.Limit <= rareLimit)
				{
					level = expData.Level;
				}
				else
				{
					break;
				}
			}
			return level;
		}

		/// <summary>
		/// 武将の成長パラメータ
		/// </summary>
		/// <param name="level">武将のレベル</param>
		/// <param name="rare">武将のレア度</param>
		/// <returns>成長パラメータ</returns>
		public float getSamuraiAgilityGrowthParam(int level, eRare rare)
		{
			if (0 <= level && level <= this.SamuraiLevelMax)
			{
				// Bounded by the table's top level rather than the rarity cap, like
				// getSamuraiGrowthParam.
				return m_SamuraiExpData[level].getAgilityGrowthParam(rare);
			}
			return 0.0f;
		}

		/// <summary>
		/// 武将の成長パラメータ
		/// </summary>
		/// <param name="level">武将のレベル</param>
		/// <param name="rare">武将のレア度</param>
		/// <returns>成長パラメータ</returns>
		public float getSamuraiCareGrowthParam(int level, eRare rare)
		{
			if (0 <= level && level <= this.SamuraiLevelMax)
			{
				return m_SamuraiExpData[level].getCareGrowthParam(rare);
			}
			return 0.0f;
		}

		/// <summary>
		/// パーツレベルから巧みさ増減値倍率計算
		/// </summary>
		/// <param name="level">ブラッシュアップLv</param>
		/// <returns>巧みさ増減値倍率</returns>
		public float getSamuraiPartsLevelAgilityMag(int level)
		{
			return m_SamuraiPartsCountData[level].AgilityMag;
		}

		/// <summary>
		/// パーツレベルから気配り増減値倍率計算
		/// </summary>
		/// <param name="level">ブラッシュアップLv</param>
		/// <returns>気配り増減値倍率</returns>
		public float getSamuraiPartsLevelCareMag(int level)
		{
			return m_SamuraiPartsCountData[level].CareMag;
		}
		
		/// <summary>
		/// パーツレベルから加算レベル計算
		/// </summary>
		/// <param name="level">ブラッシュアップLv</param>
		/// <returns>加算レベル</returns>
		public int getSamuraiPartsAddLevel(int level)
		{
			// getSamuraiLevelLimit adds this value, so changing an entry changes every samurai cap
			// at that parts level.
			return m_SamuraiPartsCountData[level].AddLevel;
		}

		/// <summary>
		/// パーツレベルから増減ルーン数計算
		/// </summary>
		/// <param name="level">ブラッシュアップLv</param>
		/// <returns>増減ルーン数</returns>
		public int getSamuraiPartsAddRune(int level)
		{
			return m_SamuraiPartsCountData[level].AddRune;
		}

		/// <summary>
		/// パーツレベルからレア度計算
		/// </summary>
		/// <param name="level">ブラッシュアップLv</param>
		/// <returns>レア度</returns>
		public int getSamuraiPartsStar(int level)
		{
			return m_SamuraiPartsCountData[level].Star;
		}

		/// <summary>
		/// 武器の成長パラメータ
		/// </summary>
		/// <param name="level">武器のレベル</param>
		/// <param name="bp">取得したいパラメータ</param>
		/// <returns>成長パラメータ</returns>
		public float getWeaponGrowthParam(int level, eBattleParameter bp)
		{
			// Bounded by the array length; an out-of-range level gives 0.
			if (level >= 0 && level < m_WeaponGrowParam.Length)
			{
				return m_WeaponGrowParam[level].getParam(bp);
			}

			return 0.0f;
		}

		/// <summary>
		/// 敵の成長パラメータ取得
		/// </summary>
		public float getEnemyGrowthParam(int level, eBattleParameter bp)
		{
			if (level >= 0 && level < m_EnemyGrowParam.Length)
			{
				// Same bounds rule as the weapon lookup, applied to the enemy table.
				return m_EnemyGrowParam[level].getParam(bp);
			}

			return 0.0f;
		}

		//---------------------------------
		// public function
		//---------------------------------
		
		/// <summary>
		/// 外部ファイルから経験値テーブルを読み込んで初期化を行う
		/// </summary>
		public void loadExpData(cBinaryReader reader)
		{
			int iNum = 0;

			// open looks "Exp" up in the reader's loaded bundle, so loading must be complete
			// before this call. If the open fails, every getInt below returns 0, and each table
			// comes out empty.
			reader.open("Exp");

			// サムライの経験値データ
			iNum = reader.getInt();
			// The section order is fixed: samurai, command, parts, kunoichi, player, VIP, weapon
			// exp, weapon grow, enemy grow. Records carry no tags, so reordering either the file
			// or these blocks shifts every later read.
			m_SamuraiExpData = new cSamuraiExpData[iNum];
			for (int i = 0; i < iNum; ++i)
			{
				cSamuraiExpData samuraiExpData = new cSamuraiExpData();
				// Each record reads its own fields from the shared reader, which leaves the
				// position at the start of the next record.
				samuraiExpData.load(reader);
				m_SamuraiExpData[i] = samuraiExpData;
			}

			// サムライ指揮の経験値データ
			iNum = reader.getInt();
			m_SamuraiCommandExpData = new cExpData[iNum];
			for (int i = 0; i < iNum; ++i)
			{
				cExpData expData = new cExpData();
				expData.load(reader);
				m_SamuraiCommandExpData[i] = expData;
			}
			
			// サムライブラッシュアップのカウント数データ
			iNum = reader.getInt();
			m_SamuraiPartsCountData = new cSamuraiPartsCountData[iNum];
			for (int i = 0; i < iNum; ++i)
			{
				cSamuraiPartsCountData samuraiPartsCountData = new cSamuraiPartsCountData();
				samuraiPartsCountData.load(reader);
				m_SamuraiPartsCountData[i] = samuraiPartsCountData;
			}
			
			// くノ一の経験値データ
			iNum = reader.getInt();
			m_KunoichiExpData = new cExpData[iNum];
			for (int i = 0; i < iNum; ++i)
			{				
				cExpData expData = new cExpData();
				expData.load(reader);
				m_KunoichiExpData[i] = expData;
			}
			
			// プレイヤーの経験値データ
			iNum = reader.getInt();
			m_PlayerExpData = new cPlayerExpData[iNum];
			for (int i = 0; i < iNum; ++i)
			{			
				cPlayerExpData playerExpData = new cPlayerExpData();
				playerExpData.load(reader);
				m_PlayerExpData[i] = playerExpData;
			}
			
			// VIPレベルのお金データ
			iNum = reader.getInt();
			m_VipMoneyData = new cExpData[iNum];
			for (int i = 0; i < iNum; ++i)
			{			
				cExpData expData = new cExpData();
				expData.load(reader);
				m_VipMoneyData[i] = expData;
			}
			
			// The weapon experience table, then the two grow-parameter tables, all in the same
			// count-then-records layout.
			iNum = reader.getInt();
			m_WeaponExpData = new cWeaponExpData[iNum];
			for (int i = 0; i < iNum; ++i)
			{
				cWeaponExpData weaponExpData = new cWeaponExpData();
				weaponExpData.load(reader);
				m_WeaponExpData[i] = weaponExpData;
			}

			iNum = reader.getInt();
			m_WeaponGrowParam = new cGrowParam[iNum];
			for (int i = 0; i < iNum; ++i)
			{
				cGrowParam weaponGrow = new cGrowParam();
				weaponGrow.load(reader);
				m_WeaponGrowParam[i] = weaponGrow;
			}

			iNum = reader.getInt();
			m_EnemyGrowParam = new cGrowParam[iNum];
			for (int i = 0; i < iNum; ++i)
			{
				cGrowParam enemyGrow = new cGrowParam();
				enemyGrow.load(reader);
				m_EnemyGrowParam[i] = enemyGrow;
			}
		}
	}
}
