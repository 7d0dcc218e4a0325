/*
 * Describes one multiplayer participant: a numeric id, name, level, a nested kunoichi record,
 * arrays of samurai, weapons and mobile items, a continue item count and a player id string.
 * Serialize joins the fields into a JSON-like object and hands nested records and arrays to their
 * own Serialize or the base array helper. Deserialize reads the same keys back from a
 * key-to-object map in the same order.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network {
public class cMultiPlayerParam : aParam {
	private uint m_Id;
	private string m_Name;
	private byte m_Level;
	private cKunoichiParam m_Kunoichi;
	/// <summary>
	/// The arrays start empty rather than null, so a new instance has zero samurai, weapons and
	/// items.
	/// </summary>
	private cSamuraiParam[] m_Samurai = new cSamuraiParam[0];
	private cWeaponParam[] m_Weapon = new cWeaponParam[0];
	private uint m_ContinueItem;
	private cItemParam[] m_MobileItem = new cItemParam[0];
	private string m_PlayerId;

	public cMultiPlayerParam() {
	}

	public uint Id {
		get {
			return m_Id;
		}
		set {
			m_Id = value;
		}
	}

	public string Name {
		get {
			return m_Name;
		}
		set {
			m_Name = value;
		}
	}

	public byte Level {
		get {
			return m_Level;
		}
		set {
			m_Level = value;
		}
	}

	public cKunoichiParam Kunoichi {
		get {
			return m_Kunoichi;
		}
		set {
			m_Kunoichi = value;
		}
	}

	public cSamuraiParam[] Samurai {
		get {
			return m_Samurai;
		}
		set {
			m_Samurai = value;
		}
	}

	public cWeaponParam[] Weapon {
		get {
			return m_Weapon;
		}
		set {
			m_Weapon = value;
		}
	}

	public uint ContinueItem {
		get {
			return m_ContinueItem;
		}
		set {
			m_ContinueItem = value;
		}
	}

	public cItemParam[] MobileItem {
		get {
			return m_MobileItem;
		}
		set {
			m_MobileItem = value;
		}
	}

	public string PlayerId {
		get {
			return m_PlayerId;
		}
		set {
			m_PlayerId = value;
		}

	}
	
	public override string Serialize() {
		String s = "{";
		s += "\"Id\":" + this.m_Id.ToString() + ",";
		s += "\"Name\":\"" + this.m_Name.ToString() + "\",";
		s += "\"Level\":" + this.m_Level.ToString() + ",";
		// A missing kunoichi is written as a literal null instead of calling Serialize on it.
		if (this.m_Kunoichi != null) {
			s += "\"Kunoichi\":" + this.m_Kunoichi.Serialize() + ",";
		}
		else {
			s += "\"Kunoichi\":null,";
		}
		s += "\"Samurai\":" + Serialize_ObjectArr(this.m_Samurai) + ",";
		s += "\"Weapon\":" + Serialize_ObjectArr(this.m_Weapon) + ",";
		s += "\"ContinueItem\":" + this.m_ContinueItem.ToString() + ",";
		s += "\"MobileItem\":" + Serialize_ObjectArr(this.m_MobileItem) + ",";
		s += "\"PlayerId\":\"" + this.m_PlayerId.ToString() + "\",";
		s += "}";
		return s;
	}

	public override void Deserialize(Dictionary<string, object> familyList) {
		this.m_Id = Cast<uint>(familyList, "Id");
		this.m_Name = GetString(familyList, "Name");
		this.m_Level = Cast<byte>(familyList, "Level");
		// A fresh kunoichi is created and assigned before it is filled from the nested map, so
		// after reading this field is not null, even though Serialize also handles null.
		this.m_Kunoichi = new cKunoichiParam();
		this.m_Kunoichi.Deserialize(GetHash(familyList, "Kunoichi"));
		this.m_Samurai = Deserialize_ObjectArr<cSamuraiParam>(GetList(familyList, "Samurai"), false);
		this.m_Weapon = Deserialize_ObjectArr<cWeaponParam>(GetList(familyList, "Weapon"), false);
		this.m_ContinueItem = Cast<uint>(familyList, "ContinueItem");
		this.m_MobileItem = Deserialize_ObjectArr<cItemParam>(GetList(familyList, "MobileItem"), false);
		this.m_PlayerId = GetString(familyList, "PlayerId");
	}
}
}
