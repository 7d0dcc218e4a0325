/*
 * Leader skill data layered on the base skill data. The id is stored as an int. Name and Flavor
 * look up text, by the id formatted to three digits, every time they are read.
 */
using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// リーダースキルデータ
	/// </summary>
	public class cLeaderSkillData : cBaseSamuraiSkill2Data {
		public static class eType
		{
			public const eLeaderSkill None = eLeaderSkill.None;
		}

		public cLeaderSkillData()
		{
		}
		public cLeaderSkillData( cLeaderSkillData data ) : base( data )
		{
		}

		public eLeaderSkill LeaderSkillID { get{ return (eLeaderSkill)m_ID; } set{ m_ID = (int)value; } }	// リーダースキル番号
		public override string		Name	{	get { return Text.Get( string.Format( "CommonLeaderSkillName{0:000}", m_ID ) );		}	}
		public override string		Flavor	{	get { return Text.Get( string.Format( "CommonLeaderSkillFlavor{0:000}", m_ID ) );	}	}

		/// <summary>
		/// The id is set first, then the base class reads every other field from the stream.
		/// </summary>
		public void load( eLeaderSkill id, cBinaryReader reader )
		{
			m_ID				= (int)id;				// SQL末尾#1
			load( reader );
		}
	}
}
