/*
 * Tracks ten additive stat bonuses (HP, MP, Atk, Def, MAtk, MDef, Agi, Luck, Care, Faith) that a
 * samurai gains on top of its base data, with a cap for each stat read from the owning
 * cSamuraiData. The add, feedSamurai and update methods write raw totals without clamping, so a
 * raw value can sit above its cap. The plain stat properties clamp on read through trim, while the
 * _Raw and _IsLimitOver views expose the unclamped numbers. getUpParamName, getAdditiveMax,
 * getAdditiveValue and IsLimit each resolve a fed samurai to the first of its stats that is
 * positive, in one fixed order, so all four agree on which stat a feed targets.
 */
using UnityEngine;
using Samurai.Network;

namespace Samurai.App.Common
{
    /// <summary>
    /// Every cap lookup dereferences m_Data, so an instance needs a non-null cSamuraiData before
    /// any clamped property, cap or check method is read.
    /// </summary>
    public class cSamuraiAdditiveParam
	{
        /// <summary>
        /// Starts with all ten bonuses at zero. The caps are read from data on each later call
        /// rather than stored here.
        /// </summary>
        public cSamuraiAdditiveParam(cSamuraiData data)
		{
            m_Data = data;
			Clear();
		}
		
		/// <summary>
		/// Copies the ten raw, unclamped totals from another instance and takes its Data, so a
		/// value that is over its cap stays over its cap in the copy.
		/// </summary>
		public cSamuraiAdditiveParam(cSamuraiAdditiveParam data)
		{
			m_Data  = data.Data;
			
			m_aHP	= data.aHP_Raw;
			m_aMP	= data.aMP_Raw;
			m_aAtk	= data.aAtk_Raw;
			m_aDef	= data.aDef_Raw;
			m_aMAtk	= data.aMAtk_Raw;
			m_aMDef	= data.aMDef_Raw;
			m_aAgi	= data.aAgi_Raw;
			m_aLuck	= data.aLuck_Raw;
			m_aCare	= data.aCare_Raw;
			m_aFaith	= data.aFaith_Raw;
		}
		
		// ---------------------------------------
		// プロパティ
		// ---------------------------------------
		public	cSamuraiData	Data	{ get { return m_Data; } }
		
		/// <summary>
		/// Clamped view: trim limits the raw total to the range 0..cap. For example, raw 120 with
		/// aHPMax 100 reads 100, and raw -5 reads 0.
		/// </summary>
		public int					aHP	    { get { return trim( m_aHP, aHPMax ); } }
		public int					aMP	    { get { return trim( m_aMP, aMPMax ); } }
		public int					aAtk	{ get { return trim( m_aAtk, aAtkMax ); } }
		public int					aDef	{ get { return trim( m_aDef, aDefMax ); } }
		public int					aMAtk	{ get { return trim( m_aMAtk, aMAtkMax ); } }
		public int					aMDef	{ get { return trim( m_aMDef, aMDefMax ); } }
		public int					aAgi	{ get { return trim( m_aAgi, aAgiMax ); } }
		public int					aLuck	{ get { return trim( m_aLuck, aLuckMax ); } }
		public int					aFaith	{ get { return trim( m_aFaith, aFaithMax ); } }
		public int					aCare	{ get { return trim( m_aCare, aCareMax ); } }
		
        /// <summary>
        /// Caps are fetched from m_Data on every read, so if the values it returns change, clamping
        /// and every check follow at once.
        /// </summary>
        public int aHPMax   { get { return m_Data.AdditiveHPMax; } }
        public int aMPMax   { get { return m_Data.AdditiveMPMax; } }
        public int aAtkMax  { get { return m_Data.AdditiveAtkMax; } }
        public int aDefMax  { get { return m_Data.AdditiveDefMax; } }
        public int aMAtkMax { get { return m_Data.AdditiveMAtkMax; } }
        public int aMDefMax { get { return m_Data.AdditiveMDefMax; } }
        public int aAgiMax  { get { return m_Data.AdditiveAgiMax; } }
        public int aLuckMax { get { return m_Data.AdditiveLuckMax; } }
        public int aFaithMax { get { return m_Data.AdditiveFaithMax; } }
        public int aCareMax { get { return m_Data.AdditiveCareMax; } }

