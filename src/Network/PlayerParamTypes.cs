/*
 * Holds plain record classes for player-related network data, each deriving from aParam and
 * overriding Serialize and Deserialize. Serialize builds a JSON-shaped string by hand,
 * concatenating keys and values in a fixed order and handing nested arrays to inherited helpers
 * such as Serialize_ObjectArr and Serialize_Arr. Deserialize takes a dictionary keyed by the same
 * names and fills each field through inherited helpers (Cast, GetString, GetList, GetHash). The
 * records nest: cPlayerParam carries arrays of many other records, including cMissionParentParam,
 * cOfficialInfoParam carries cOfficialInfoBodyParam entries, and cPresentParam carries one
 * cItemParam. No state is shared between instances.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.Network {
/// <summary>
/// One mission group record: a set of nested cMissionParam entries, a set of cItemParam rewards and
/// scalar status fields. cPlayerParam.MissionList holds arrays of this class, so this record is
/// written and read as part of the player record.
/// </summary>
public class cMissionParentParam : aParam
{
	#region	Member Variable

	private uint					m_ID;
	/// <summary>
	/// Array fields start as empty arrays, not null, so an instance that was built but never
	/// deserialized still passes a non-null array to Serialize_ObjectArr. The same holds for
	/// m_Rewards below.
	/// </summary>
	private cMissionParam[]			m_Missions = new cMissionParam[0];
	private bool					m_Clear;
	private	bool					m_Acquisition;
	private	int						m_Category;
	private	cItemParam[]			m_Rewards = new cItemParam[0];
	private uint					m_No;
	/// <summary>
	/// Banner, EndAt and Description start out null. Serialize calls ToString on each of them, so
	/// they must be assigned, directly or by Deserialize, before Serialize runs.
	/// </summary>
	private	string					m_Banner;
	private	string					m_EndAt;
	private	string					m_Description;
	private	int						m_Priority;

	#endregion Member Variable

	#region	Propertys

	public uint ID
	{
		get{ return this.m_ID;		}
		set{ this.m_ID = value;		}
	}
	/// <summary>
	/// The getter returns the stored array itself, not a copy, so writing to its elements changes
	/// this record. Assigning through the setter replaces the reference.
	/// </summary>
	public cMissionParam[] Missions
	{
		get{ return this.m_Missions;	}
		set{ this.m_Missions = value;	}
	}
	public bool Clear
	{
		get{ return this.m_Clear;		}
		set{ this.m_Clear = value;		}
	}
	public bool Acquisition
	{
		get{ return this.m_Acquisition;		}
		set{ this.m_Acquisition = value;	}
	}
	public int Category
	{
		get{ return this.m_Category;	}
		set{ this.m_Category = value;	}
	}
	public cItemParam[] Rewards
	{
		get{ return this.m_Rewards;	}
		set{ this.m_Rewards = value;}
	}
	public uint No
	{
		get{ return this.m_No;		}
		set{ this.m_No = value;		}
	}
	public string Banner
	{
		get{ return this.m_Banner;		}
		set{ this.m_Banner = value;		}
	}
	public string EndAt
	{
		get{ return this.m_EndAt;		}
		set{ this.m_EndAt = value;		}
	}
	public string Description
	{
		get{ return this.m_Description;		}
		set{ this.m_Description = value;	}	
	}
	public int Priority
	{
		get{ return this.m_Priority;	}
		set{ this.m_Priority = value;	}
	}



	#endregion Propertys

	/// <summary>
	/// Emits the fields in declaration order. Numbers are written bare, strings are wrapped in
	/// double quotes, and the two arrays are inlined from Serialize_ObjectArr. For example, ID 12
	/// with Clear true starts the text as {"ID":12,"Missions": followed by the helper output, and
	/// later contains ,"Clear":true.
	/// </summary>
	public override string Serialize()
	{
		return "{\"ID\":" + this.m_ID.ToString()
			+ ",\"Missions\":" + Serialize_ObjectArr( this.m_Missions )
			+ ",\"Clear\":" + ( !this.m_Clear ? "false" : "true" )
			+ ",\"Acquisition\":" + ( !this.m_Acquisition ? "false" : "true" )
			+ ",\"Category\":" + this.m_Category.ToString()
			+ ",\"Rewards\":" + Serialize_ObjectArr( this.m_Rewards )
			+ ",\"No\":" + this.m_No.ToString()
			+ ",\"Banner\":\"" + this.m_Banner.ToString() + "\""
			+ ",\"EndAt\":\"" + this.m_EndAt.ToString() + "\""
			+ ",\"Description\":\"" + this.m_Description.ToString() + "\""
			+ ",\"Priority\":" + this.m_Priority.ToString()
			+ ",}";
	}

	/// <summary>
	/// Each field is read by the same key that Serialize writes. Because this is a dictionary
	/// lookup, the order of keys in the input does not matter, but renaming a key in one method
	/// without the other breaks the round trip.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_ID = Cast<uint>( familyList, "ID" );
		// Missions and Rewards are replaced outright by the helper's result. Nothing is merged
		// with the arrays held before.
		this.m_Missions = Deserialize_ObjectArr<cMissionParam>( GetList(familyList, "Missions", false), false );
		this.m_Clear = Cast<bool>( familyList, "Clear" );
		this.m_Acquisition = Cast<bool>( familyList, "Acquisition" );
		this.m_Category = Cast<int>( familyList, "Category" );
		this.m_Rewards = Deserialize_ObjectArr<cItemParam>( GetList(familyList, "Rewards", false), false );
		this.m_No = Cast<uint>( familyList, "No" );
		this.m_Banner = GetString( familyList, "Banner" );
		this.m_EndAt = GetString( familyList, "EndAt" );
		this.m_Description = GetString( familyList, "Description" );
		this.m_Priority = Cast<int>( familyList, "Priority" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// A notice record: a numeric type code plus two integer arrays. The arrays go through the
/// primitive-array helpers rather than the object-array helpers used for nested records.
/// </summary>
public class cNoticeParam : aParam
{
	#region	Member Variable

	private uint	m_NoticeType;
	/// <summary>
	/// Both arrays start empty rather than null, so Serialize_Arr receives an array even before
	/// Deserialize has run.
	/// </summary>
	private int[]	m_ValuesA = new int[0];
	private int[]	m_ValuesB = new int[0];

	#endregion Member Variable

	#region	Propertys

	public uint NoticeType
	{
		get{ return this.m_NoticeType;		}
		set{ this.m_NoticeType = value;		}
	}
	public int[] ValuesA
	{
		get{ return this.m_ValuesA;		}
		set{ this.m_ValuesA = value;	}
	}
	public int[] ValuesB
	{
		get{ return this.m_ValuesB;	}
		set{ this.m_ValuesB = value;}
	}

	#endregion Propertys

	/// <summary>
	/// Example: NoticeType 3 yields text that begins {"NoticeType":3,"ValuesA": followed by
	/// whatever Serialize_Arr produces for m_ValuesA, then the same for ValuesB.
	/// </summary>
	public override string Serialize()
	{
		return "{\"NoticeType\":" + this.m_NoticeType.ToString()
			+ ",\"ValuesA\":" + Serialize_Arr( this.m_ValuesA, false, false )
			+ ",\"ValuesB\":" + Serialize_Arr( this.m_ValuesB, false, false )
			+ ",}";
	}

	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_NoticeType = Cast<uint>( familyList, "NoticeType" );
		// Deserialize_Arr is typed to int here. The element type must match the field, or the
		// assignment would not compile.
		this.m_ValuesA = Deserialize_Arr<int>( GetList(familyList, "ValuesA", false) );
		this.m_ValuesB = Deserialize_Arr<int>( GetList(familyList, "ValuesB", false) );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// One body block of an official info entry; cOfficialInfoParam.bodies holds arrays of these. Its
/// keys are lowercase with underscores and match the property names, and both methods use exactly
/// these spellings.
/// </summary>
public class cOfficialInfoBodyParam : aParam
{
	#region	Member Variable

	/// <summary>
	/// All four string fields start null and are dereferenced by Serialize, so they must be filled
	/// before it is called.
	/// </summary>
	private string m_body;
	private string m_body_img_url;
	/// <summary>
	/// The image size is held as two ints, written without quotes and read back with
	/// Cast&lt;int&gt;.
	/// </summary>
	private int m_img_width;
	private int m_img_height;
	private string m_scene_name;
	private string m_param_name;

	#endregion Member Variable

	#region	Propertys

	public string body
	{
		get{ return this.m_body;		}
		set{ this.m_body = value;		}
	}
	public string body_img_url
	{
		get{ return this.m_body_img_url;	}
		set{ this.m_body_img_url = value;	}
	}
	public int img_width
	{
		get{ return this.m_img_width;		}
		set{ this.m_img_width = value;		}
	}
	public int img_height
	{
		get{ return this.m_img_height;		}
		set{ this.m_img_height = value;		}
	}
	public string scene_name
	{
		get{ return this.m_scene_name;		}
		set{ this.m_scene_name = value;		}
	}
	public string param_name
	{
		get{ return this.m_param_name;		}
		set{ this.m_param_name = value;	}
	}

	#endregion Propertys

	/// <summary>
	/// Writes the body text and image URL first, then the size, then the scene and parameter names.
	/// String values are quoted and ints are bare. For example, img_width 640 and img_height 480
	/// appear as ,"img_width":640,"img_height":480.
	/// </summary>
	public override string Serialize()
	{
		return "{\"body\":\"" + this.m_body.ToString() + "\""
			+ ",\"body_img_url\":\"" + this.m_body_img_url.ToString() + "\""
			+ ",\"img_width\":" + this.m_img_width.ToString()
			+ ",\"img_height\":" + this.m_img_height.ToString()
			+ ",\"scene_name\":\"" + this.m_scene_name.ToString() + "\""
			+ ",\"param_name\":\"" + this.m_param_name.ToString() + "\""
			+ ",}";
	}

	/// <summary>
	/// Fills every field from the dictionary by its lowercase key. The order of the reads has no
	/// effect, since each is an independent lookup.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_body = GetString( familyList, "body" );
		this.m_body_img_url = GetString( familyList, "body_img_url" );
		this.m_img_width = Cast<int>( familyList, "img_width" );
		this.m_img_height = Cast<int>( familyList, "img_height" );
		this.m_scene_name = GetString( familyList, "scene_name" );
		this.m_param_name = GetString( familyList, "param_name" );
	}
}

/// <summary>
/// An official info entry: numeric ids and priority, text timestamps and titles, image URLs, and an
/// ordered array of cOfficialInfoBodyParam bodies.
/// </summary>
public class cOfficialInfoParam : aParam
{
	#region	Member Variable

	private int		m_id;
	private int		m_category_id;
	private	int		m_sub_category_id;
	private int		m_priority;
	/// <summary>
	/// Both timestamps are kept as the text received. This class does no date parsing or
	/// comparison.
	/// </summary>
	private	string	m_published_at;
	private	string	m_last_updated_at;
	private	string	m_title;
	private	string	m_title_img_url;
	/// <summary>
	/// Starts as an empty array so that Serialize_ObjectArr gets a non-null array on a fresh
	/// instance.
	/// </summary>
	private cOfficialInfoBodyParam[]	m_bodies = new cOfficialInfoBodyParam[0];
	private string	m_badge_display;
	private	int		m_official_update_type;
	private	string	m_header_img_url;

	#endregion Member Variable

	#region	Propertys

	public int id
	{
		get{ return this.m_id;		}
		set{ this.m_id = value;		}
	}
	public int category_id
	{
		get{ return this.m_category_id;	}
		set{ this.m_category_id = value;}
	}
	public int sub_category_id
	{
		get{ return this.m_sub_category_id;		}
		set{ this.m_sub_category_id = value;	}
	}
	public int priority
	{
		get{ return this.m_priority;	}
		set{ this.m_priority = value;	}
	}
	public string published_at
	{
		get{ return this.m_published_at;	}
		set{ this.m_published_at = value;	}
	}
	public string last_updated_at
	{
		get{ return this.m_last_updated_at;		}
		set{ this.m_last_updated_at = value;	}
	}
	public string title
	{
		get{ return this.m_title;	}
		set{ this.m_title = value;	}
	}
	public string title_img_url
	{
		get{ return this.m_title_img_url;	}
		set{ this.m_title_img_url = value;	}
	}
	public cOfficialInfoBodyParam[] bodies
	{
		get{ return this.m_bodies;	}
		set{ this.m_bodies = value;	}
	}
	public string badge_display
	{
		get{ return this.m_badge_display;	}
		set{ this.m_badge_display = value;	}
	}
	public int official_update_type
	{
		get{ return this.m_official_update_type;	}
		set{ this.m_official_update_type = value;	}
	}
	public string header_img_url
	{
		get{ return this.m_header_img_url;		}
		set{ this.m_header_img_url = value;		}
	}

	#endregion Propertys

	/// <summary>
	/// Writes four ints, then four strings, the bodies array, one more string, one int and a final
	/// string. The six string fields (published_at, last_updated_at, title, title_img_url,
	/// badge_display, header_img_url) must be non-null, because ToString is called on each.
	/// </summary>
	public override string Serialize()
	{
		return "{\"id\":" + this.m_id.ToString()
			+ ",\"category_id\":" + this.m_category_id.ToString()
			+ ",\"sub_category_id\":" + this.m_sub_category_id.ToString()
			+ ",\"priority\":" + this.m_priority.ToString()
			+ ",\"published_at\":\"" + this.m_published_at.ToString() + "\""
			+ ",\"last_updated_at\":\"" + this.m_last_updated_at.ToString() + "\""
			+ ",\"title\":\"" + this.m_title.ToString() + "\""
			+ ",\"title_img_url\":\"" + this.m_title_img_url.ToString() + "\""
			+ ",\"bodies\":" + Serialize_ObjectArr( this.m_bodies )
			+ ",\"badge_display\":\"" + this.m_badge_display.ToString() + "\""
			+ ",\"official_update_type\":" + this.m_official_update_type.ToString()
			+ ",\"header_img_url\":\"" + this.m_header_img_url.ToString() + "\""
			+ ",}";
	}

	/// <summary>
	/// Reads each key with the same spelling Serialize writes. The nested bodies array is built by
	/// Deserialize_ObjectArr typed to cOfficialInfoBodyParam.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_id = Cast<int>( familyList, "id" );
		this.m_category_id = Cast<int>( familyList, "category_id" );
		this.m_sub_category_id = Cast<int>( familyList, "sub_category_id" );
		this.m_priority = Cast<int>( familyList, "priority" );
		this.m_published_at = GetString( familyList, "published_at" );
		this.m_last_updated_at = GetString( familyList, "last_updated_at" );
		this.m_title = GetString( familyList, "title" );
		this.m_title_img_url = GetString( familyList, "title_img_url" );
		// The previous bodies array is replaced, not appended to.
		this.m_bodies = Deserialize_ObjectArr<cOfficialInfoBodyParam>( GetList(familyList, "bodies", false), false );
		this.m_badge_display = GetString( familyList, "badge_display" );
		this.m_official_update_type = Cast<int>( familyList, "official_update_type" );
		this.m_header_img_url = GetString( familyList, "header_img_url" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// Four settings held as single bytes, so each value fits 0 to 255.
/// </summary>
public class cOptionParam : aParam
{
	#region	Member Variable

	/// <summary>
	/// Byte fields start at 0 until Deserialize or a setter assigns them.
	/// </summary>
	private byte	m_BgmVol;
	private byte	m_SeVol;
	private byte	m_VoiceVol;
	private byte	m_PushFlag;

	#endregion Member Variable

	#region	Propertys

	public byte BgmVol
	{
		get{ return this.m_BgmVol;		}
		set{ this.m_BgmVol = value;		}
	}
	public byte SeVol
	{
		get{ return this.m_SeVol;	}
		set{ this.m_SeVol = value;	}
	}
	public byte VoiceVol
	{
		get{ return this.m_VoiceVol;	}
		set{ this.m_VoiceVol = value;	}
	}
	public byte PushFlag
	{
		get{ return this.m_PushFlag;	}
		set{ this.m_PushFlag = value;	}
	}

	#endregion Propertys

	/// <summary>
	/// Example: BgmVol 80, SeVol 60, VoiceVol 100 and PushFlag 1 produce
	/// {"BgmVol":80,"SeVol":60,"VoiceVol":100,"PushFlag":1,}.
	/// </summary>
	public override string Serialize()
	{
		return "{\"BgmVol\":" + this.m_BgmVol.ToString()
			+ ",\"SeVol\":" + this.m_SeVol.ToString()
			+ ",\"VoiceVol\":" + this.m_VoiceVol.ToString()
			+ ",\"PushFlag\":" + this.m_PushFlag.ToString()
			+ ",}";
	}

	/// <summary>
	/// Each value is read with Cast&lt;byte&gt;, matching the byte width of the fields.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_BgmVol = Cast<byte>( familyList, "BgmVol" );
		this.m_SeVol = Cast<byte>( familyList, "SeVol" );
		this.m_VoiceVol = Cast<byte>( familyList, "VoiceVol" );
		this.m_PushFlag = Cast<byte>( familyList, "PushFlag" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// Wraps a single integer array so that it can travel as its own aParam record.
/// </summary>
public class cPlayCountParam : aParam
{
	#region	Member Variable

	private int[] m_PlayCount = new int[0];

	#endregion Member Variable

	#region	Propertys

	public int[] PlayCount
	{
		get{ return this.m_PlayCount;	}
		set{ this.m_PlayCount = value;	}
	}

	#endregion Propertys

	public override string Serialize()
	{
		// The output is the one key PlayCount holding Serialize_Arr's text for the array.
		return "{\"PlayCount\":" + Serialize_Arr( this.m_PlayCount, false, false )
			+ ",}";
	}

	public override void Deserialize(Dictionary<string, object> familyList)
	{
		// Replaces the array with the helper's result for the PlayCount key.
		this.m_PlayCount = Deserialize_Arr<int>( GetList(familyList, "PlayCount", false) );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// The full player record: scalar counters and currencies, the profile strings, and many nested
/// arrays of other aParam records (units, weapons, items, facilities, decks, missions, spa and rune
/// entries). Its Serialize and Deserialize fan out to the array helpers for each nested list.
/// </summary>
public class cPlayerParam : aParam
{
	#region	Member Variable

	private uint					m_ID;
	private uint					m_InviteCode;
	private string					m_Name;
	private string					m_Comment;
	/// <summary>
	/// Level is a byte (0 to 255), while SamuraiSlots and WeaponSlots are ushort (0 to 65535).
	/// Deserialize reads each one with the Cast of the matching width.
	/// </summary>
	private byte					m_Level;
	private uint					m_Exp;
	private uint					m_Money;
	/// <summary>
	/// GemFree and GemPaid are held and serialized as separate counts. No total is computed in this
	/// class.
	/// </summary>
	private uint					m_GemFree;
	private uint					m_GemPaid;
	private uint					m_MultiContinueItem;
	private ushort					m_SamuraiSlots;
	private	ushort					m_WeaponSlots;
	private uint					m_AppealSamurai;
	private uint					m_GachaPoint;
	/// <summary>
	/// Every array field starts as an empty array, so a fresh cPlayerParam serializes without
	/// handing null to any array helper.
	/// </summary>
	private cKunoichiParam[]		m_KunoichiList = new cKunoichiParam[0];
	private cSamuraiParam[]			m_SamuraiList = new cSamuraiParam[0];
	private cWeaponParam[]			m_WeaponList = new cWeaponParam[0];
	private cItemParam[]			m_ItemList = new cItemParam[0];
	private cFacilityParam[]		m_FacilityList = new cFacilityParam[0];
	/// <summary>
	/// Deck, PvPAttackDeck and PvPDefenceDeck share the element type cDeckParam. They differ only
	/// by key.
	/// </summary>
	private cDeckParam[]			m_Deck = new cDeckParam[0];
	private cDeckParam[]			m_PvPAttackDeck = new cDeckParam[0];
	private	cDeckParam[]			m_PvPDefenceDeck = new cDeckParam[0];
	private cItemParam[]			m_MobileItemList = new cItemParam[0];
	private	int						m_PresentCount;
	private uint					m_Kunoichi;
	private cItemParam[]			m_EventItemList = new cItemParam[0];
	/// <summary>
	/// Each element is a cMissionParentParam, which in turn holds nested cMissionParam and
	/// cItemParam arrays, so missions are two levels deep inside the player record.
	/// </summary>
	private cMissionParentParam[]	m_MissionList = new cMissionParentParam[0];
	private	uint					m_UsedCount;
	private uint					m_Ap;
	/// <summary>
	/// ApAt is text kept next to the numeric Ap. This class does no time arithmetic with it.
	/// </summary>
	private string					m_ApAt;
	private uint					m_Medal;
	private uint					m_Friends;
	private	cIntimateParam[]		m_IntimateList = new cIntimateParam[0];
	/// <summary>
	/// A primitive uint array, so it uses Serialize_Arr and Deserialize_Arr rather than the
	/// object-array helpers.
	/// </summary>
	private uint[]					m_TowerSamuraiList = new uint[0];
	private uint					m_SoulCoin;
	private uint					m_SkillCoin;
	private	cSpaParam[]				m_Spa = new cSpaParam[0];
	private	cRuneParam[]			m_Runes = new cRuneParam[0];
	private ushort					m_RuneMax;

	#endregion Member Variable

	#region	Propertys

	/// <summary>
	/// As in the other records, the array properties return the stored arrays directly, so callers
	/// can alter this record's lists in place.
	/// </summary>
	public uint ID
	{
		get{ return this.m_ID;		}
		set{ this.m_ID = value;		}
	}
	public uint InviteCode
	{
		get{ return this.m_InviteCode;	}
		set{ this.m_InviteCode = value;	}
	}
	public string Name
	{
		get{ return this.m_Name;	}
		set{ this.m_Name = value;	}
	}
	public string Comment
	{
		get{ return this.m_Comment;		}
		set{ this.m_Comment = value;	}
	}
	public byte Level
	{
		get{ return this.m_Level;		}
		set{ this.m_Level = value;		}
	}
	public uint Exp
	{
		get{ return this.m_Exp;		}
		set{ this.m_Exp = value;	}
	}
	public uint Money
	{
		get{ return this.m_Money;		}
		set{ this.m_Money = value;		}
	}
	public uint GemFree
	{
		get{ return this.m_GemFree;		}
		set{ this.m_GemFree = value;	}
	}
	public uint GemPaid
	{
		get{ return this.m_GemPaid;	}
		set{ this.m_GemPaid = value;}
	}
	public uint MultiContinueItem
	{
		get{ return this.m_MultiContinueItem;		}
		set{ this.m_MultiContinueItem = value;		}
	}
	public ushort SamuraiSlots
	{
		get{ return this.m_SamuraiSlots;	}
		set{ this.m_SamuraiSlots = value;	}
	}
	public	ushort WeaponSlots
	{
		get{ return this.m_WeaponSlots;		}
		set{ this.m_WeaponSlots = value;	}
	}
	public uint AppealSamurai
	{
		get{ return this.m_AppealSamurai;	}
		set{ this.m_AppealSamurai = value;	}
	}
	public uint GachaPoint
	{
		get{ return this.m_GachaPoint;	}
		set{ this.m_GachaPoint = value;	}
	}
	public cKunoichiParam[] KunoichiList
	{
		get{ return this.m_KunoichiList;	}
		set{ this.m_KunoichiList = value;	}
	}
	public cSamuraiParam[] SamuraiList
	{
		get{ return this.m_SamuraiList;	}
		set{ this.m_SamuraiList = value;}
	}
	public cWeaponParam[] WeaponList
	{
		get{ return this.m_WeaponList;		}
		set{ this.m_WeaponList = value;		}
	}
	public cItemParam[] ItemList
	{
		get{ return this.m_ItemList;	}
		set{ this.m_ItemList = value;	}
	}
	public cFacilityParam[] FacilityList
	{
		get{ return this.m_FacilityList;	}
		set{ this.m_FacilityList = value;	}
	}
	public cDeckParam[] Deck
	{
		get{ return this.m_Deck;	}
		set{ this.m_Deck = value;	}
	}
	public cDeckParam[] PvPAttackDeck
	{
		get{ return this.m_PvPAttackDeck;	}
		set{ this.m_PvPAttackDeck = value;	}
	}
	public cDeckParam[] PvPDefenceDeck
	{
		get{ return this.m_PvPDefenceDeck;	}
		set{ this.m_PvPDefenceDeck = value;	}
	}
	public cItemParam[] MobileItemList
	{
		get{ return this.m_MobileItemList;	}
		set{ this.m_MobileItemList = value;	}
	}
	public int PresentCount
	{
		get{ return this.m_PresentCount;	}
		set{ this.m_PresentCount = value;	}
	}
	public uint Kunoichi
	{
		get{ return this.m_Kunoichi;	}
		set{ this.m_Kunoichi = value;	}
	}
	public cItemParam[] EventItemList
	{
		get{ return this.m_EventItemList;	}
		set{ this.m_EventItemList = value;	}
	}
	public cMissionParentParam[] MissionList
	{
		get{ return this.m_MissionList;		}
		set{ this.m_MissionList = value;	}
	}
	public uint UsedCount
	{
		get{ return this.m_UsedCount;	}
		set{ this.m_UsedCount = value;	}
	}
	public uint Ap
	{
		get{ return this.m_Ap;		}
		set{ this.m_Ap = value;		}
	}
	public string ApAt
	{
		get{ return this.m_ApAt;	}
		set{ this.m_ApAt = value;	}
	}
	public uint Medal
	{
		get{ return this.m_Medal;	}
		set{ this.m_Medal = value;	}
	}
	public uint Friends
	{
		get{ return this.m_Friends;		}
		set{ this.m_Friends = value;	}
	}
	public cIntimateParam[] IntimateList
	{
		get{ return this.m_IntimateList;	}
		set{ this.m_IntimateList = value;	}
	}
	public uint[] TowerSamuraiList
	{
		get{ return this.m_TowerSamuraiList;	}
		set{ this.m_TowerSamuraiList = value;	}
	}
	public uint SoulCoin
	{
		get{ return this.m_SoulCoin;	}
		set{ this.m_SoulCoin = value;	}
	}
	public uint SkillCoin
	{
		get{ return this.m_SkillCoin;	}
		set{ this.m_SkillCoin = value;	}
	}
	public cSpaParam[] Spa
	{
		get{ return this.m_Spa;		}
		set{ this.m_Spa = value;	}
	}
	public cRuneParam[] Runes
	{
		get{ return this.m_Runes;	}
		set{ this.m_Runes = value;	}
	}
	public ushort RuneMax
	{
		get{ return this.m_RuneMax;		}
		set{ this.m_RuneMax = value;	}
	}

	#endregion Propertys

	/// <summary>
	/// Concatenates every field in declaration order. Name, Comment and ApAt are the only string
	/// fields, so they must be non-null before this runs. Each nested list is inlined from
	/// Serialize_ObjectArr, and TowerSamuraiList from Serialize_Arr. For example, ID 7 with Level
	/// 30 begins {"ID":7,"InviteCode":..., and later contains ,"Level":30.
	/// </summary>
	public override string Serialize()
	{
		return "{\"ID\":" + this.m_ID.ToString()
			+ ",\"InviteCode\":" + this.m_InviteCode.ToString()
			+ ",\"Name\":\"" + this.m_Name.ToString() + "\""
			+ ",\"Comment\":\"" + this.m_Comment.ToString() + "\""
			+ ",\"Level\":" + this.m_Level.ToString()
			+ ",\"Exp\":" + this.m_Exp.ToString()
			+ ",\"Money\":" + this.m_Money.ToString()
			+ ",\"GemFree\":" + this.m_GemFree.ToString()
			+ ",\"GemPaid\":" + this.m_GemPaid.ToString()
			+ ",\"MultiContinueItem\":" + this.m_MultiContinueItem.ToString()
			+ ",\"SamuraiSlots\":" + this.m_SamuraiSlots.ToString()
			+ ",\"WeaponSlots\":" + this.m_WeaponSlots.ToString()
			+ ",\"AppealSamurai\":" + this.m_AppealSamurai.ToString()
			+ ",\"GachaPoint\":" + this.m_GachaPoint.ToString()
			+ ",\"KunoichiList\":" + Serialize_ObjectArr( this.m_KunoichiList )
			+ ",\"SamuraiList\":" + Serialize_ObjectArr( this.m_SamuraiList )
			+ ",\"WeaponList\":" + Serialize_ObjectArr( this.m_WeaponList )
			+ ",\"ItemList\":" + Serialize_ObjectArr( this.m_ItemList )
			+ ",\"FacilityList\":" + Serialize_ObjectArr( this.m_FacilityList )
			+ ",\"Deck\":" + Serialize_ObjectArr( this.m_Deck )
			+ ",\"PvPAttackDeck\":" + Serialize_ObjectArr( this.m_PvPAttackDeck )
			+ ",\"PvPDefenceDeck\":" + Serialize_ObjectArr( this.m_PvPDefenceDeck )
			+ ",\"MobileItemList\":" + Serialize_ObjectArr( this.m_MobileItemList )
			+ ",\"PresentCount\":" + this.m_PresentCount.ToString()
			+ ",\"Kunoichi\":" + this.m_Kunoichi.ToString()
			+ ",\"EventItemList\":" + Serialize_ObjectArr( this.m_EventItemList )
			+ ",\"MissionList\":" + Serialize_ObjectArr( this.m_MissionList )
			+ ",\"UsedCount\":" + this.m_UsedCount.ToString()
			+ ",\"Ap\":" + this.m_Ap.ToString()
			+ ",\"ApAt\":\"" + this.m_ApAt.ToString() + "\""
			+ ",\"Medal\":" + this.m_Medal.ToString()
			+ ",\"Friends\":" + this.m_Friends.ToString()
			+ ",\"IntimateList\":" + Serialize_ObjectArr( this.m_IntimateList )
			+ ",\"TowerSamuraiList\":" + Serialize_Arr( this.m_TowerSamuraiList, false, false )
			+ ",\"SoulCoin\":" + this.m_SoulCoin.ToString()
			+ ",\"SkillCoin\":" + this.m_SkillCoin.ToString()
			+ ",\"Spa\":" + Serialize_ObjectArr( this.m_Spa )
			+ ",\"Runes\":" + Serialize_ObjectArr( this.m_Runes )
			+ ",\"RuneMax\":" + this.m_RuneMax.ToString()
			+ ",}";
	}

	/// <summary>
	/// Reads each key with the same spelling Serialize writes. Each nested list is rebuilt by
	/// Deserialize_ObjectArr typed to its element class, and scalars are read with the Cast of the
	/// field's width.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_ID = Cast<uint>( familyList, "ID" );
		this.m_InviteCode = Cast<uint>( familyList, "InviteCode" );
		this.m_Name = GetString( familyList, "Name" );
		this.m_Comment = GetString( familyList, "Comment" );
		// Cast<byte> and Cast<ushort> match the narrow field types. Changing a field's width
		// requires changing its Cast here too.
		this.m_Level = Cast<byte>( familyList, "Level" );
		this.m_Exp = Cast<uint>( familyList, "Exp" );
		this.m_Money = Cast<uint>( familyList, "Money" );
		this.m_GemFree = Cast<uint>( familyList, "GemFree" );
		this.m_GemPaid = Cast<uint>( familyList, "GemPaid" );
		this.m_MultiContinueItem = Cast<uint>( familyList, "MultiContinueItem" );
		this.m_SamuraiSlots = Cast<ushort>( familyList, "SamuraiSlots" );
		this.m_WeaponSlots = Cast<ushort>( familyList, "WeaponSlots" );
		this.m_AppealSamurai = Cast<uint>( familyList, "AppealSamurai" );
		this.m_GachaPoint = Cast<uint>( familyList, "GachaPoint" );
		this.m_KunoichiList = Deserialize_ObjectArr<cKunoichiParam>( GetList(familyList, "KunoichiList", false), false );
		this.m_SamuraiList = Deserialize_ObjectArr<cSamuraiParam>( GetList(familyList, "SamuraiList", false), false );
		this.m_WeaponList = Deserialize_ObjectArr<cWeaponParam>( GetList(familyList, "WeaponList", false), false );
		this.m_ItemList = Deserialize_ObjectArr<cItemParam>( GetList(familyList, "ItemList", false), false );
		this.m_FacilityList = Deserialize_ObjectArr<cFacilityParam>( GetList(familyList, "FacilityList", false), false );
		// The three deck lists are read from three different keys into separate arrays, even
		// though they share one element type.
		this.m_Deck = Deserialize_ObjectArr<cDeckParam>( GetList(familyList, "Deck", false), false );
		this.m_PvPAttackDeck = Deserialize_ObjectArr<cDeckParam>( GetList(familyList, "PvPAttackDeck", false), false );
		this.m_PvPDefenceDeck = Deserialize_ObjectArr<cDeckParam>( GetList(familyList, "PvPDefenceDeck", false), false );
		this.m_MobileItemList = Deserialize_ObjectArr<cItemParam>( GetList(familyList, "MobileItemList", false), false );
		this.m_PresentCount = Cast<int>( familyList, "PresentCount" );
		this.m_Kunoichi = Cast<uint>( familyList, "Kunoichi" );
		this.m_EventItemList = Deserialize_ObjectArr<cItemParam>( GetList(familyList, "EventItemList", false), false );
		// Builds the mission groups as cMissionParentParam, whose own fields include further
		// nested arrays.
		this.m_MissionList = Deserialize_ObjectArr<cMissionParentParam>( GetList(familyList, "MissionList", false), false );
		this.m_UsedCount = Cast<uint>( familyList, "UsedCount" );
		this.m_Ap = Cast<uint>( familyList, "Ap" );
		this.m_ApAt = GetString( familyList, "ApAt" );
		this.m_Medal = Cast<uint>( familyList, "Medal" );
		this.m_Friends = Cast<uint>( familyList, "Friends" );
		this.m_IntimateList = Deserialize_ObjectArr<cIntimateParam>( GetList(familyList, "IntimateList", false), false );
		// Deserialize_Arr<uint> matches the uint[] field type.
		this.m_TowerSamuraiList = Deserialize_Arr<uint>( GetList(familyList, "TowerSamuraiList", false) );
		this.m_SoulCoin = Cast<uint>( familyList, "SoulCoin" );
		this.m_SkillCoin = Cast<uint>( familyList, "SkillCoin" );
		this.m_Spa = Deserialize_ObjectArr<cSpaParam>( GetList(familyList, "Spa", false), false );
		this.m_Runes = Deserialize_ObjectArr<cRuneParam>( GetList(familyList, "Runes", false), false );
		// RuneMax is read last, but order has no effect because each read is an independent
		// dictionary lookup.
		this.m_RuneMax = Cast<ushort>( familyList, "RuneMax" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// A bonus entry made of three text fields. Point and Count are strings here, not numbers.
/// </summary>
public class cPointQuestBonusEntityParam : aParam
{
	#region	Member Variable

	private	string	m_Description;
	/// <summary>
	/// Because Point and Count are strings, Serialize quotes them. For example, Point "100" is
	/// written as "Point":"100", not "Point":100.
	/// </summary>
	private	string	m_Point;
	private	string	m_Count;

	#endregion Member Variable

	#region	Propertys

	public string Description
	{
		get{ return this.m_Description;	}
		set{ this.m_Description = value;}
	}
	public string Point
	{
		get{ return this.m_Point;	}
		set{ this.m_Point = value;	}
	}
	public string Count
	{
		get{ return this.m_Count;	}
		set{ this.m_Count = value;	}
	}

	#endregion Propertys

	/// <summary>
	/// Writes the three strings in order. All three must be non-null, because ToString is called on
	/// each.
	/// </summary>
	public override string Serialize()
	{
		return "{\"Description\":\"" + this.m_Description.ToString() + "\""
			+ ",\"Point\":\"" + this.m_Point.ToString() + "\""
			+ ",\"Count\":\"" + this.m_Count.ToString() + "\""
			+ ",}";
	}

	/// <summary>
	/// Reads all three values with GetString, so numeric-looking values stay as text.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_Description = GetString( familyList, "Description" );
		this.m_Point = GetString( familyList, "Point" );
		this.m_Count = GetString( familyList, "Count" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// Pairs a stage id with a list of unit ids.
/// </summary>
public class cPointQuestBonusUnitParam : aParam
{
	#region	Member Variable

	private int		m_StageID;
	private int[]	m_UnitIDList = new int[0];

	#endregion Member Variable

	#region	Propertys

	/// <summary>
	/// The properties list UnitIDList before StageID, the reverse of the field order, and Serialize
	/// follows the property order.
	/// </summary>
	public int[] UnitIDList
	{
		get{ return this.m_UnitIDList;	}
		set{ this.m_UnitIDList = value;	}
	}
	public int StageID
	{
		get{ return this.m_StageID;		}
		set{ this.m_StageID = value;	}
	}

	#endregion Propertys

	public override string Serialize()
	{
		// Example: UnitIDList first, then StageID 5, giving text that ends with ,"StageID":5,}.
		return "{\"UnitIDList\":" + Serialize_Arr( this.m_UnitIDList, false, false )
			+ ",\"StageID\":" + this.m_StageID.ToString()
			+ ",}";
	}

	/// <summary>
	/// Reads by key, so the order of keys in the serialized text does not affect the result.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_UnitIDList = Deserialize_Arr<int>( GetList(familyList, "UnitIDList", false) );
		this.m_StageID = Cast<int>( familyList, "StageID" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// One point-threshold reward: the items granted, the point value as text and a cleared flag.
/// </summary>
public class cPointQuestRewardParam : aParam
{
	#region	Member Variable

	private	cItemParam[]	m_Rewards = new cItemParam[0];
	/// <summary>
	/// Point is a string here, as in cPointQuestBonusEntityParam, so it is quoted on output.
	/// </summary>
	private	string			m_Point;
	private	bool			m_IsClear;

	#endregion Member Variable

	#region	Propertys

	public cItemParam[] Rewards
	{
		get{ return this.m_Rewards;	}
		set{ this.m_Rewards = value;}
	}
	public string Point
	{
		get{ return this.m_Point;	}
		set{ this.m_Point = value;	}
	}
	public bool IsClear
	{
		get{ return this.m_IsClear;		}
		set{ this.m_IsClear = value;	}
	}

	#endregion Propertys

	/// <summary>
	/// Example: IsClear false with Point "500" produces ,"Point":"500","IsClear":false after the
	/// Rewards array.
	/// </summary>
	public override string Serialize()
	{
		return "{\"Rewards\":" + Serialize_ObjectArr( this.m_Rewards )
			+ ",\"Point\":\"" + this.m_Point.ToString() + "\""
			+ ",\"IsClear\":" + ( !this.m_IsClear ? "false" : "true" )
			+ ",}";
	}

	/// <summary>
	/// The rewards array is replaced by the helper's result. IsClear is read with Cast&lt;bool&gt;.
	/// </summary>
	public override void Deserialize(Dictionary<string, object> familyList)
	{
		this.m_Rewards = Deserialize_ObjectArr<cItemParam>( GetList(familyList, "Rewards", false), false );
		this.m_Point = GetString( familyList, "Point" );
		this.m_IsClear = Cast<bool>( familyList, "IsClear" );
	}
}
} // namespace Samurai.Network

namespace Samurai.Network {
/// <summary>
/// A single present entry: one cItemParam plus text fields and two flags.
/// </summary>
public class cPresentParam : aParam
{
	#region	Member Variable

	/// <summary>
	/// A single nested object rather than an array. It is null on a fresh instance until it is set
	/// or Deserialize runs.
	/// </summary>
	private cItemParam	m_Item;
	private string		m_Time;
	private string		m_Rid;
	private	string		m_Comment;
	private bool		m_Received;
	private bool		m_canChoose;

	#endregion Member Variable

	#region	Propertys

	public cItemParam Item
	{
		get{ return this.m_Item;	}
		set{ this.m_Item = value;	}
	}
	public string Time
	{
		get{ return this.m_Time;	}
		set{ this.m_Time = value;	}
	}
	public string Rid
	{
		get{ return this.m_Rid;		}
		set{ this.m_Rid = value;	}
	}
	public string Comment
	{
		get{ return this.m_Comment;	}
		set{ this.m_Comment = value;}
	}
	public bool Received
	{
		get{ return this.m_Received;	}
		set{ this.m_Received = value;	}
	}
	public bool canChoose
	{
		get{ return this.m_canChoose;	}
		set{ this.m_canChoose = value;	}
	}

	#endregion Propertys

	/// <summary>
	/// Time, Rid and Comment must be non-null, because ToString is called on each.
	/// </summary>
	public override string Serialize()
	{
		// A null Item is written as the bare literal null. Otherwise the item's own Serialize
		// output is inlined as a nested object.
		return "{\"Item\":" + ( ( this.m_Item != null ) ? this.m_Item.Serialize() : "null" )
			+ ",\"Time\":\"" + this.m_Time.ToString() + "\""
			+ ",\"Rid\":\"" + this.m_Rid.ToString() + "\""
			+ ",\"Comment\":\"" + this.m_Comment.ToString() + "\""
			+ ",\"Received\":" + ( !this.m_Received ? "false" : "true" )
			+ ",\"canChoose\":" + ( !this.m_canChoose ? "false" : "true" )
			+ ",}";
	}

	public override void Deserialize(Dictionary<string, object> familyList)
	{
		// Deserialize allocates a new cItemParam every time, so any earlier Item reference is
		// dropped and Item is non-null afterwards. Its contents come from the hash under the
		// "Item" key.
		this.m_Item	= new cItemParam();
		this.m_Item.Deserialize( GetHash(familyList, "Item") );
		this.m_Time = GetString( familyList, "Time" );
		this.m_Rid = GetString( familyList, "Rid" );
		this.m_Comment = GetString( familyList, "Comment" );
		// Both flags are read with Cast<bool>, the counterpart of the lowercase true/false
		// literals that Serialize writes.
		this.m_Received = Cast<bool>( familyList, "Received" );
		this.m_canChoose = Cast<bool>( familyList, "canChoose" );
	}
}
} // namespace Samurai.Network
