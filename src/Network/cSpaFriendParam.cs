/*
 * Holds a friend's entry of an ID, a name and three numbers about that friend's ninja, and
 * converts it to and from text through the aParam overrides. Serialize writes FriendName in quotes
 * and the numbers bare. Deserialize reads the same five keys back, using GetString for the name
 * and Cast<uint> for the rest.
 */
namespace Samurai.Network {
	/// <summary>
	/// 湯治フレンド情報.
	/// </summary>
	public class cSpaFriendParam : aParam {
	//========================================
	//  変数定義.
	//========================================
		//フレンドID.
		private uint m_FriendId;
		public uint FriendId { set{ m_FriendId = value; } get{ return(m_FriendId); } }
		//フレンド名.
		private string m_FriendName;
		public string FriendName { set{ m_FriendName = value; } get{ return(m_FriendName); } }
		//湯治忍者ID.
		private uint m_KunoichiId;
		public uint KunoichiId { set{ m_KunoichiId = value; } get{ return(m_KunoichiId); } }
		//湯治忍者レベル.
		private uint m_KunoichiLevel;
		public uint KunoichiLevel { set{ m_KunoichiLevel = value; } get{ return(m_KunoichiLevel); } }
		//湯治忍者ライフ.
		private uint m_KunoichiLife;
		public uint KunoichiLife { set{ m_KunoichiLife = value; } get{ return(m_KunoichiLife); } }
	//========================================
	//  関数定義.
	//========================================
		//コンストラクタ.
		public cSpaFriendParam() {
		}
		/// <summary>シリアライズ.</summary>
		public override string Serialize() {
			string s = "{";
			s += "\"FriendId\":" + m_FriendId + ",";
			// FriendName is null until it is set or deserialized, and ToString is called on it
			// here, so it must be set before Serialize runs.
			s += "\"FriendName\":\"" + m_FriendName.ToString() + "\",";
			s += "\"KunoichiId\":" + m_KunoichiId + ",";
			s += "\"KunoichiLevel\":" + m_KunoichiLevel + ",";
			s += "\"KunoichiLife\":" + m_KunoichiLife + ",";
			s += "}";
			return(s);
		}
		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(System.Collections.Generic.Dictionary<string,object> familyList) {
			//フレンドID.
			m_FriendId = Cast<uint>(familyList, "FriendId");
			//フレンド名.
			m_FriendName = GetString(familyList, "FriendName");
			//湯治忍者ID.
			m_KunoichiId = Cast<uint>(familyList, "KunoichiId");
			//湯治忍者レベル.
			m_KunoichiLevel = Cast<uint>(familyList, "KunoichiLevel");
			//湯治忍者ライフ.
			m_KunoichiLife = Cast<uint>(familyList, "KunoichiLife");
		}
	}
}
