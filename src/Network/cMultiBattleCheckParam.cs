/*
 * Carries a byte payload and its hmac string for a multiplayer battle check, and turns them into
 * JSON-like text and back through the base class array helpers.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network {
public class cMultiBattleCheckParam : aParam {
	/// <summary>
	/// Starts as an empty array, so a new instance holds an empty payload rather than null.
	/// </summary>
	private byte[] m_data = new byte[0];
	private string m_hmac;

	public cMultiBattleCheckParam() {
	}

	public byte[] data {
		get {
			return m_data;
		}
		set {
			m_data = value;
		}
	}

	public string hmac {
		get {
			return m_hmac;
		}
		set {
			m_hmac = value;
		}
	}

	public override string Serialize() {
		String s = "{";
		s += "\"data\":" + Serialize_Arr(this.m_data) + ",";
		s += "\"hmac\":\"" + this.m_hmac.ToString() + "\",";
		s += "}";
		return s;
	}

	public override void Deserialize(Dictionary<string, object> familyList) {
		this.m_data = Deserialize_Arr<byte>(GetList(familyList, "data"));
		this.m_hmac = GetString(familyList, "hmac");
	}
}
}