        /// <summary>
        /// True only when the raw total is strictly above its cap; a total exactly at the cap is
        /// not over the limit.
        /// </summary>
        public bool aHP_IsLimitOver   { get { return m_aHP   > aHPMax; } }
        public bool aMP_IsLimitOver   { get { return m_aMP   > aMPMax; } }
        public bool aAtk_IsLimitOver  { get { return m_aAtk  > aAtkMax; } }
        public bool aDef_IsLimitOver  { get { return m_aDef  > aDefMax; } }
        public bool aMAtk_IsLimitOver { get { return m_aMAtk > aMAtkMax; } }
        public bool aMDef_IsLimitOver { get { return m_aMDef > aMDefMax; } }
        public bool aAgi_IsLimitOver  { get { return m_aAgi  > aAgiMax; } }
        public bool aLuck_IsLimitOver { get { return m_aLuck > aLuckMax; } }
        public bool aFaith_IsLimitOver { get { return m_aFaith > aFaithMax; } }
        public bool aCare_IsLimitOver { get { return m_aCare > aCareMax; } }

        /// <summary>
        /// Unclamped totals, used by the copy constructor, add and IsLimit so that amounts beyond
        /// the cap or below zero are kept.
        /// </summary>
        public int aHP_Raw   { get { return m_aHP; } }
        public int aMP_Raw   { get { return m_aMP; } }
        public int aAtk_Raw  { get { return m_aAtk; } }
        public int aDef_Raw  { get { return m_aDef; } }
        public int aMAtk_Raw { get { return m_aMAtk; } }
        public int aMDef_Raw { get { return m_aMDef; } }
        public int aAgi_Raw  { get { return m_aAgi; } }
        public int aLuck_Raw { get { return m_aLuck; } }
        public int aFaith_Raw { get { return m_aFaith; } }
        public int aCare_Raw { get { return m_aCare; } }

        /// <summary>
        /// Stops at the first stat, in this order, whose raw total exceeds its cap. It returns
        /// false only when all ten are at or under their caps.
        /// </summary>
        public bool checkLimitOverAll()
        {
            if (aHP_IsLimitOver) { return true; }
            if (aMP_IsLimitOver) { return true; }
            if (aAtk_IsLimitOver) { return true; }
            if (aDef_IsLimitOver) { return true; }
            if (aMAtk_IsLimitOver) { return true; }
            if (aMDef_IsLimitOver) { return true; }
            if (aAgi_IsLimitOver) { return true; }
            if (aLuck_IsLimitOver) { return true; }
            if (aFaith_IsLimitOver) { return true; }
            if (aCare_IsLimitOver) { return true; }
            return false;
        }

		// ---------------------------------------
		// 関数
		// ---------------------------------------
		public void add( cSamuraiAdditiveParam data )
		{
			// Sums the raw totals of another instance without clamping, so the result may exceed
			// caps; checkLimitOverAll or the clamped properties reveal this afterwards.
			m_aHP	+= data.aHP_Raw;
			m_aMP	+= data.aMP_Raw;
			m_aAtk	+= data.aAtk_Raw;
			m_aDef	+= data.aDef_Raw;
			m_aMAtk	+= data.aMAtk_Raw;
			m_aMDef	+= data.aMDef_Raw;
			m_aAgi	+= data.aAgi_Raw;
			m_aLuck	+= data.aLuck_Raw;
			m_aCare	+= data.aCare_Raw;
			m_aFaith	+= data.aFaith_Raw;
		}
		
		// クリア
		public void Clear()
		{
			// Resets all ten raw totals; the caps are untouched because they live in m_Data.
			m_aHP	= 0;
			m_aMP	= 0;
			m_aAtk	= 0;
			m_aDef	= 0;
			m_aMAtk	= 0;
			m_aMDef	= 0;
			m_aAgi	= 0;
			m_aLuck	= 0;
			m_aCare	= 0;
			m_aFaith	= 0;
		}
		
