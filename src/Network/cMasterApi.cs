/*
 * Converts game records between dictionaries of already-parsed values and text built by hand in a
 * JSON-like layout, using an abstract base that every record class here derives from. A record's
 * Deserialize reads each field by key through the base's static getters. When a key or the whole
 * dictionary is missing, the getters report the key to the network manager's AddValidationError
 * and return a default or null instead of throwing. List fields and nested-record fields are
 * fetched with GetList or GetHash and then passed to typed array helpers, which convert each
 * element through its text form. Serialize writes the same keys in the same order by joining
 * strings, with no encoder library involved.
 */
using System;
using System.Collections.Generic;

using Samurai;
using Samurai.Network;


namespace Samurai.Network
{
    /// <summary>
    /// Base for every record type. Subclasses implement the two abstract members, and the static
    /// helpers do the per-field conversion, so each subclass body is just one helper call per
    /// field.
    /// </summary>
    public abstract class aParam
    {
        /// <summary>
        /// Returns the record as an object literal built key by key. List fields and nested-record
        /// fields are written through Serialize_Arr and Serialize_ObjectArr.
        /// </summary>
        public abstract string Serialize();
        /// <summary>
        /// Fills the fields from a dictionary keyed by field name. Every getter accepts a null
        /// dictionary, so a subclass can safely be handed the null that GetHash returns for a
        /// missing nested record.
        /// </summary>
        public abstract void Deserialize(Dictionary<string, object> obj);

        /// <summary>
        /// Writes a flat array as text. Elements are written through ToString (invariant culture), so `boolean` is
        /// needed because bool.ToString gives "True" and "False", and the lowercase form is what
        /// gets written. With `withQuot` each element is wrapped in double quotes. A null array is
        /// written as "[]".
        /// </summary>
        protected static string Serialize_Arr(System.Array arr, bool boolean = false, bool withQuot = false)
        {
            string json = string.Empty;

            json += "[";
            if (arr != null)
            {
                // foreach over System.Array yields each element as object, which is why typed
                // arrays of uint, byte, int or bool can all be passed to the same method.
                foreach (var item in arr)
                {
                    if (boolean)
                    {
                        bool val = (bool)System.Convert.ChangeType(item, typeof(bool));
                        json += val.ToString().ToLower() + ",";
                    }
                    else if (withQuot)
                    {
                        // Quoted elements use plain ToString, so they follow the current culture
                        // rather than the invariant culture used by the default branch.
                        json += "\"" + item.ToString() + "\",";
                    }
                    else
                    {
                        json += System.Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture) + ",";
                    }
                }
            }
            json += "]";

            // Every element is followed by a comma, so the last comma is removed by replacing the
            // pair ",]". For example, {1, 2} builds "[1,2,]" and is returned as "[1,2]". An empty
            // or null array builds "[]", which has no comma to remove.
            return json.Replace(",]", "]");
        }

        /// <summary>
        /// Writes each nested record through its own Serialize, separated by commas, inside
        /// brackets. A null array gives "[]". Elements are dereferenced without a check, so the
        /// array is expected to hold no null entries.
        /// </summary>
        protected static string Serialize_ObjectArr(aParam[] arr)
        {
            string json = string.Empty;

            json += "[";
            if (arr != null)
            {
                foreach (var item in arr)
                {
                    json += item.Serialize() + ",";
                }
            }
            json += "]";

            // Each element text ends in "}", so two records build "{..},{..},]", and the replace
            // turns that into "{..},{..}]".
            return json.Replace(",]", "]");
        }

        /// <summary>
        /// Maps a member name to the enum value with that name. If no name matches, it returns the
        /// first declared value instead of throwing.
        /// </summary>
        protected static ENUM Deserialize_Enum<ENUM>(string enum_name)
        {
            // GetValues and GetNames list the members in the same order, so the position of a name
            // in the names array is also the index of its value.
            Array selected_enum = Enum.GetValues(typeof(ENUM));

            int count = 0;
            foreach (var item in Enum.GetNames(typeof(ENUM)))
            {
                // The comparison is exact and case-sensitive. With cCommonWebDetailParam.eType,
                // "IMAGE" matches at count 1 and returns IMAGE.
                if (item == enum_name)
                {
                    return (ENUM)selected_enum.GetValue(count);
                }
                ++count;
            }

            // Any name that does not match ends here. With eType, "image" or "" returns TEXT, the
            // first member.
            return (ENUM)selected_enum.GetValue(0);
        }

