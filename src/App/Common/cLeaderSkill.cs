/*
 * Holds a leader skill's state in battle. It copies the skill data, then starts the remaining
 * turns and use count from that data. The Turn, Count and Active setters let the values change
 * later.
 */
using UnityEngine;

namespace Samurai.App.Common {
/// <summary>
/// リーダースキル
/// </summary>
public class cLeaderSkill
{
	private cLeaderSkillData	m_Data;
	private int					m_Turn;
	private int					m_Count;
	private bool				m_Active;		// スキル発動中

	/// <summary>
	/// Copying rebuilds from the source's Data, so Turn and Count restart from the data, not from
	/// the source's current values.
	/// </summary>
	public cLeaderSkill( cLeaderSkill skill = null )
	{
		if( skill == null ) return;
		if( skill.Data == null ) return;
		initialize( skill.Data );
	}
	public cLeaderSkill( cLeaderSkillData data )
	{
		if( data == null ) return;
		initialize( data );
	}

	public cLeaderSkillData Data { get{ return m_Data; } set{ m_Data = value; } }
	public int Turn { get { return m_Turn; } set { m_Turn = value; } }	// 残りターン
	public int Count { get { return m_Count; } set { m_Count = value; } }
	public bool Active { get { return m_Active;  } set { m_Active = value; } }

	// 初期化
	private void initialize( cLeaderSkillData data )
	{
		if( data == null ) return;
		m_Data = new cLeaderSkillData( data );
		m_Turn = m_Data.Turn;
		m_Count = m_Data.Count;
		// A data Count of 0 becomes -1.
		if( m_Count == 0 ) m_Count = -1;
	}
	
}
}
