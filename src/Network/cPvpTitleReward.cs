/*
 * Holds a PvP title reward as an ID and an array of cItemParam, and converts it to and from a
 * JSON-like text form through aParam's helpers; Deserialize reads back the "ID" and "Reward" keys
 * that Serialize writes.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cPvpTitleReward : aParam
	{
		#region メンバ変数
		/// <summary>ID</summary>
		private int m_ID;
		/// <summary>報酬</summary>
		private cItemParam[] m_Reward = new cItemParam[0];
		#endregion
		
		#region プロパティ
		/// <summary>C#風プロパティ</summary>
		public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
		/// <summary>C#風プロパティ</summary>
		public cItemParam[] Reward
		{
			// Returns an empty array, not null, until the setter or Deserialize replaces it.
			get { return m_Reward; }
			set { m_Reward = value; }
		}
		#endregion
		#region Public メソッド
		/// <summary>
		/// シリアル化
		/// </summary>
		public override string Serialize()
		{
			return string.Concat(
				"{",
				"\"ID\":", m_ID, ',',
				"\"Reward\":", Serialize_ObjectArr(m_Reward), ',',
				"}");

		}
		/// <summary>
		/// 逆シリアル化
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_ID = Cast<int>(familyList, "ID");
			m_Reward = Deserialize_ObjectArr<cItemParam>(GetList(familyList, "Reward", false), false);
		}
		#endregion
	}
}