        /// <summary>
        /// Converts a parsed list into a T array by passing each element's text to
        /// Convert.ChangeType. For example, [3, 7] with T = uint becomes "3" and "7", giving {3,
        /// 7}. A value outside T's range throws instead of falling back.
        /// </summary>
        public static T[] Deserialize_Arr<T>(List<object> family)
        {
            // A null list normally comes from GetList, which has already reported the key. This
            // branch adds a console error and returns null, and the calling record stores that
            // null in place of its array.
            if (family == null)
            {
                UnityEngine.Debug.LogError("family is null!");
                return null;
            }

            List<object> obj_arr = family;

            // The result is sized to the list count, so an empty list gives an empty array rather
            // than null.
            T[] arr = new T[obj_arr.Count];

            int count = 0;
            foreach (object obj in obj_arr)
            {
                // Going through ToString means a number and its text form both reach the same
                // parse, whatever type the parser produced for the element. For bool, both "True"
                // and "true" parse.
                T val = (T)System.Convert.ChangeType(obj.ToString(), typeof(T));
                arr[count++] = val;
            }
            return arr;
        }

        /// <summary>
        /// Same shape as Deserialize_Arr, but each element's text is looked up as a member name.
        /// Unknown names therefore become the first member instead of throwing.
        /// </summary>
        protected static T[] Deserialize_EnumArr<T>(List<object> family)
        {
            if (family == null)
            {
                UnityEngine.Debug.LogError("family is null!");
                return null;
            }

            List<object> obj_arr = family;

            T[] arr = new T[obj_arr.Count];

            int count = 0;
            foreach (object obj in obj_arr)
            {
                T val = Deserialize_Enum<T>(obj.ToString());
                arr[count++] = val;
            }
            return arr;
        }

        /// <summary>
        /// Builds one T per element of the list. The optional flag only suppresses the console
        /// error: a null list still returns null.
        /// </summary>
        public static T[] Deserialize_ObjectArr<T>(List<object> family, bool optional = false) where T : aParam, new()
        {
            if (family == null)
            {
                if (!optional)
                {
                    UnityEngine.Debug.LogError("family is null!");
                }
                return null;
            }

            T[] arr = new T[family.Count];

            int count = 0;
            // The typed loop variable casts each element, so an element that is not a
            // Dictionary<string, object> throws InvalidCastException.
            foreach (Dictionary<string, object> obj in family)
            {
                // The new() constraint lets each element get a fresh instance, which then fills
                // itself from that element's dictionary.
                T instance = new T();
                instance.Deserialize(obj);
                arr[count++] = instance;
            }
            return arr;
        }

        /// <summary>
        /// Returns the fallback as text so Cast can pass it through the same ChangeType call as
        /// real values. "0" works for every numeric T, and null stays null for object.
        /// </summary>
        private static string GetDefault<T>()
        {
            if (typeof(T) == typeof(string)) { return string.Empty; }
            if (typeof(T) == typeof(bool)) { return "false"; }
            if (typeof(T) == typeof(object)) { return null; }
            return "0";
        }

        /// <summary>
        /// Reads one scalar field. There are three outcomes: the value is present and parsed, the
        /// key is missing and reported with a default returned, or the dictionary is null and
        /// reported with a default returned. For example, {"Level": 3} as byte gives 3, while a
        /// missing "Amount" as uint records "Amount" and gives 0.
        /// </summary>
        protected static T Cast<T>(Dictionary<string, object> familyList, string key)
        {
            if (familyList == null)
            {
                // GetInstance may return null, so the report is skipped rather than dereferencing
                // it. When the dictionary itself is null, each field requested from it is reported
                // separately.
                cNetworkManager manager = cNetworkManager.GetInstance();
                if (manager != null) { manager.AddValidationError(key); }
                return (T)System.Convert.ChangeType(GetDefault<T>(), typeof(T));
            }

            object key_obj;
            if (familyList.TryGetValue(key, out key_obj))
            {
                // A present key is never replaced by the default. A value that does not fit T
                // throws: -1 as uint throws OverflowException, and "abc" as int throws
                // FormatException.
                return (T)System.Convert.ChangeType(key_obj.ToString(), typeof(T));
            }

            cNetworkManager network_manager = cNetworkManager.GetInstance();
            if (network_manager != null) { network_manager.AddValidationError(key); }
            return (T)System.Convert.ChangeType(GetDefault<T>(), typeof(T));
        }

