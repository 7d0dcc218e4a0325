/*
 * Carries one gacha detail entry, an integer type and a string value, between the object and the
 * key/value map form used by the network layer.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network {
	public class cGachaDetailParam : aParam {
		private int m_Type;
		private string m_Value;

		public cGachaDetailParam() {
		}

		public int Type {
			get {
				return m_Type;
			}
			set {
				m_Type = value;
			}
		}

		public string Value {
			get {
				return m_Value;
			}
			set {
				m_Value = value;
			}
		}

		public override string Serialize() {
			String s = "{";
			s += "\"Type\":" + this.m_Type.ToString() + ",";
			s += "\"Value\":\"" + this.m_Value.ToString() + "\",";
			s += "}";
			return s;
		}

		/// <summary>
		/// Reads back the same key names that Serialize writes, so the two stay paired.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) {
			this.m_Type = Cast<int>(familyList, "Type");
			this.m_Value = GetString(familyList, "Value");
		}
	}
}