		// 武者パラメータをフィード
		public void feedSamurai( cSamurai samurai )
		{
            // Only PramUp feed material adds stats; any other FeedType leaves every total
            // unchanged.
            if (samurai.Data.FeedType == eFeedType.PramUp)
            {
                // The fed samurai's full base stats are added to every bonus at once, with no
                // clamping. For example, aAtk 95 with cap 100, fed Atk 10, gives raw 105 while
                // aAtk still reads 100.
                m_aHP += samurai.Data.HPMax;
                m_aMP += samurai.Data.MPMax;
                m_aAtk += samurai.Data.Atk;
                m_aDef += samurai.Data.Def;
                m_aMAtk += samurai.Data.MAtk;
                m_aMDef += samurai.Data.MDef;
                m_aAgi += samurai.Data.Agi;
                m_aLuck += samurai.Data.Luck;
                m_aCare += samurai.Data.Care;
                m_aFaith += samurai.Data.Faith;
            }
		}
		
        /// <summary>
        /// Tells whether feeding this samurai could still raise anything: it returns true as soon
        /// as one stat has room below its cap and the fed samurai has a positive value for that
        /// stat. For example, with HP full and Atk at 40 of 100, a fed samurai with Atk 5 returns
        /// true at the Atk test.
        /// </summary>
        public bool checkEffective( cSamurai samurai )
        {
            if (samurai.Data.FeedType == eFeedType.PramUp)
            {
                if (m_aHP < m_Data.AdditiveHPMax && samurai.Data.HPMax > 0)
                {
                    return true;
                }

                if (m_aMP < m_Data.AdditiveMPMax && samurai.Data.MPMax > 0)
                {
                    return true;
                }

                if (m_aAtk < m_Data.AdditiveAtkMax && samurai.Data.Atk > 0)
                {
                    return true;
                }

                if (m_aDef < m_Data.AdditiveDefMax && samurai.Data.Def > 0)
                {
                    return true;
                }

                if (m_aMAtk < m_Data.AdditiveMAtkMax && samurai.Data.MAtk > 0)
                {
                    return true;
                }

                if (m_aMDef < m_Data.AdditiveMDefMax && samurai.Data.MDef > 0)
                {
                    return true;
                }

                if (m_aAgi < m_Data.AdditiveAgiMax && samurai.Data.Agi > 0)
                {
                    return true;
                }

                if (m_aLuck < m_Data.AdditiveLuckMax && samurai.Data.Luck > 0)
                {
                    return true;
                }

                if (m_aCare < m_Data.AdditiveCareMax && samurai.Data.Care > 0)
                {
                    return true;
                }

                if (m_aFaith < m_Data.AdditiveFaithMax && samurai.Data.Faith > 0)
                {
                    return true;
                }
            }

            // Reached for a non-PramUp feed, or when no stat that still has room is positive in
            // the fed samurai.
            return false;
        }
		
        /// <summary>
        /// Returns true only if every raw total is at or above its cap, so totals past the cap
        /// count as maxed. The first stat still short returns false.
        /// </summary>
        public bool checkAllMax()
        {
            if (m_aHP < m_Data.AdditiveHPMax)
            {
                return false;
            }

            if (m_aMP < m_Data.AdditiveMPMax)
            {
                return false;
            }

            if (m_aAtk < m_Data.AdditiveAtkMax)
            {
                return false;
            }

            if (m_aDef < m_Data.AdditiveDefMax)
            {
                return false;
            }

            if (m_aMAtk < m_Data.AdditiveMAtkMax)
            {
                return false;
            }

            if (m_aMDef < m_Data.AdditiveMDefMax)
            {
                return false;
            }

            if (m_aAgi < m_Data.AdditiveAgiMax)
            {
                return false;
            }

            if (m_aLuck < m_Data.AdditiveLuckMax)
            {
                return false;
            }

            if (m_aCare < m_Data.AdditiveCareMax)
            {
                return false;
            }

            if (m_aFaith < m_Data.AdditiveFaithMax)
            {
                return false;
            }

            return true;
        }
		
