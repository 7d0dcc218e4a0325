/*
 * Caches a samurai's stat values and reads each one from the target only on first use. Every cache
 * field starts at -1, meaning "not read yet". The first read of a stat pulls it from the target,
 * or uses 0 when the target is a material. Constructing the object or assigning Target runs Reset,
 * which puts every cache back to -1, so the next reads fetch the current target's values. The
 * _Disp properties are built on the cached special stats. The rank-up check is cached the same
 * way.
 */
using UnityEngine;

namespace Samurai.App.Common {
//=================================================================================
//
//	能力値の一時保持用
//
//=================================================================================
public class cSamuraiTemporary
{
	#region メンバ変数
	/// <summary>
	/// Any negative value here makes the matching getter read the target again.
	/// </summary>
	private int m_HPMax		= -1;
	private int m_MPMax		= -1;
	private int m_Atk		= -1;
	private int m_Def		= -1;
	private int m_MAtk		= -1;
	private int m_MDef		= -1;
	private int m_Agi		= -1;
	private int m_Luck		= -1;
	private int m_Faith		= -1;
	private int m_Care		= -1;
	private int m_Sp_Atk	= -1;
	private int m_Sp_Def	= -1;
	private int m_Sp_MAtk	= -1;
	private int m_Sp_MDef	= -1;
	private int m_TotalPower= -1;
	private int m_RankupEnable	= -1;

	/// <summary>
	/// Every getter reads through this reference, so it must be non-null before any property is
	/// read; IsMaterial dereferences it without a check.
	/// </summary>
	private cSamurai m_Target		= null;
	#endregion	

	#region コンストラクタ / デストラクタ
	public cSamuraiTemporary( cSamurai target = null ){
		m_Target = target;
		this.Reset();
	}
	#endregion

	#region パブリックメンバ
	/// <summary>
	/// Set-only; a new target clears all caches, so values of the previous target are never
	/// returned.
	/// </summary>
	public cSamurai Target{
		set{
			m_Target = value;
			this.Reset();
		}
	}

	/// <summary>
	/// After this, the next read of each property calls back into the target or into cSynthUtil.
	/// </summary>
	public void Reset(){
		m_HPMax			= -1;
		m_MPMax			= -1;
		m_Atk			= -1;
		m_Def			= -1;
		m_MAtk			= -1;
		m_MDef			= -1;
		m_Agi			= -1;
		m_Luck			= -1;
		m_Faith			= -1;
		m_Care			= -1;

		m_Sp_Atk		= -1;
		m_Sp_Def		= -1;
		m_Sp_MAtk		= -1;
		m_Sp_MDef		= -1;

		m_TotalPower	= -1;
		m_RankupEnable	= -1;
	}
	#endregion

	#region プロパティ（参照用）
	public int HPMax{
		get{
			// A material gives 0 without touching the target's stat. A negative stat from the
			// target is not kept, so it is fetched again on the next read; the getters below
			// follow the same pattern.
			if( m_HPMax < 0 ){
				m_HPMax = this.IsMaterial ? 0 : m_Target.HPMax;
			}
			return m_HPMax;
		}
	}

	public int MPMax{
		get{
			if( m_MPMax < 0 ){
				m_MPMax = this.IsMaterial ? 0 : m_Target.MPMax;
			}
			return m_MPMax;
		}
	}

	public int Atk{
		get{
			if( m_Atk < 0 ){
				m_Atk = this.IsMaterial ? 0 : m_Target.Atk;
			}
			return m_Atk;
		}
	}

	public int Def{
		get{
			if( m_Def < 0 ){
				m_Def = this.IsMaterial ? 0 : m_Target.Def;
			}
			return m_Def;
		}
	}

	public int MAtk{
		get{
			if( m_MAtk < 0 ){
				m_MAtk = this.IsMaterial ? 0 : m_Target.MAtk;
			}
			return m_MAtk;
		}
	}

	public int MDef{
		get{
			if( m_MDef < 0 ){
				m_MDef = this.IsMaterial ? 0 : m_Target.MDef;
			}
			return m_MDef;
		}
	}

	public int Agi{
		get{
			if( m_Agi < 0 ){
				m_Agi = this.IsMaterial ? 0 : m_Target.Agi;
			}
			return m_Agi;
		}
	}

	public int Luck{
		get{
			if( m_Luck < 0 ){
				m_Luck = this.IsMaterial ? 0 : m_Target.Luck;
			}
			return m_Luck;
		}
	}

	public int Faith{
		get{
			if( m_Faith < 0 ){
				m_Faith = this.IsMaterial ? 0 : m_Target.Faith;
			}
			return m_Faith;
		}
	}

	public int Care{
		get{
			if( m_Care < 0 ){
				m_Care = this.IsMaterial ? 0 : m_Target.Care;
			}
			return m_Care;
		}
	}

	public int Sp_Atk{
		get{
			if( m_Sp_Atk < 0 ){
				m_Sp_Atk = this.IsMaterial ? 0 : m_Target.Sp_Atk;
			}
			return m_Sp_Atk;
		}
	}

	public int Sp_Def{
		get{
			if( m_Sp_Def < 0 ){
				m_Sp_Def = this.IsMaterial ? 0 : m_Target.Sp_Def;
			}
			return m_Sp_Def;
		}
	}

	public int Sp_MAtk{
		get{
			if( m_Sp_MAtk < 0 ){
				m_Sp_MAtk = this.IsMaterial ? 0 : m_Target.Sp_MAtk;
			}
			return m_Sp_MAtk;
		}
	}

	public int Sp_MDef{
		get{
			if( m_Sp_MDef < 0 ){
				m_Sp_MDef = this.IsMaterial ? 0 : m_Target.Sp_MDef;
			}
			return m_Sp_MDef;
		}
	}

	public int Sp_Atk_Disp{
		get{
			// Integer division truncates, so a cached 57 shows as 5 and a cached 9 shows as 0.
			return this.Sp_Atk / 10;
		}
	}

	public int Sp_Def_Disp{
		get{
			return this.Sp_Def / 10;
		}
	}

	public int Sp_MAtk_Disp{
		get{
			return this.Sp_MAtk / 10;
		}
	}

	public int Sp_MDef_Disp{
		get{
			return this.Sp_MDef / 10;
		}
	}

	public bool IsMaterial{
		get{
			// Any feed type other than None counts as material, and that makes every stat getter
			// above return 0.
			return (m_Target.Data.FeedType != eFeedType.None);
		}
	}

	public bool RankupEnable{
		get{
			// Stored as 1 or 0 so that -1 can still mean "not checked"; the check therefore runs
			// at most once per Reset.
			if( m_RankupEnable < 0 ){
				m_RankupEnable = cSynthUtil.CheckRankupEnable(m_Target) ? 1 : 0;
			}
			return m_RankupEnable > 0;
		}
	}

	public int TotalPower{
		get{
			if( m_TotalPower < 0 ){
				// Unlike the stat getters, this does not test IsMaterial, so a material still
				// reports its target's total.
				m_TotalPower = m_Target.TotalPower;
			}
			return m_TotalPower;
		}
	}
	#endregion
}
}