        /// <summary>
        /// Unlike Cast&lt;string&gt;, which falls back to an empty string, this returns null for a
        /// missing key or a null dictionary.
        /// </summary>
        public static string GetString(Dictionary<string, object> familyList, string key)
        {
            if (familyList == null)
            {
                cNetworkManager manager = cNetworkManager.GetInstance();
                if (manager != null) { manager.AddValidationError(key); }
                return null;
            }

            object key_obj;
            if (familyList.TryGetValue(key, out key_obj))
            {
                // A key present with a null value returns null without a report, so the caller
                // cannot tell that case from a missing key by the return value alone.
                return familyList[key] == null ? null : familyList[key].ToString();
            }

            cNetworkManager network_manager = cNetworkManager.GetInstance();
            if (network_manager != null) { network_manager.AddValidationError(key); }
            return null;
        }

        /// <summary>
        /// Returns the stored value unconverted. Reporting works the same way as in GetString.
        /// </summary>
        public static object GetObject(Dictionary<string, object> familyList, string key)
        {
            if (familyList == null)
            {
                cNetworkManager manager = cNetworkManager.GetInstance();
                if (manager != null) { manager.AddValidationError(key); }
                return null;
            }

            object key_obj;
            if (familyList.TryGetValue(key, out key_obj))
            {
                return familyList[key];
            }

            cNetworkManager network_manager = cNetworkManager.GetInstance();
            if (network_manager != null) { network_manager.AddValidationError(key); }
            return null;
        }

        /// <summary>
        /// Fetches a list field. The optional flag suppresses the report on both the
        /// null-dictionary path and the missing-key path.
        /// </summary>
        public static List<object> GetList(Dictionary<string, object> familyList, string key, bool optional = false)
        {
            if (familyList == null)
            {
                if (!optional)
                {
                    cNetworkManager manager = cNetworkManager.GetInstance();
                    if (manager != null) { manager.AddValidationError(key); }
                }
                return null;
            }

            object key_obj;
            if (familyList.TryGetValue(key, out key_obj))
            {
                // The direct cast means a value of another type throws InvalidCastException. A
                // null value casts to null with no report, and then Deserialize_Arr logs it.
                return (List<object>)familyList[key];
            }

            if (!optional)
            {
                cNetworkManager manager = cNetworkManager.GetInstance();
                if (manager != null) { manager.AddValidationError(key); }
            }
            return null;
        }

