/*
 * Holds a spa record of two unsigned IDs and a start time kept as text, and converts it to and
 * from text through the aParam overrides, with Serialize and Deserialize using the same three
 * keys.
 */
namespace Samurai.Network {
	/// <summary>
	/// 湯治情報.
	/// </summary>
	public class cSpaParam : aParam {
	//========================================
	//  変数定義.
	//========================================
		//忍者ID.
		private uint m_KunoichiId;
		public uint KunoichiId { set{ m_KunoichiId = value; } get{ return(m_KunoichiId); } }
		//ユニークID.
		private uint m_UniqueId;
		public uint UniqueId { set{ m_UniqueId = value; } get{ return(m_UniqueId); } }
		//開始した日時.
		private string m_StartAt;
		/// <summary>
		/// StartAt stays a string in both directions and no date parsing happens here, so its
		/// format is whatever the other side supplies; it must be non-null before Serialize, which
		/// calls ToString on it.
		/// </summary>
		public string StartAt { set{ m_StartAt = value; } get{ return(m_StartAt); } }
	//========================================
	//  関数定義.
	//========================================
		//コンストラクタ.
		public cSpaParam() {
		}
		/// <summary>シリアライズ.</summary>
		public override string Serialize() {
			string s = "{";
			s += "\"KunoichiId\":" + m_KunoichiId + ",";
			s += "\"UniqueId\":" + m_UniqueId + ",";
			s += "\"StartAt\":\"" + m_StartAt.ToString() + "\",";
			s += "}";
			return(s);
		}
		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(System.Collections.Generic.Dictionary<string,object> familyList) {
			//忍者ID.
			m_KunoichiId = Cast<uint>(familyList, "KunoichiId");
			//ユニークID.
			m_UniqueId = Cast<uint>(familyList, "UniqueId");
			//開始した日時.
			m_StartAt = GetString(familyList, "StartAt");
		}
	}
}
