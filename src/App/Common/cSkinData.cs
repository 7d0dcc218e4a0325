/*
 * Loads skin definitions from a binary stream and answers which skin to use at a given moment.
 * load fills one collection per skin kind, plus a table of time-windowed skin events, in a fixed
 * section order the stream must follow. Each skin record names the event it belongs to through
 * Event. Each lookup first asks GetEnableSkinEvents for the events active at the given time,
 * sorted by descending priority, then returns the first record of the requested kind that is tied
 * to one of those events and matches the extra filters, or null. Path properties join stored
 * relative paths onto fixed root folders with forward slashes.
 */
namespace Samurai.App.Common {
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class cSkinData {

        /// <summary>
        /// Orders skin events by descending Priority, with nulls after every non-null entry; two
        /// nulls compare equal. GetEnableSkinEvents uses it so that the highest-priority active
        /// event is tried first.
        /// </summary>
        public class cComparerSkinEventData : System.Collections.IComparer,System.Collections.Generic.IComparer<cSkinData.cSkinEventData> {
            public cComparerSkinEventData() {
            }

            public int Compare(cSkinData.cSkinEventData x, cSkinData.cSkinEventData y) {
                if(x == null && y == null) {
                    return 0;
                }
                if(x == null) {
                    return 1;
                }
                if(y == null) {
                    return -1;
                }
                // Priority is a ushort, so both operands widen to int and the difference stays
                // within plus or minus 65535 without overflow; e.g. x=5, y=10 gives 5, which
                // places y before x.
                return y.Priority - x.Priority;
            }

            /// <summary>
            /// Non-generic path for the IComparer interface; an argument that is not a
            /// cSkinEventData becomes null through the as cast and is then sorted last like a real
            /// null.
            /// </summary>
            public int Compare(object x, object y) {
                cSkinData.cSkinEventData left = x as cSkinData.cSkinEventData;
                cSkinData.cSkinEventData right = y as cSkinData.cSkinEventData;
                return this.Compare(left, right);
            }
        }

        /// <summary>
        /// Shared header for every skin record; subclasses call base.load first and then read their
        /// own fields from the same reader, so the header bytes always come before the subclass
        /// fields in the stream.
        /// </summary>
        public abstract class aSkinItem<T> {
            protected aSkinItem() {
            }

            public T ID {get;private set;}

            /// <summary>
            /// Id of the skin event this record is tied to; lookups match it against
            /// cSkinEventData.ID.
            /// </summary>
            public uint Event {get;private set;}

            /// <summary>
            /// Records read with this false are dropped by cSkinData.load and never reach any
            /// lookup.
            /// </summary>
            public bool Enable {get;private set;}

            /// <summary>
            /// Header layout is a ushort event id, then a byte enable flag where any nonzero value
            /// means enabled, then one byte that is read and discarded.
            /// </summary>
            public virtual void load(T id,cBinaryReader reader) {
                this.ID = id;
                this.Event = reader.getUShort();
                this.Enable = (reader.getByte() > 0);
                // The discarded byte still has to be consumed so that the subclass fields after it
                // start at the right offset.
                reader.getByte();
            }
        }

        /// <summary>
        /// Per-character skin keyed by eKunoichiSkin; it carries flags saying whether it may be
        /// used at home and in quests, and GetKunoichiSkinDataFromTime filters on those flags.
        /// </summary>
        public class cKunoichiSkinData : cSkinData.aSkinItem<eKunoichiSkin>,iKunoichiSkin {

            public cKunoichiSkinData() {
            }

            public bool InHome {get;private set;}

            public bool InQuest {get;private set;}

            public eKunoichi Kunoichi {get;private set;}

            private string m_ActorPath;

            /// <summary>
            /// Returns the stored path under the "Actor" root; it is recomputed on every read, not
            /// cached.
            /// </summary>
            public string ActorPath {
                get {
                    return cSkinData.CombineActor(this.m_ActorPath);
                }
            }

            private string m_Actor2DPath;

            public string Actor2DPath {
                get {
                    return cSkinData.CombineActor2D(this.m_Actor2DPath);
                }
            }

            private string m_Actor2DPursuitPath;

            public string Actor2DPursuitPath {
                get {
                    return cSkinData.CombineActor2D(this.m_Actor2DPursuitPath);
                }
            }

            public uint Priority {get;private set;}

            /// <summary>
            /// Field order after the header: ushort character, byte home flag, byte quest flag,
            /// three strings for the actor, 2D and 2D pursuit paths, then a uint priority.
            /// </summary>
            public override void load(eKunoichiSkin id,cBinaryReader reader) {
                base.load(id, reader);
                this.Kunoichi = (eKunoichi)reader.getUShort();
                this.InHome = (reader.getByte() > 0);
                this.InQuest = (reader.getByte() > 0);
                this.m_ActorPath = reader.getString();
                this.m_Actor2DPath = reader.getString();
                this.m_Actor2DPursuitPath = reader.getString();
                this.Priority = reader.getUInt();
            }
        }

        public class cKomainuSkinData : cSkinData.aSkinItem<uint> {

            public cKomainuSkinData() {
            }

            private string m_ActorPath;

            public string ActorPath {
                get {
                    return cSkinData.CombineActor(this.m_ActorPath);
                }
            }

            private string m_Actor2DPath;

            public string Actor2DPath {
                get {
                    return cSkinData.CombineActor2D(this.m_Actor2DPath);
                }
            }

            public override void load(uint id,cBinaryReader reader) {
                base.load(id, reader);
                this.m_ActorPath = reader.getString();
                this.m_Actor2DPath = reader.getString();
            }
        }

        public class cUISkinData : cSkinData.aSkinItem<uint> {

            public cUISkinData() {
            }

            public string Identifier {get;private set;}

            private string m_DirectoryPath;

            public string DirectoryPath {
                get {
                    // Joins the stored folder under "UI" and turns backslashes into forward
                    // slashes, e.g. stored "Home\Top" gives "UI/Home/Top".
                    return Path.Combine("UI",this.m_DirectoryPath).Replace("\\","/");
                }
            }

            public string PrefabName {get;private set;}

            /// <summary>
            /// Builds on DirectoryPath, so the result is "UI/&lt;folder&gt;/&lt;prefab&gt;"; e.g.
            /// folder "Home" and prefab "Title" give "UI/Home/Title".
            /// </summary>
            public string PrefabPath {
                get {
                    return Path.Combine(this.DirectoryPath,this.PrefabName).Replace("\\","/");
                }
            }

            /// <summary>
            /// After the header come the identifier string, the folder string and the prefab name
            /// string. GetUISkinDataFromTime compares the identifier by exact string equality.
            /// </summary>
            public override void load(uint id,cBinaryReader reader) {
                base.load(id,reader);
                this.Identifier = reader.getString();
                this.m_DirectoryPath = reader.getString();
                this.PrefabName = reader.getString();
            }
        }

        public class cBGMSkinData : cSkinData.aSkinItem<uint> {

            public cBGMSkinData() {
            }

            public string Identifier {get;private set;}

            public string CueSheet {get;private set;}

            public string CueName {get;private set;}

            public string Selecter {get;private set;}

            /// <summary>
            /// After the header come four strings in the order identifier, cue sheet, cue name,
            /// selecter.
            /// </summary>
            public override void load(uint id,cBinaryReader reader) {
                base.load(id, reader);
                this.Identifier = reader.getString();
                this.CueSheet = reader.getString();
                this.CueName = reader.getString();
                this.Selecter = reader.getString();
            }
        }

        public class cKunoichiVoiceSkinData : cSkinData.aSkinItem<uint> {

            public cKunoichiVoiceSkinData() {
            }

            public string Identifier {get;private set;}

            public eKunoichi Kunoichi {get;private set;}

            public string Selecter {get;private set;}

            public string SelecterLabel {get;private set;}

            /// <summary>
            /// The ushort character is read before the identifier here, unlike the string-only
            /// records, so the stream must follow this exact layout.
            /// </summary>
            public override void load(uint id,cBinaryReader reader) {
                base.load(id, reader);
                this.Kunoichi = (eKunoichi)reader.getUShort();
                this.Identifier = reader.getString();
                this.Selecter = reader.getString();
                this.SelecterLabel = reader.getString();
            }
        }

        public class cHomeMainActorSkinData : cSkinData.aSkinItem<uint> {

            public cHomeMainActorSkinData() {
            }

            private string m_ActorPath;

            public string ActorPath {
                get {
                    return cSkinData.CombineActor(this.m_ActorPath);
                }
            }

            public override void load(uint id,cBinaryReader reader) {
                base.load(id, reader);
                this.m_ActorPath = reader.getString();
            }
        }

        public class cSpaKunoichiSkinData : cSkinData.aSkinItem<uint> {

            public cSpaKunoichiSkinData() {
            }

            public eKunoichi Kunoichi {get;private set;}

            private string m_ActorPath;

            public string ActorPath {
                get {
                    return cSkinData.CombineActor(this.m_ActorPath);
                }
            }

            private string m_AniConPath;

            public string AniConPath {
                get {
                    return cSkinData.CombineAniCon(this.m_AniConPath);
                }
            }

            /// <summary>
            /// After the header come a ushort character, the actor path string and the
            /// animator-controller path string.
            /// </summary>
            public override void load(uint id,cBinaryReader reader) {
                base.load(id, reader);
                this.Kunoichi = (eKunoichi)reader.getUShort();
                this.m_ActorPath = reader.getString();
                this.m_AniConPath = reader.getString();
            }
        }

        public class cSpaDemoSkinData : cSkinData.aSkinItem<uint> {

            public cSpaDemoSkinData() {
            }

            public string Scene {get;private set;}

            public string Cut {get;private set;}

            public override void load(uint id,cBinaryReader reader) {
                base.load(id, reader);
                this.Scene = reader.getString();
                this.Cut = reader.getString();
            }
        }

        /// <summary>
        /// Time window during which skin records tied to its ID are active. A zero year in the
        /// stream makes the window repeat every year, and GetEnableSkinEvents resolves that by
        /// substituting the queried year.
        /// </summary>
        public class cSkinEventData {

            public cSkinEventData() {
            }

            public uint ID {get;private set;}

            public bool Enable {get;private set;}

            public bool everyStartYear {get;private set;}

            public bool everyEndYear {get;private set;}

            public cTime StartTime {get;private set;}

            public cTime EndTime {get;private set;}

            /// <summary>
            /// Rebuilds StartTime in the given year, keeping month, day, hour, minute and second;
            /// the lookup calls it only for events whose start year repeats.
            /// </summary>
            public cTime getStartTime(int year) {
                return new cTime(year, this.StartTime.Month, this.StartTime.Day, this.StartTime.Hour, this.StartTime.Minute, this.StartTime.Second);
            }

            public cTime getEndTime(int year) {
                return new cTime(year, this.EndTime.Month, this.EndTime.Day, this.EndTime.Hour, this.EndTime.Minute, this.EndTime.Second);
            }

            public ushort Priority {get;private set;}

            /// <summary>
            /// Layout: uint id, byte enable flag, one discarded byte, then for the start and the
            /// end each a ushort year and bytes for month, day, hour and minute, then a ushort
            /// priority. Seconds are not stored and are always zero.
            /// </summary>
            public void load(cBinaryReader reader) {
                this.ID = reader.getUInt();
                this.Enable = (reader.getByte() > 0);
                reader.getByte();
                int startYear = (int)reader.getUShort();
                int startMonth = (int)reader.getByte();
                int startDay = (int)reader.getByte();
                int startHour = (int)reader.getByte();
                int startMinute = (int)reader.getByte();
                int endYear = (int)reader.getUShort();
                int endMonth = (int)reader.getByte();
                int endDay = (int)reader.getByte();
                int endHour = (int)reader.getByte();
                int endMinute = (int)reader.getByte();
                this.Priority = reader.getUShort();
                // The flags are taken from the raw year before it is replaced below, so they are
                // the only record that the year repeats.
                this.everyStartYear = (startYear == 0);
                this.everyEndYear = (endYear == 0);
                // A zero year becomes 2000 and a zero month or day becomes 1, so cTime gets a
                // valid date; e.g. raw year 0, month 0, day 0 at 10:30 is stored as year 2000,
                // month 1, day 1 at 10:30 with everyStartYear set.
                this.StartTime = new cTime((startYear==0)?2000:startYear, (startMonth==0)?1:startMonth, (startDay==0)?1:startDay, startHour, startMinute, 0);
                this.EndTime = new cTime((endYear==0)?2000:endYear, (endMonth==0)?1:endMonth, (endDay==0)?1:endDay, endHour, endMinute, 0);
            }
        }

        /// <summary>
        /// Kunoichi skins are keyed by their fixed slot id; every other skin kind is a plain list
        /// searched in load order.
        /// </summary>
        private Dictionary<eKunoichiSkin,cKunoichiSkinData> m_KunoichiSkinData = new Dictionary<eKunoichiSkin, cKunoichiSkinData>();
        private List<cKomainuSkinData> m_KomainuSkinData = new List<cKomainuSkinData>();
        private List<cUISkinData> m_UISkinData = new List<cUISkinData>();
        private List<cBGMSkinData> m_BGMSkinData = new List<cBGMSkinData>();
        private List<cKunoichiVoiceSkinData> m_KunoichiVoiceSkinData = new List<cKunoichiVoiceSkinData>();
        private List<cHomeMainActorSkinData> m_HomeMainActorSkinData = new List<cHomeMainActorSkinData>();
        /// <summary>
        /// Keyed by event ID; load uses Add, so two enabled events with the same ID make load
        /// throw.
        /// </summary>
        private Dictionary<uint,cSkinEventData> m_SkinEventData = new Dictionary<uint, cSkinEventData>();
        private List<cSpaKunoichiSkinData> m_SpaKunoichiSkinData = new List<cSpaKunoichiSkinData>();
        private List<cSpaDemoSkinData> m_SpaDemoSkinData = new List<cSpaDemoSkinData>();

        /// <summary>
        /// Joins b under "Actor" and converts backslashes to forward slashes, e.g. "Hero\Body"
        /// gives "Actor/Hero/Body". If b is rooted, Path.Combine returns b alone without the
        /// prefix, and a null b throws ArgumentNullException.
        /// </summary>
        public static string CombineActor(string b)
        {
            string res = Path.Combine("Actor",b).Replace("\\","/");
            return res;
        }

        /// <summary>
        /// Same rule as CombineActor, with the "Actor2D" root.
        /// </summary>
        public static string CombineActor2D(string b)
        {
            string res = Path.Combine("Actor2D",b).Replace("\\","/");
            return res;
        }

        /// <summary>
        /// Same rule as CombineActor, with the "AnimatorController" root.
        /// </summary>
        public static string CombineAniCon(string b)
        {
            string res = Path.Combine("AnimatorController",b).Replace("\\","/");
            return res;
        }

        /// <summary>
        /// Returns every stored event whose window contains time, with the start inclusive and the
        /// end exclusive, sorted highest priority first; the array is empty when none match.
        /// Disabled events were already removed in load.
        /// </summary>
        public cSkinEventData[] GetEnableSkinEvents(cTime time) {
            var list = new List<cSkinEventData>();
            foreach(var skinEventData in this.m_SkinEventData.Values) {
                // For repeating years both bounds move into the queried year; e.g. a window from
                // month 3 day 1 to month 3 day 10 with zero years matches month 3 day 5 of
                // whatever year time carries.
                var stime = (skinEventData.everyStartYear)?skinEventData.getStartTime(time.Year):skinEventData.StartTime;
                var etime = (skinEventData.everyEndYear)?skinEventData.getEndTime(time.Year):skinEventData.EndTime;
                if(stime.Time <= time.Time && time.Time < etime.Time) {
                    list.Add(skinEventData);
                }
            }
            var comp = new cComparerSkinEventData();
            list.Sort(comp);
            return list.ToArray();
        }

        /// <summary>
        /// Walks the active events from highest priority down and returns the first skin tied to
        /// that event, for the given character, that is allowed for used; All skips the home and
        /// quest flags. A skin that fails the flag check does not stop the search; the loop moves
        /// on to the next skin and then to the next event.
        /// </summary>
        public cSkinData.cKunoichiSkinData GetKunoichiSkinDataFromTime(cTime time,eKunoichi kunoichi, eKunoichiSkinUsed used) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    // When several skins share the same event and character, the winner depends on
                    // the dictionary's enumeration order, not on the skin's own Priority.
                    foreach(var kunoichiSkinData in this.m_KunoichiSkinData.Values) {
                        if(kunoichiSkinData.Event == skinEventData.ID && kunoichiSkinData.Kunoichi == kunoichi) {
                            switch(used) {
                            case eKunoichiSkinUsed.All: return kunoichiSkinData;
                            case eKunoichiSkinUsed.InHome:
                                if(kunoichiSkinData.InHome) {
                                    return kunoichiSkinData;
                                }
                                // This break leaves only the switch, so the scan continues with
                                // the next skin.
                                break;
                            case eKunoichiSkinUsed.InQuest:
                                if(kunoichiSkinData.InQuest) {
                                    return kunoichiSkinData;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public cSkinData.cKomainuSkinData GetKomainuSkinDataFromTime(cTime time) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    // Copies the loop variable into a local that the lambda captures.
                    var skinEvent = skinEventData;
                    // List.Find returns the first match in load order, or null, so within one
                    // event the earliest loaded record wins.
                    cKomainuSkinData data = this.m_KomainuSkinData.Find((cKomainuSkinData x) => x.Event == skinEvent.ID);
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        public cSkinData.cUISkinData GetUISkinDataFromTime(cTime time,string Identifier) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    var skinEvent = skinEventData;
                    // The identifier must match exactly, using ordinal, case-sensitive string
                    // equality.
                    cUISkinData data = this.m_UISkinData.Find((cUISkinData x) => x.Event == skinEvent.ID && x.Identifier == Identifier);
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        public cSkinData.cBGMSkinData GetBGMSkinDataFromTime(cTime time,string Identifier) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    var skinEvent = skinEventData;
                    cBGMSkinData data = this.m_BGMSkinData.Find((cBGMSkinData x) => x.Event == skinEvent.ID && x.Identifier == Identifier);
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        public cSkinData.cKunoichiVoiceSkinData GetKunoichiVoiceSkinDataFromTime(cTime time,string Identifier,eKunoichi kunoichi) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    var skinEvent = skinEventData;
                    // All three conditions must hold: event, character and identifier.
                    cKunoichiVoiceSkinData data = this.m_KunoichiVoiceSkinData.Find((cKunoichiVoiceSkinData x) => x.Event == skinEvent.ID && x.Kunoichi == kunoichi && x.Identifier == Identifier);
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        public cSkinData.cHomeMainActorSkinData GetHomeMainActorSkinDataFromTime(cTime time) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    var skinEvent = skinEventData;
                    // Same first-match search as the other lookups, written as an anonymous
                    // delegate.
                    cHomeMainActorSkinData data = this.m_HomeMainActorSkinData.Find(delegate(cHomeMainActorSkinData x) {
                        bool result = x.Event == skinEvent.ID;
                        return result;
                    });
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        public cSkinData.cSpaKunoichiSkinData GetSpaKunoichiSkinDataFromTime(cTime time,eKunoichi kunoichi) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    var skinEvent = skinEventData;
                    cSpaKunoichiSkinData data = this.m_SpaKunoichiSkinData.Find(delegate(cSpaKunoichiSkinData x) {
                        bool result = x.Event == skinEvent.ID && x.Kunoichi == kunoichi;
                        return result;
                    });
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the scene and cut record for the highest-priority active event that has one, or
        /// null.
        /// </summary>
        public cSkinData.cSpaDemoSkinData GetSpaDemoDataFromTime(cTime time) {
            var list = this.GetEnableSkinEvents(time);
            if(list != null) {
                foreach(var skinEventData in list) {
                    var skinEvent = skinEventData;
                    cSpaDemoSkinData data = this.m_SpaDemoSkinData.Find((cSpaDemoSkinData x) => x.Event == skinEvent.ID);
                    if(data != null) {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sections must appear in this order: 100 kunoichi skin records with no count, then
        /// counted sections for komainu, UI, BGM, voice, home main actor, spa kunoichi and spa demo
        /// skins, and last the counted skin events. Every record is read whether enabled or not, so
        /// disabled records still advance the reader; only enabled ones are kept.
        /// </summary>
        public void load(cBinaryReader reader) {
            // The kunoichi section has a fixed length of 100, and the loop index becomes the
            // eKunoichiSkin key, so ids 0 to 99 map to slots in stream order.
            for(uint i = 0u; i < 100; i += 1u) {
                var item = new cKunoichiSkinData();
                var skinId = (eKunoichiSkin)(int)i;
                item.load(skinId, reader);
                if(item.Enable) {
                    this.m_KunoichiSkinData.Add(skinId, item);
                }
            }
            // Each later section starts with a uint count. The loop index is passed as the record
            // ID, so IDs restart at 0 in every section and also count the disabled records.
            var count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cKomainuSkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_KomainuSkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cUISkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_UISkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cBGMSkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_BGMSkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cKunoichiVoiceSkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_KunoichiVoiceSkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cHomeMainActorSkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_HomeMainActorSkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cSpaKunoichiSkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_SpaKunoichiSkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                var item = new cSpaDemoSkinData();
                item.load(i, reader);
                if(item.Enable) {
                    this.m_SpaDemoSkinData.Add(item);
                }
            }
            count = reader.getUInt();
            for(uint i = 0u; i < count; i += 1u) {
                // Events are loaded after all skin records, but nothing is linked at load time;
                // skins connect to events only by ID during lookups.
                cSkinEventData skinEventData = new cSkinEventData();
                skinEventData.load(reader);
                if(skinEventData.Enable) {
                    this.m_SkinEventData.Add(skinEventData.ID, skinEventData);
                }
            }
        }
    }
}
