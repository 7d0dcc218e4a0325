/*
 * Holds one samurai command: its action, level, experience and usage counter. The level is stored
 * XORed with the shared static XorMask and decoded by the Level getter. Limits for level and
 * experience come from the game's ExpTable and constants through cGameManager, so those must be
 * loaded before a command is built or changed. Usage is limited to the action data's UsageCount,
 * where a configured count of 0 means unlimited; countUse spends one use and isUsage reports
 * whether any remain.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cSamuraiCommand
	{
		private static readonly int LevelStart = 1;
		const int c_UsageUnlimited = -1;

		public static int XorMask;
		
		private int	m_Level = 1;
		private int	m_Exp;
		private int	m_UsageCount;
		private	bool	m_UsageUnlimited;
		private eCommandAction	m_Action;

		/// <summary>
		/// The same operation encodes and decodes, so XorMask must not change while any instance
		/// holds a level, or reads would return a different number.
		/// </summary>
		private int Xor(int count)
		{
			return (count ^ XorMask);
		}
        
		// 複製
		public cSamuraiCommand( cSamuraiCommand data )
		{
			// Copies the encoded level as is, which works because all instances share one XorMask.
			m_Action		= data.m_Action;
			m_Level			= data.m_Level;
			m_Exp			= data.m_Exp;
            m_UsageCount    = data.m_UsageCount;
            m_UsageUnlimited= data.m_UsageUnlimited;
        }
        
		// 作成
		public cSamuraiCommand( eCommandAction commandAction )
		{
			m_Action	= commandAction;
			Level       = LevelStart;
			m_Exp	    = ExpStart;
            initializeUsage();
		}

		// コマンドレベル最大
		public static int LevelMax	{	get{ return ExpTable.SamuraiCommandLevelMax; }	}
		// コマンド経験値最大
		private static int ExpMax	{	get{ return ExpTable.SamuraiCommandExpMax; }	}
		// コマンド経験値開始
		private static int ExpStart		{	get{ return ConstData.SamuraiCommandExpStart; }	}
		// アクション
		public eCommandAction Action
		{
			get { return m_Action; }
			set { m_Action = value; }
		}
		// レベル
		public int Level
		{
			get { return Xor(m_Level); }
			set
			{
				// Clamps into LevelStart..LevelMax before encoding, so setting 0 stores level 1.
				if( value > LevelMax )
				{
					value = LevelMax;
				}
				else
				if( value < LevelStart )
				{
					value = LevelStart;
				}
				m_Level	= Xor(value);
			}
		}
		// 経験値
		public int Exp
		{
			get { return m_Exp; }
			set
			{
				// Only the upper bound is applied; a negative value is kept.
				m_Exp	= value;
				if( m_Exp > ExpMax )
				{
					m_Exp	= ExpMax;
				}
			}
		}
		
		
		private static cExpTable ExpTable 
		{ 
			get
			{
				cGameParamManager paramManager	= cGameManager.GetInstance().ParamManager;
				return paramManager.ExpTable;
			} 
		}

		private static cConstantsSamuraiData ConstData 
		{ 
			get
			{
				cGameParamManager paramManager	= cGameManager.GetInstance().ParamManager;
				return paramManager.ConstantsSamuraiData;
			} 
		}

		// レベルマックス
		public bool isLevelMax		{ get { return Level == LevelMax; } }
		// 経験値割合
		public float ExpRatio
		{
			get
			{
				if( isLevelMax == false )
				{
					int	levelMaxExp	= ExpTable.getSamuraiCommandExpCurrentMax(Level);
					int	currentExp	= ExpTable.getSamuraiCommandExpCurrent(this);
		
					// Guards against dividing by zero when the table gives no experience for this
					// level.
					if( levelMaxExp == 0 )
					{
						return 0.0f;
					}
	
					return (float)currentExp / (float)levelMaxExp;
				}
				return 1.0f;
			}
		}

        public cCommandActionData	Data    { get { return cGameManager.GetInstance().ParamManager.getCommandActionData(m_Action); } }

		// 最大設定
		public void setMax()
		{
			Level   = LevelMax;
			m_Exp	= ExpMax;
		}
		
		// 効果値を取得
		public int getParam()
		{
			int	param = Data.getParam(Level);
			
			return param;
		}
		
		// 使用回数消化
		public void countUse()
		{
			// 無制限系
			if( m_UsageUnlimited == true )
			{
				return;
			}
			
			// 使用回数を減らす
			if( m_UsageCount > 0 )
			{
				// Decrements only while the count is positive, so this method never takes the
				// counter below 0.
				m_UsageCount--;
				if( m_UsageCount < 0 )
				{
					m_UsageCount	=0;
				}
			}
		}
		
		// 使用回数があるかどうか调べる
		public bool isUsage()
		{
			// 無制限系
			if( m_UsageUnlimited == true )
			{
				return true;
			}
			
			if( m_UsageCount == 0 )
			{
				return false;
			}
			return true;
		}
		
		// 使用回数を初期化
		public void initializeUsage()
		{
            // Without action data the counter stays at its default 0 and the flag stays false, so
            // isUsage returns false.
            if (Data != null)
            {
                m_UsageCount = Data.UsageCount;

                // 回数0は無限
                if (Data.UsageCount == 0)
                {
                    // A configured count of 0 marks the command unlimited: the counter is set to
                    // -1, and the flag makes countUse, isUsage and getUsageRate ignore it.
                    m_UsageCount = c_UsageUnlimited;
                    m_UsageUnlimited = true;
                }
            }
		}
		
		// 使用回数を取得
		public int getUsageCount()
		{
			return m_UsageCount;
		}
		
		// 使用回数を設定
		public void setUsageCount(int count)
		{
			m_UsageCount	= count;
		}
		
		// 使用回数割合を取得
		public float getUsageRate()
		{
			// 無制限系
			if( m_UsageUnlimited == true )
			{
				return 1.0f;
			}
			// For limited commands, gives remaining uses over configured uses; for example, 2 of 5
			// gives 0.4.
			float	rate	= (float)m_UsageCount / (float)Data.UsageCount;
			
			return rate;
		}
	}
}
