/*
 * Describes one multiplayer room listing: the quest it belongs to, its room id, how many players
 * are in it, its capacity and a friend flag. It converts these to and from the network key/value
 * form.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network {
public class cMultiRoom : aParam {
	private uint m_quest_id;
	private uint m_room_id;
	private uint m_players;
	private uint m_capacity;
	private bool m_friend;

	public cMultiRoom() {
	}

	public uint quest_id {
		get {
			return m_quest_id;
		}
		set {
			m_quest_id = value;
		}
	}

	public uint room_id {
		get {
			return m_room_id;
		}
		set {
			m_room_id = value;
		}
	}

	public uint players {
		get {
			return m_players;
		}
		set {
			m_players = value;
		}
	}

	public uint capacity {
		get {
			return m_capacity;
		}
		set {
			m_capacity = value;
		}
	}

	public bool friend {
		get {
			return m_friend;
		}
		set {
			m_friend = value;
		}
	}

	public override string Serialize() {
		String s = "{";
		s += "\"quest_id\":" + this.m_quest_id.ToString() + ",";
		s += "\"room_id\":" + this.m_room_id.ToString() + ",";
		s += "\"players\":" + this.m_players.ToString() + ",";
		s += "\"capacity\":" + this.m_capacity.ToString() + ",";
		// Writes lowercase JSON true or false, because bool.ToString would give True or False.
		s += "\"friend\":" + (this.m_friend == false ? "false" : "true") + ",";
		s += "}";
		return s;
	}

	public override void Deserialize(Dictionary<string, object> familyList) {
		this.m_quest_id = Cast<uint>(familyList, "quest_id");
		this.m_room_id = Cast<uint>(familyList, "room_id");
		this.m_players = Cast<uint>(familyList, "players");
		this.m_capacity = Cast<uint>(familyList, "capacity");
		// The friend flag is read with the same generic cast that the numeric fields use.
		this.m_friend = Cast<bool>(familyList, "friend");
	}
}
}