		/// <summary>
		/// Static method that returns the localized name of the first positive stat of a PramUp
		/// samurai, checked in the order HP, MP, Atk, Def, MAtk, MDef, Agi, Luck, Care, Faith.
		/// getAdditiveMax, getAdditiveValue and IsLimit use the same order, so the name shown
		/// matches the value and cap they report.
		/// </summary>
		public static string getUpParamName( cSamurai samurai )
		{
            if (samurai.Data.FeedType == eFeedType.PramUp)
            {
                // MPMax is shown under the CommonCPTitle key, not an MP key.
                if (samurai.Data.HPMax > 0)
                {
                    return Text.Get("CommonHPTitle");
                }
                if (samurai.Data.MPMax > 0)
                {
                    return Text.Get("CommonCPTitle");
                }
                if (samurai.Data.Atk > 0)
                {
                    return Text.Get("CommonAtkTitle");
                }
                if (samurai.Data.Def > 0)
                {
                    return Text.Get("CommonDefTitle");
                }
                if (samurai.Data.MAtk > 0)
                {
                    return Text.Get("CommonMAtkTitle");
                }
                if (samurai.Data.MDef > 0)
                {
                    return Text.Get("CommonMDefTitle");
                }
                if (samurai.Data.Agi > 0)
                {
                    return Text.Get("CommonAgiTitle");
                }
                if (samurai.Data.Luck > 0)
                {
                    return Text.Get("CommonLuckTitle");
                }
                if (samurai.Data.Care > 0)
                {
                    return Text.Get("CommonCareTitle");
                }
                if (samurai.Data.Faith > 0)
                {
                    return Text.Get("CommonFaithTitle");
                }
            }

            // Non-PramUp feeds and samurai with no positive stat yield an empty string.
            return string.Empty;
		}
		
		/// <summary>
		/// Returns the cap of the stat the fed samurai targets, by the shared first-positive order,
		/// or 0 when there is none. For example, Atk 0 and Def 3 resolve to aDefMax.
		/// </summary>
		public int getAdditiveMax( cSamurai samurai )
		{
            if (samurai.Data.FeedType == eFeedType.PramUp)
            {
                if (samurai.Data.HPMax > 0)
                {
                    return aHPMax;
                }
                if (samurai.Data.MPMax > 0)
                {
                    return aMPMax;
                }
                if (samurai.Data.Atk > 0)
                {
                    return aAtkMax;
                }
                if (samurai.Data.Def > 0)
                {
                    return aDefMax;
                }
                if (samurai.Data.MAtk > 0)
                {
                    return aMAtkMax;
                }
                if (samurai.Data.MDef > 0)
                {
                    return aMDefMax;
                }
                if (samurai.Data.Agi > 0)
                {
                    return aAgiMax;
                }
                if (samurai.Data.Luck > 0)
                {
                    return aLuckMax;
                }
                if (samurai.Data.Care > 0)
                {
                    return aCareMax;
                }
                if (samurai.Data.Faith > 0)
                {
                    return aFaithMax;
                }
            }

			return 0;
		}
		
		public int getAdditiveValue( cSamurai samurai )
		{
            // Returns the current bonus of the targeted stat, or 0 for a non-PramUp or all-zero
            // samurai; the caller cannot tell that 0 from a real zero bonus.
            if (samurai.Data.FeedType == eFeedType.PramUp)
            {
                if (samurai.Data.HPMax > 0)
                {
                    // Returns the clamped value, so with raw 130 and cap 100 this gives 100, while
                    // IsLimit judges the raw 130.
                    return aHP;
                }
                if (samurai.Data.MPMax > 0)
                {
                    return aMP;
                }
                if (samurai.Data.Atk > 0)
                {
                    return aAtk;
                }
                if (samurai.Data.Def > 0)
                {
                    return aDef;
                }
                if (samurai.Data.MAtk > 0)
                {
                    return aMAtk;
                }
                if (samurai.Data.MDef > 0)
                {
                    return aMDef;
                }
                if (samurai.Data.Agi > 0)
                {
                    return aAgi;
                }
                if (samurai.Data.Luck > 0)
                {
                    return aLuck;
                }
                if (samurai.Data.Care > 0)
                {
                    return aCare;
                }
                if (samurai.Data.Faith > 0)
                {
                    return aFaith;
                }
            }

			return 0;
		}
		
