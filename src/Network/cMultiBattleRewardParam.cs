/*
 * Holds a multiplayer battle reward pair, an id and an index, each a single byte, and converts
 * them to and from the network key/value form.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network {
	public class cMultiBattleRewardParam : aParam {
		private byte m_Id;
		private byte m_Index;

		public cMultiBattleRewardParam() {
			
		}

		public byte Id {
			get {
				return m_Id;
			}
			set {
				m_Id = value;
			}
		}

		public byte Index {
			get {
				return m_Index;
			}
			set {
				m_Index = value;
			}
		}
		
		public override string Serialize() {
			String s = "{";
			s += "\"Id\":" + this.m_Id.ToString() + ",";
			s += "\"Index\":" + this.m_Index.ToString() + ",";
			s += "}";
			return s;
		}

		public override void Deserialize(Dictionary<string, object> familyList) {
			// Both values are read back as byte, the same type Serialize writes them from.
			this.m_Id = Cast<byte>(familyList, "Id");
			this.m_Index = Cast<byte>(familyList, "Index");
		}
	}
}