        /// <summary>
        /// Fetches a nested record's dictionary, with reporting as in GetString. The direct cast
        /// throws InvalidCastException if the value is not a Dictionary&lt;string, object&gt;.
        /// </summary>
        protected static Dictionary<string, object> GetHash(Dictionary<string, object> familyList, string key)
        {
            if (familyList == null)
            {
                cNetworkManager manager = cNetworkManager.GetInstance();
                if (manager != null) { manager.AddValidationError(key); }
                return null;
            }

            object key_obj;
            if (familyList.TryGetValue(key, out key_obj))
            {
                return (Dictionary<string, object>)familyList[key];
            }

            cNetworkManager network_manager = cNetworkManager.GetInstance();
            if (network_manager != null) { network_manager.AddValidationError(key); }
            return null;
        }
    }

    /// <summary>
    /// One record with a numeric id and two strings.
    /// </summary>
    public class cAppealParam : aParam
    {
        private uint m_NewsID;
        private string m_ImageURL;
        private string m_JumpArg;

        public uint NewsID { get { return m_NewsID; } set { m_NewsID = value; } }
        public string ImageURL { get { return m_ImageURL; } set { m_ImageURL = value; } }
        public string JumpArg { get { return m_JumpArg; } set { m_JumpArg = value; } }

        public cAppealParam() { }
        public override string Serialize()
        {
            // Strings are placed between quotes exactly as they are, and ToString is called on
            // each, so ImageURL and JumpArg must be non-null here. Deserialize leaves them null
            // when their keys are missing.
            return "{"
                + "\"NewsID\":" + m_NewsID.ToString() + ","
                + "\"ImageURL\":" + "\"" + m_ImageURL.ToString() + "\"" + ","
                + "\"JumpArg\":" + "\"" + m_JumpArg.ToString() + "\"" + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // The value is parsed as uint, so a negative number throws OverflowException, while a
            // missing key gives 0 and a report.
            m_NewsID = aParam.Cast<uint>(familyList, "NewsID");
            m_ImageURL = aParam.GetString(familyList, "ImageURL");
            m_JumpArg = aParam.GetString(familyList, "JumpArg");
        }
    }
    /// <summary>
    /// Nine id lists. Enemy is the only one parsed into bytes.
    /// </summary>
    public class cBookParam : aParam
    {
        /// <summary>
        /// The fields start as empty arrays, so a new instance writes every list as "[]".
        /// Deserialize replaces each one with the converted list, or with null when its key is
        /// missing.
        /// </summary>
        private uint[] m_Samurai = new uint[0];
        private uint[] m_Weapon = new uint[0];
        private byte[] m_Enemy = new byte[0];
        private uint[] m_BoostItem = new uint[0];
        private uint[] m_MobileItem = new uint[0];
        private uint[] m_EquipItem = new uint[0];
        private uint[] m_MaterialItem = new uint[0];
        private uint[] m_SamuraiParts = new uint[0];
        private uint[] m_WeaponProgressItem = new uint[0];

        public uint[] Samurai { get { return m_Samurai; } set { m_Samurai = value; } }
        public uint[] Weapon { get { return m_Weapon; } set { m_Weapon = value; } }
        public byte[] Enemy { get { return m_Enemy; } set { m_Enemy = value; } }
        public uint[] BoostItem { get { return m_BoostItem; } set { m_BoostItem = value; } }
        public uint[] MobileItem { get { return m_MobileItem; } set { m_MobileItem = value; } }
        public uint[] EquipItem { get { return m_EquipItem; } set { m_EquipItem = value; } }
        public uint[] MaterialItem { get { return m_MaterialItem; } set { m_MaterialItem = value; } }
        public uint[] SamuraiParts { get { return m_SamuraiParts; } set { m_SamuraiParts = value; } }
        public uint[] WeaponProgressItem { get { return m_WeaponProgressItem; } set { m_WeaponProgressItem = value; } }

        public cBookParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"Samurai\":" + aParam.Serialize_Arr(m_Samurai) + ","
                + "\"Weapon\":" + aParam.Serialize_Arr(m_Weapon) + ","
                + "\"Enemy\":" + aParam.Serialize_Arr(m_Enemy) + ","
                + "\"BoostItem\":" + aParam.Serialize_Arr(m_BoostItem) + ","
                + "\"MobileItem\":" + aParam.Serialize_Arr(m_MobileItem) + ","
                + "\"EquipItem\":" + aParam.Serialize_Arr(m_EquipItem) + ","
                + "\"MaterialItem\":" + aParam.Serialize_Arr(m_MaterialItem) + ","
                + "\"SamuraiParts\":" + aParam.Serialize_Arr(m_SamuraiParts) + ","
                + "\"WeaponProgressItem\":" + aParam.Serialize_Arr(m_WeaponProgressItem) + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_Samurai = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "Samurai"));
            m_Weapon = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "Weapon"));
            // Each Enemy element is parsed as a byte, so 300 throws OverflowException, while 255
            // gives 255.
            m_Enemy = aParam.Deserialize_Arr<byte>(aParam.GetList(familyList, "Enemy"));
            m_BoostItem = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "BoostItem"));
            m_MobileItem = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "MobileItem"));
            m_EquipItem = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "EquipItem"));
            m_MaterialItem = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "MaterialItem"));
            m_SamuraiParts = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "SamuraiParts"));
            m_WeaponProgressItem = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "WeaponProgressItem"));
        }
    }
    /// <summary>
    /// Campaign record. StartTime and EndTime are kept as raw text and are not parsed into dates
    /// here.
    /// </summary>
    public class cCampaignParam : aParam
    {
        private int m_ID;
        private int m_Priority;
        private string m_Banner;
        private string m_Scene;
        private string m_StartTime;
        private string m_EndTime;
        private uint m_CampaignType;
        private int[] m_Params = new int[0];

        public int ID { get { return m_ID; } set { m_ID = value; } }
        public int Priority { get { return m_Priority; } set { m_Priority = value; } }
        public string Banner { get { return m_Banner; } set { m_Banner = value; } }
        public string Scene { get { return m_Scene; } set { m_Scene = value; } }
        public string StartTime { get { return m_StartTime; } set { m_StartTime = value; } }
        public string EndTime { get { return m_EndTime; } set { m_EndTime = value; } }
        public uint CampaignType { get { return m_CampaignType; } set { m_CampaignType = value; } }
        public int[] Params { get { return m_Params; } set { m_Params = value; } }

        public cCampaignParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"ID\":" + m_ID.ToString() + ","
                + "\"Priority\":" + m_Priority.ToString() + ","
                + "\"Banner\":" + "\"" + m_Banner.ToString() + "\"" + ","
                + "\"Scene\":" + "\"" + m_Scene.ToString() + "\"" + ","
                + "\"StartTime\":" + "\"" + m_StartTime.ToString() + "\"" + ","
                + "\"EndTime\":" + "\"" + m_EndTime.ToString() + "\"" + ","
                + "\"CampaignType\":" + m_CampaignType.ToString() + ","
                + "\"Params\":" + aParam.Serialize_Arr(m_Params) + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_ID = aParam.Cast<int>(familyList, "ID");
            m_Priority = aParam.Cast<int>(familyList, "Priority");
            m_Banner = aParam.GetString(familyList, "Banner");
            m_Scene = aParam.GetString(familyList, "Scene");
            m_StartTime = aParam.GetString(familyList, "StartTime");
            m_EndTime = aParam.GetString(familyList, "EndTime");
            m_CampaignType = aParam.Cast<uint>(familyList, "CampaignType");
            // Each element is parsed as int. A missing "Params" leaves m_Params null rather than
            // empty.
            m_Params = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "Params"));
        }
    }
    /// <summary>
    /// Holds one list of nested item records under the key "slots".
    /// </summary>
    public class cCasinoDrumParam : aParam
    {
        private cItemParam[] m_slots = new cItemParam[0];

        public cItemParam[] slots { get { return m_slots; } set { m_slots = value; } }

        public cCasinoDrumParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"slots\":" + aParam.Serialize_ObjectArr(m_slots) + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Passing false means a missing or null "slots" list is reported by GetList and logged
            // by Deserialize_ObjectArr, leaving m_slots null.
            m_slots = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "slots"), false);
        }
    }
    /// <summary>
    /// Seven lists of nested item records and seven bool lists, numbered 1 to 7, plus three int
    /// counts.
    /// </summary>
    public class cCasinoSlotParam : aParam
    {
        private int m_DrumCount;
        private int m_DrumUpCount;
        private int m_PlayCost;
        private cItemParam[] m_Drum1 = new cItemParam[0];
        private cItemParam[] m_Drum2 = new cItemParam[0];
        private cItemParam[] m_Drum3 = new cItemParam[0];
        private cItemParam[] m_Drum4 = new cItemParam[0];
        private cItemParam[] m_Drum5 = new cItemParam[0];
        private cItemParam[] m_Drum6 = new cItemParam[0];
        private cItemParam[] m_Drum7 = new cItemParam[0];
        private bool[] m_Up1 = new bool[0];
        private bool[] m_Up2 = new bool[0];
        private bool[] m_Up3 = new bool[0];
        private bool[] m_Up4 = new bool[0];
        private bool[] m_Up5 = new bool[0];
        private bool[] m_Up6 = new bool[0];
        private bool[] m_Up7 = new bool[0];

        /// <summary>
        /// The properties are declared in a different order from the fields. The written key order
        /// is the one in Serialize.
        /// </summary>
        public int DrumCount { get { return m_DrumCount; } set { m_DrumCount = value; } }
        public cItemParam[] Drum1 { get { return m_Drum1; } set { m_Drum1 = value; } }
        public cItemParam[] Drum2 { get { return m_Drum2; } set { m_Drum2 = value; } }
        public cItemParam[] Drum3 { get { return m_Drum3; } set { m_Drum3 = value; } }
        public cItemParam[] Drum4 { get { return m_Drum4; } set { m_Drum4 = value; } }
        public cItemParam[] Drum5 { get { return m_Drum5; } set { m_Drum5 = value; } }
        public cItemParam[] Drum6 { get { return m_Drum6; } set { m_Drum6 = value; } }
        public cItemParam[] Drum7 { get { return m_Drum7; } set { m_Drum7 = value; } }
        public bool[] Up1 { get { return m_Up1; } set { m_Up1 = value; } }
        public bool[] Up2 { get { return m_Up2; } set { m_Up2 = value; } }
        public bool[] Up3 { get { return m_Up3; } set { m_Up3 = value; } }
        public bool[] Up4 { get { return m_Up4; } set { m_Up4 = value; } }
        public bool[] Up5 { get { return m_Up5; } set { m_Up5 = value; } }
        public bool[] Up6 { get { return m_Up6; } set { m_Up6 = value; } }
        public bool[] Up7 { get { return m_Up7; } set { m_Up7 = value; } }
        public int DrumUpCount { get { return m_DrumUpCount; } set { m_DrumUpCount = value; } }
        public int PlayCost { get { return m_PlayCost; } set { m_PlayCost = value; } }

        public cCasinoSlotParam() { }
        public override string Serialize()
        {
            // The bool lists pass true for the boolean flag, so they are written as lowercase true
            // and false. The drum lists go through each item's own Serialize.
            return "{"
                + "\"DrumCount\":" + m_DrumCount.ToString() + ","
                + "\"Drum1\":" + aParam.Serialize_ObjectArr(m_Drum1) + ","
                + "\"Drum2\":" + aParam.Serialize_ObjectArr(m_Drum2) + ","
                + "\"Drum3\":" + aParam.Serialize_ObjectArr(m_Drum3) + ","
                + "\"Drum4\":" + aParam.Serialize_ObjectArr(m_Drum4) + ","
                + "\"Drum5\":" + aParam.Serialize_ObjectArr(m_Drum5) + ","
                + "\"Drum6\":" + aParam.Serialize_ObjectArr(m_Drum6) + ","
                + "\"Drum7\":" + aParam.Serialize_ObjectArr(m_Drum7) + ","
                + "\"Up1\":" + aParam.Serialize_Arr(m_Up1, true) + ","
                + "\"Up2\":" + aParam.Serialize_Arr(m_Up2, true) + ","
                + "\"Up3\":" + aParam.Serialize_Arr(m_Up3, true) + ","
                + "\"Up4\":" + aParam.Serialize_Arr(m_Up4, true) + ","
                + "\"Up5\":" + aParam.Serialize_Arr(m_Up5, true) + ","
                + "\"Up6\":" + aParam.Serialize_Arr(m_Up6, true) + ","
                + "\"Up7\":" + aParam.Serialize_Arr(m_Up7, true) + ","
                + "\"DrumUpCount\":" + m_DrumUpCount.ToString() + ","
                + "\"PlayCost\":" + m_PlayCost.ToString() + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_DrumCount = aParam.Cast<int>(familyList, "DrumCount");
            // Each drum list is required: if its key is missing, the drum is reported and logged
            // and left null.
            m_Drum1 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum1"), false);
            m_Drum2 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum2"), false);
            m_Drum3 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum3"), false);
            m_Drum4 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum4"), false);
            m_Drum5 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum5"), false);
            m_Drum6 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum6"), false);
            m_Drum7 = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Drum7"), false);
            // Each element's text goes through bool conversion, which accepts "True" or "false" in
            // any case. An element of 0 or 1 throws FormatException.
            m_Up1 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up1"));
            m_Up2 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up2"));
            m_Up3 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up3"));
            m_Up4 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up4"));
            m_Up5 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up5"));
            m_Up6 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up6"));
            m_Up7 = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Up7"));
            m_DrumUpCount = aParam.Cast<int>(familyList, "DrumUpCount");
            m_PlayCost = aParam.Cast<int>(familyList, "PlayCost");
        }
    }
    /// <summary>
    /// One nested item record together with an int slot id.
    /// </summary>
    public class cChooseParam : aParam
    {
        private cItemParam m_Item;
        private int m_slotID;

        public cItemParam Item { get { return m_Item; } set { m_Item = value; } }
        public int slotID { get { return m_slotID; } set { m_slotID = value; } }

        public cChooseParam() { }
        public override string Serialize()
        {
            // A null Item is written as the literal null instead of an object.
            return "{"
                + "\"Item\":" + (m_Item != null ? m_Item.Serialize() : "null") + ","
                + "\"slotID\":" + m_slotID.ToString() + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // A new cItemParam is assigned even when "Item" is missing. In that case GetHash
            // reports the key and passes null to the item's Deserialize, so what the item holds
            // then depends on cItemParam.
            this.m_Item = new cItemParam();
            this.m_Item.Deserialize(aParam.GetHash(familyList, "Item"));
            m_slotID = aParam.Cast<int>(familyList, "slotID");
        }
    }
    /// <summary>
    /// Receipt record: two strings and a 64-bit price.
    /// </summary>
    public class cCoinReceiptParam : aParam
    {
        private string m_transaction_id;
        private string m_currency;
        private Int64 m_price;

        public string transaction_id { get { return m_transaction_id; } set { m_transaction_id = value; } }
        public string currency { get { return m_currency; } set { m_currency = value; } }
        public Int64 price { get { return m_price; } set { m_price = value; } }

        public cCoinReceiptParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"transaction_id\":" + "\"" + m_transaction_id.ToString() + "\"" + ","
                + "\"currency\":" + "\"" + m_currency.ToString() + "\"" + ","
                + "\"price\":" + m_price.ToString() + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_transaction_id = aParam.GetString(familyList, "transaction_id");
            m_currency = aParam.GetString(familyList, "currency");
            // Price is parsed as Int64, so values beyond the int range still fit. A fractional
            // value such as 1.5 throws FormatException.
            m_price = aParam.Cast<Int64>(familyList, "price");
        }
    }
    /// <summary>
    /// A typed value: an int type code and its text.
    /// </summary>
    public class cCommonWebDetailParam : aParam
    {
        /// <summary>
        /// TEXT is 0 and IMAGE is 1 by declaration order. Deserialize reads "Type" through
        /// Cast&lt;int&gt;, not through Deserialize_Enum, so a number is expected there and a
        /// member name such as "IMAGE" throws FormatException.
        /// </summary>
        public enum eType
        {
            TEXT,
            IMAGE,
        }

        private int m_Type;
        private string m_Value;

        public int Type { get { return m_Type; } set { m_Type = value; } }
        public string Value {get {return m_Value;} set {m_Value = value;} }

        public cCommonWebDetailParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"Type\":" + m_Type.ToString() + ","
                + "\"Value\":" + "\"" + m_Value.ToString() + "\"" + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_Type = aParam.Cast<int>(familyList, "Type");
            m_Value = aParam.GetString(familyList, "Value");
        }
    }
    /// <summary>
    /// Two uint id lists, Samurai and Sub.
    /// </summary>
    public class cDeckParam : aParam
    {
        private uint[] m_Samurai = new uint[0];
        private uint[] m_Sub = new uint[0];

        public uint[] Samurai { get { return m_Samurai; } set { m_Samurai = value; } }
        public uint[] Sub { get { return m_Sub; } set { m_Sub = value; } }

        public cDeckParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"Samurai\":" + aParam.Serialize_Arr(m_Samurai) + ","
                + "\"Sub\":" + aParam.Serialize_Arr(m_Sub) + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // A missing list is reported and leaves its field null, so code reading Samurai or Sub
            // afterwards may see null rather than an empty array.
            this.m_Samurai = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "Samurai"));
            this.m_Sub = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "Sub"));
        }
    }
    /// <summary>
    /// Record with a nested completed item, a list of material items, and several int values. EndAt
    /// is kept as raw text.
    /// </summary>
    public class cDrillParam : aParam
    {
        private uint m_ID;
        private cItemParam m_CompletedItem;
        private int m_Cost;
        private int m_Count;
        private string m_EndAt;
        private cItemParam[] m_MaterialItems = new cItemParam[0];
        private int m_Currency;

        public uint ID { get { return m_ID; } set { m_ID = value; } }
        public cItemParam CompletedItem { get { return m_CompletedItem; } set { m_CompletedItem = value; } }
        public int Cost { get { return m_Cost; } set { m_Cost = value; } }
        public int Count { get { return m_Count; } set { m_Count = value; } }
        public string EndAt { get { return m_EndAt; } set { m_EndAt = value; } }
        public cItemParam[] MaterialItems { get { return m_MaterialItems; } set { m_MaterialItems = value; } }
        public int Currency { get { return m_Currency; } set { m_Currency = value; } }

        public cDrillParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"ID\":" + m_ID.ToString() + ","
                + "\"CompletedItem\":" + (m_CompletedItem != null ? m_CompletedItem.Serialize() : "null") + ","
                + "\"Cost\":" + m_Cost.ToString() + ","
                + "\"Count\":" + m_Count.ToString() + ","
                + "\"EndAt\":" + "\"" + m_EndAt.ToString() + "\"" + ","
                + "\"MaterialItems\":" + aParam.Serialize_ObjectArr(m_MaterialItems) + ","
                + "\"Currency\":" + m_Currency.ToString() + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_ID = aParam.Cast<uint>(familyList, "ID");
            // As in cChooseParam, a new item is always assigned, and it is filled from GetHash's
            // result even when that result is null.
            m_CompletedItem = new cItemParam();
            m_CompletedItem.Deserialize(aParam.GetHash(familyList, "CompletedItem"));
            m_Cost = aParam.Cast<int>(familyList, "Cost");
            m_Count = aParam.Cast<int>(familyList, "Count");
            m_EndAt = aParam.GetString(familyList, "EndAt");
            // MaterialItems is required: a missing list is reported and logged and leaves the
            // field null.
            m_MaterialItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "MaterialItems"), false);
            m_Currency = aParam.Cast<int>(familyList, "Currency");
        }
    }
    /// <summary>
    /// Event entry with an id, a publish flag, a priority, a time window kept as text, and a query
    /// string.
    /// </summary>
    public class cEventQuestParam : aParam
    {
        private int m_ID;
        private bool m_Publish;
        private int m_Priority;
        private string m_StartTime;
        private string m_EndTime;
        private string m_QueryParam;

        public int ID { get { return m_ID; } set { m_ID = value; } }
        public bool Publish { get { return m_Publish; } set { m_Publish = value; } }
        public int Priority { get { return m_Priority; } set { m_Priority = value; } }
        public string StartTime { get { return m_StartTime; } set { m_StartTime = value; } }
        public string EndTime { get { return m_EndTime; } set { m_EndTime = value; } }
        public string QueryParam { get { return m_QueryParam; } set { m_QueryParam = value; } }

        public cEventQuestParam() { }
        public override string Serialize()
        {
            // Publish is written as the literal lowercase true or false instead of bool.ToString,
            // which would give "True" or "False".
            return "{"
                + "\"ID\":" + m_ID.ToString() + ","
                + "\"Publish\":" + (m_Publish ? "true" : "false") + ","
                + "\"Priority\":" + m_Priority.ToString() + ","
                + "\"StartTime\":" + "\"" + m_StartTime.ToString() + "\"" + ","
                + "\"EndTime\":" + "\"" + m_EndTime.ToString() + "\"" + ","
                + "\"QueryParam\":" + "\"" + m_QueryParam.ToString() + "\"" + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_ID = aParam.Cast<int>(familyList, "ID");
            // The value's text goes through bool conversion, so "True" and "true" both give true.
            // A missing key falls back to "false" and is reported.
            m_Publish = aParam.Cast<bool>(familyList, "Publish");
            m_Priority = aParam.Cast<int>(familyList, "Priority");
            m_StartTime = aParam.GetString(familyList, "StartTime");
            m_EndTime = aParam.GetString(familyList, "EndTime");
            m_QueryParam = aParam.GetString(familyList, "QueryParam");
        }
    }
    /// <summary>
    /// Facility record: an id, a byte level and a uint amount.
    /// </summary>
    public class cFacilityParam : aParam
    {
        private int m_ID;
        private byte m_Level;
        private uint m_Amount;

        public int ID { get { return m_ID; } set { m_ID = value; } }
        public byte Level { get { return m_Level; } set { m_Level = value; } }
        public uint Amount { get { return m_Amount; } set { m_Amount = value; } }

        public cFacilityParam() { }
        public override string Serialize()
        {
            return "{"
                + "\"ID\":" + m_ID.ToString() + ","
                + "\"Level\":" + m_Level.ToString() + ","
                + "\"Amount\":" + m_Amount.ToString() + ","
                + "}";
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_ID = aParam.Cast<int>(familyList, "ID");
            // Level is parsed as a byte. For example, 3 gives 3, 256 throws OverflowException, and
            // a missing key gives 0 with a report.
            m_Level = aParam.Cast<byte>(familyList, "Level");
            m_Amount = aParam.Cast<uint>(familyList, "Amount");
        }
    }
}