		// 付加パラメータをセット
		public void update( Samurai.Network.cSamuraiParam param )
		{
			// Overwrites rather than adds: the network parameter's values replace every total,
			// unclamped.
			m_aHP	= param.aHP;
			m_aMP	= param.aMP;
			m_aAtk	= param.aAtk;
			m_aDef	= param.aDef;
			m_aMAtk	= param.aMAtk;
			m_aMDef	= param.aMDef;
			m_aAgi	= param.aAgi;
			m_aLuck	= param.aLuck;
			m_aCare	= param.aCare;
			m_aFaith	= param.aFaith;
		}

        /// <summary>
        /// Tells whether the targeted stat's raw total has reached its cap (&gt;=). Reaching the
        /// cap exactly counts as the limit here, though the _IsLimitOver properties need a value
        /// strictly above it.
        /// </summary>
        public bool IsLimit(cSamurai samurai)
        {
            if (samurai.Data.FeedType == eFeedType.PramUp)
            {
                if (samurai.Data.HPMax > 0)
                {
                    return aHP_Raw >= aHPMax;
                }
                if (samurai.Data.MPMax > 0)
                {
                    return aMP_Raw >= aMPMax;
                }
                if (samurai.Data.Atk > 0)
                {
                    return aAtk_Raw >= aAtkMax;
                }
                if (samurai.Data.Def > 0)
                {
                    return aDef_Raw >= aDefMax;
                }
                if (samurai.Data.MAtk > 0)
                {
                    return aMAtk_Raw >= aMAtkMax;
                }
                if (samurai.Data.MDef > 0)
                {
                    return aMDef_Raw >= aMDefMax;
                }
                if (samurai.Data.Agi > 0)
                {
                    return aAgi_Raw >= aAgiMax;
                }
                if (samurai.Data.Luck > 0)
                {
                    return aLuck_Raw >= aLuckMax;
                }
                if (samurai.Data.Care > 0)
                {
                    return aCare_Raw >= aCareMax;
                }
                if (samurai.Data.Faith > 0)
                {
                    return aFaith_Raw >= aFaithMax;
                }
            }

            // False for non-PramUp feeds or a samurai with no positive stat.
            return false;
        }
		
		// すべてMaxにしよう
		public void SetAllMax()
		{
			// Sets each raw total to its current cap, after which checkAllMax is true and no
			// _IsLimitOver flag is set while the caps stay the same.
			m_aHP	= aHPMax;
			m_aMP	= aMPMax;
			m_aAtk	= aAtkMax;
			m_aDef	= aDefMax;
			m_aMAtk	= aMAtkMax;
			m_aMDef	= aMDefMax;
			m_aAgi	= aAgiMax;
			m_aLuck	= aLuckMax;
			m_aCare	= aCareMax;
			m_aFaith	= aFaithMax;
		}
		
		/// <summary>
		/// Clamps value into 0..max, with the upper bound tested first. For example, 150 with max
		/// 100 gives 100, -3 gives 0, and 40 stays 40.
		/// </summary>
		int	trim( int value, int max )
		{
			int	min	= 0;
			
			if( value > max )
			{
				return max;
			}
			else
			if( value < min )
			{
				return min;
			}
			
			return value;
		}
			
		// ---------------------------------------
		// メンバ変数
		// ---------------------------------------
        private	cSamuraiData	m_Data;

		// 付加HP
		int	m_aHP;
		// 付加MP
		int	m_aMP;
		// 付加攻撃力
		int	m_aAtk;
		// 付加防御力
		int	m_aDef;
		// 付加魔攻力
		int	m_aMAtk;
		// 付加魔防力
		int	m_aMDef;
		// 付加素早さ
		int	m_aAgi;
		// 付加運
		int	m_aLuck;
		// 付加信念
		int	m_aFaith;
		// 付加気遣い
		int	m_aCare;
	}
}
