/*
 * Holds one character's fixed definition: profile text looked up from localized keys built from
 * the ID, stats and skill and command tables read from a binary record, and the resource paths and
 * reference-counted UI atlases used to draw the character. load has to run first, because every
 * text key and path is formatted from m_ID and every table is filled from the reader. Each atlas
 * loader is a coroutine. On its first call it may wait for the global binder to fetch a bundle,
 * then loads the atlas asynchronously and caches it; later calls only add a reference. Each
 * completed load or AddReference call is balanced by the matching release method, which drops the
 * cached atlas when its count reaches zero. Skin-aware path methods ask the game's param manager
 * for a costume and fall back to the base path.
 */
using UnityEngine;
using System.Collections;
namespace Samurai.App.Common
{
    public class cKunoichiData
    {
        public const int ItemCommandActionIndex=0;//  アイテムコマンドが存在するインデックス
		public const int EscapeCommandActionIndex=1;// 逃げるコマンドが存在するインデックス
        /// <summary>
        /// AtlasPath and MiniKunoichiPath use this as an integer-division bucket. The folder number
        /// is the ID rounded down to a multiple of 10, so IDs 20 through 29 share folder "020".
        /// </summary>
        public const int AtlasFrac = 10;//  アトラス内に割り当てられているデータ数(100, 1000, 10000...と設定可能)
        /// <summary>
        /// ThumbAtlasPath buckets thumbnails by this value, so IDs 0–99 share folder "000" and IDs
        /// 100–199 share folder "100".
        /// </summary>
        public const int ThumbFrac = 100;//  アトラス内に割り当てられているデータ数(100,1000,10000...と設定可能)  
        /// <summary>
        /// These limits are static and writable, not const. The arrays below take their sizes from
        /// them when an instance is created, but the loops in load and the getters read the current
        /// values on every call. Changing a limit after instances exist makes the loop bounds and
        /// the array lengths disagree.
        /// </summary>
        public static int SkillMax = 9;  //  最大技量
        public static int HomeSkillMax = 3;                                           //  集落で使用できる最大技量数
        public static int SearchSkillMax = 3;                                         //  探索時に使用できる最大技量数
        public static int BattleSkillMax = 3;                                         //  戦闘時に使用できる最大技量数
        public static int CommandMax = 4;                                             //  戦闘時に使用できる最大コマンド数
        /// <summary>
        /// Binary records hold 5 command slots, one more than CommandMax (4). load reads all five
        /// to stay aligned with the stream, while getCommand, getCommandActionIndex and
        /// getLearningCommand only look at the first four.
        /// </summary>
        public static int CommandMax_ForLoader = 5;                                   //  バイナリデータを読み込むときに参照する最大コマンド数
        public static int SelectCommandMax = 7;                                       //  パーティ交代を行うコマンドが存在する場所の最大数	
        public static int MultiplayCommandMax = 8;
        /// <summary>
        /// Count is set to AtlasFrac's value (10) once, during static initialization.
        /// </summary>
        public static int Count = AtlasFrac;
        private eKunoichi                       m_ID;
        private string                          m_Name;
        /// <summary>
        /// m_Skill and m_SkillLevel are parallel by index: m_SkillLevel[i] is the level paired with
        /// m_Skill[i], and getLearningSkill matches on it.
        /// </summary>
        private eKunoichiSkill[]                m_Skill = new eKunoichiSkill[cKunoichiData.SkillMax];
        /// <summary>
        /// Sized by the loader count, not CommandMax. m_CommandLevel pairs with it index by index
        /// in the same way as the skill arrays.
        /// </summary>
        private eKunoichiCommand[]              m_Command = new eKunoichiCommand[cKunoichiData.CommandMax_ForLoader];
        private byte[]                          m_SkillLevel = new byte[cKunoichiData.SkillMax];
        private byte[]                          m_CommandLevel = new byte[cKunoichiData.CommandMax_ForLoader];
        private string                          m_NameAlphabet;
        private string                          m_Flavor;
        private string                          m_BirthMonth;
        private string                          m_Birthday;
        private string                          m_Height;
        private string                          m_Weight;
        private string                          m_FavoriteThings;
        private string                          m_From;
        private string                          m_BloodType;
        private string                          m_Constellation;
        private string                          m_Bust;
        private string                          m_Waist;
        private string                          m_Hip;
        private string                          m_Hobby;
        private string                          m_Comment;
        private string                          m_VoiceActor;
        private string                          m_Illustrator;
        private eElement                        m_Element;
        private eSex                            m_Sex;
        private int                             m_Life;
        private int                             m_Mp;
        /// <summary>
        /// Stored from a byte in hundredths, see load.
        /// </summary>
        private float                           m_Scale;
        private int                             m_LifeGrow;
        private int                             m_MpGrow;
        private Color                           m_Color1;
        private Color                           m_Color2;
        /// <summary>
        /// Set from a single byte in load, where any non-zero value means true.
        /// </summary>
        private bool                            m_Published;
        private eWeaponType                     m_WeaponType;
        private eKunoichiPursuit                m_Pursuit;
        private eWeaponType                     m_WeaponEquipType;
        /// <summary>
        /// All of these getters are read-only views of values that only load assigns. Before load
        /// runs they hold defaults: null strings, zero numbers and each enum's zero value.
        /// </summary>
        public eKunoichi ID{get{return m_ID;}}
        public string Name{get{return m_Name;}}
        public string NameAlphabet{get{return m_NameAlphabet;}}
        public string Flavor{get{return m_Flavor;}}
        public string BirthMonth{get{return m_BirthMonth;}}
        public string Birthday{get{return m_Birthday;}}
        public string Height{get{return m_Height;}}
        public string Weight{get{return m_Weight;}}
        public string FavoriteThings{get{return m_FavoriteThings;}}
        public string From{get{return m_From;}}
        public string BloodType{get{return m_BloodType;}}
        public string Constellation{get{return m_Constellation;}}
        public string Bust{get{return m_Bust;}}
        public string Waist{get{return m_Waist;}}
        public string Hip{get{return m_Hip;}}
        public string Hobby{get{return m_Hobby;}}
        public string Comment{get{return m_Comment;}}
        public string VoiceActor{get{return m_VoiceActor;}}
        public string Illustrator{get{return m_Illustrator;}}
        public eElement Element{get{return m_Element;}}
        public eSex Sex{get{return m_Sex;}}
        public int Life{get{return m_Life;}}
        public int LifeGrow{get{return m_LifeGrow;}}
        public float Scale{get{return m_Scale;}}
        public Color Color1{get{return m_Color1;}}
        public Color Color2{get{return m_Color2;}}
        public eWeaponType WeaponType{get{return m_WeaponType;}}
        public bool IsPublished{get{return m_Published;}}
		public int Mp{get{return m_Mp;}}
		public int MpGrow{get{return m_MpGrow;}}
        public eKunoichiPursuit Pursuit{get{return m_Pursuit;}}
        public eWeaponType WeaponEquipType{get{return m_WeaponEquipType;}}

        /// <summary>
        ///  技量を取得する
        /// </summary>
        /// <returns>The skill.</returns>
        /// <param name="index">Index.</param>
        public eKunoichiSkill getSkill(int index)
        {
            // Out-of-range indices return None instead of throwing, so callers can probe any
            // index. getSkillLevel has no such guard.
            if(index < 0 || index >= cKunoichiData.SkillMax)
            {
                return eKunoichiSkill.None;
            }
            return m_Skill[index];
        }

        /// <summary>
        ///  コマンドを取得する
        /// </summary>
        /// <returns>The command.</returns>
        /// <param name="index">Index.</param>
        public eKunoichiCommand getCommand(int index)
        {
            // The bound is CommandMax (4), not the array length (5). Index 4 therefore returns
            // None even though load filled that slot.
            if(index < 0 || index >= cKunoichiData.CommandMax)
            {
                return eKunoichiCommand.None;
            }
            return m_Command[index];
        }
        /// <summary>
        ///   コマンドのインデックスを取得する
        /// </summary>
        /// <param name="id">Id.</param>
        public int getCommandActionIndex(eKunoichiCommand id)
        {
            // Linear scan over the first CommandMax slots. If an ID appears twice, the lowest
            // index wins. It returns -1 when the ID is absent there, including when the ID sits
            // only in the fifth slot.
            for(int i = 0;i < cKunoichiData.CommandMax ; ++i)
            {
                if(m_Command[i] == id)
                {
                    return i;
                }
            }
            return -1;
        }       
        
        /// <summary>
        ///  技量レベルを取得する
        /// </summary>
        /// <returns>The skill level.</returns>
        /// <param name="index">Index.</param>
        public int getSkillLevel(int index)
        {
            // No range check: index must be 0 to SkillMax-1, or the array access throws
            // IndexOutOfRangeException.
            return m_SkillLevel[index];
        }

        /// <summary>
        ///  コマンドレベルを取得する
        /// </summary>
        /// <returns>The command level.</returns>
        /// <param name="index">Index.</param>
        public int getCommandLevel(int index)
        {
            // No range check either. The valid range here is 0 to CommandMax_ForLoader-1, which is
            // one wider than what getCommand accepts.
            return m_CommandLevel[index];
        }

        /// <summary>
        ///  指定レベルで取得できる技量一覧を返す
        /// </summary>
        /// <param name="level">Level.</param>
        public void getLearningSkill(int level,out eKunoichiSkill[] skills)
        {
            // Two passes over the same table. The first counts the matching levels so the output
            // array can be sized exactly. Example: levels {1,3,1,0,…} with level 1 gives rest = 2,
            // and skills receives the IDs at indices 0 and 2, in table order.
            int rest = 0;
            for(int i=0; i<cKunoichiData.SkillMax; ++i)
            {
                if(level == this.getSkillLevel(i))
                {
                    ++rest;
                }
            }
            // With no match the out value is null, not an empty array, so callers must check for
            // null before iterating.
            if(rest <= 0)
            {
                skills = null;
                return;
            }

            skills = new eKunoichiSkill[rest];
            int cutter = 0;
            for(int i=0; i<cKunoichiData.SkillMax; ++i)
            {
                if(level == this.getSkillLevel(i))
                {
                    skills[cutter] = this.getSkill(i);
                    ++cutter;
                    // Both passes use the same level test, so this stops exactly when the array is
                    // full and never writes past it.
                    if(cutter >= skills.Length)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///  指定レベルで取得できるコマンド一覧を返す
        /// </summary>
        /// <param name="level">Level.</param>
        public void getLearningCommand(int level,out eKunoichiCommand[] commands)
        {
            // Same two-pass counting as getLearningSkill, but only over the first CommandMax
            // slots, so a command stored in the fifth slot is never returned even when its level
            // matches.
            int rest = 0;
            for(int i=0; i<cKunoichiData.CommandMax; ++i)
            {
                if(level == this.getCommandLevel(i))
                {
                    ++rest;
                }
            }
            if(rest <= 0)
            {
                commands = null;
                return;
            }

            commands = new eKunoichiCommand[rest];
            int cutter = 0;
            for(int i=0; i<cKunoichiData.CommandMax; ++i)
            {
                if(level == this.getCommandLevel(i))
                {
                    commands[cutter] = this.getCommand(i);
                    ++cutter;
                    if(cutter >= commands.Length)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the whole instance: localized text first, then the binary record. The reader must
        /// be positioned at the start of this character's record, and each read advances it in the
        /// fixed order below.
        /// </summary>
        public void load(eKunoichi id,cBinaryReader reader)
        {
            m_ID = id;
            // Each key is a prefix plus the ID padded to three digits, so ID 7 gives
            // "CommonKunoichiName007". IDs of 1000 or more print all their digits, for example
            // "CommonKunoichiName1000".
            m_Name = Text.Get("CommonKunoichiName" + string.Format("{0:000}", (int)this.m_ID));
            m_NameAlphabet = Text.Get("CommonKunoichiNameAlphabet" + string.Format("{0:000}",(int)this.m_ID));
            m_Flavor = Text.Get("CommonKunoichiFlavor" + string.Format("{0:000}",( int)this.m_ID));
            m_BirthMonth = Text.Get("KunoichiDetailProfileBirthMonth" + string.Format("{0:000}", (int)this.m_ID));
            m_Birthday = Text.Get("KunoichiDetailProfileBirthDay" + string.Format("{0:000}", (int)this.m_ID));
            m_Height = Text.Get("KunoichiDetailProfileHeight" + string.Format("{0:000}", (int)this.m_ID));
            m_Weight = Text.Get("KunoichiDetailProfileWeight" + string.Format("{0:000}", (int)this.m_ID));
            m_FavoriteThings = Text.Get("KunoichiDetailProfileFavoriteThings" + string.Format("{0:000}", (int)this.m_ID));
            m_From = Text.Get("KunoichiDetailProfileFrom" + string.Format("{0:000}", (int)this.m_ID));
            m_BloodType = Text.Get("KunoichiDetailProfileBloodType" + string.Format("{0:000}", (int)this.m_ID));
            m_Constellation = Text.Get("KunoichiDetailProfileConstellation" + string.Format("{0:000}", (int)this.m_ID));
            m_Bust = Text.Get("KunoichiDetailProfileBust" + string.Format("{0:000}", (int)this.m_ID));
            m_Waist = Text.Get("KunoichiDetailProfileWaist" + string.Format("{0:000}", (int)this.m_ID));
            m_Hip = Text.Get("KunoichiDetailProfileHip" + string.Format("{0:000}", (int)this.m_ID));
            m_Hobby = Text.Get("KunoichiDetailProfileHobby" + string.Format("{0:000}", (int)this.m_ID));
            // m_Comment is read from the "Explanation" key, not from a key named after Comment.
            m_Comment = Text.Get("KunoichiDetailProfileExplanation" + string.Format("{0:000}", (int)this.m_ID));
            m_VoiceActor = Text.Get("KunoichiDetailProfileVoiceActor" + string.Format("{0:000}", (int)this.m_ID));
            m_Illustrator = Text.Get("KunoichiDetailProfileIllustrator" + string.Format("{0:000}", (int)this.m_ID));

            // From here the record is read strictly in sequence, with no tags or lengths. Adding,
            // removing or reordering any read shifts every field after it.
            m_Element = (eElement)reader.getByte();
            m_Sex = (eSex)reader.getByte();
            m_Life = reader.getShort();
            m_Mp = reader.getShort();

            // The record stores the tables as blocks: all SkillMax skill IDs, then all command
            // IDs, then all skill levels, then all command levels. It does not store them as
            // ID–level pairs.
            for(int i=0; i<cKunoichiData.SkillMax; ++i)
            {
                m_Skill[i] = (eKunoichiSkill)reader.getUShort();
            }
            // Reads CommandMax_ForLoader entries so the stream stays aligned, even though only
            // CommandMax of them are exposed through getCommand.
            for(int i=0; i<cKunoichiData.CommandMax_ForLoader; ++i)
            {
                m_Command[i] = (eKunoichiCommand)reader.getUShort();
            }
            for(int i=0; i<cKunoichiData.SkillMax; ++i)
            {
                m_SkillLevel[i] = reader.getByte();
            }
            for(int i=0; i<cKunoichiData.CommandMax_ForLoader; ++i)
            {
                m_CommandLevel[i] = reader.getByte();
            }

            // Scale is a byte in hundredths: 100 gives 1.0 and 50 gives 0.5. The byte range caps
            // it at 2.55.
            m_Scale = reader.getByte() * 0.01f;
            m_LifeGrow = reader.getByte();
            m_MpGrow = reader.getByte();
            // Each color channel is a byte mapped into 0..1 by dividing by 255: 255 gives 1.0, 0
            // gives 0 and 128 gives about 0.502. The three-argument Color constructor sets alpha
            // to 1. The same three locals are reused for Color2.
            float redRate = reader.getByte() / 255.0f;
            float greenColor = reader.getByte() / 255.0f;
            float blueColor = reader.getByte() / 255.0f;
            m_Color1 = new Color(redRate, greenColor, blueColor);
            redRate = reader.getByte() / 255.0f;
            greenColor = reader.getByte() / 255.0f;
            blueColor = reader.getByte() / 255.0f;
            m_Color2 = new Color(redRate, greenColor, blueColor);
            m_WeaponType = (eWeaponType)reader.getByte();
            // Any non-zero byte counts as published; only 0 gives false.
            m_Published = reader.getByte() == 0 ? false : true;

            // The last two bytes of the record come after the published flag.
            m_Pursuit = (eKunoichiPursuit)reader.getByte();
            m_WeaponEquipType = (eWeaponType)reader.getByte();
        }
        #region Atlasマネージャ
        /// <summary>
        /// Cached atlases, one per image set. Each stays null until its loader finishes and is
        /// reset to null when its reference count drops to zero.
        /// </summary>
        private cUIAtlas                        m_AtlasAsset;
        private cUIAtlas                        m_ThumbAtlasAsset;
        private cUIAtlas                        m_MarkAtlasAsset;
        private cUIAtlas                        m_MarkBlurAtlasAsset;
        private cUIAtlas                        m_MarkAddAtlasAsset;
        private cUIAtlas                        m_SpaAtlasAsset;
        private cUIAtlas                        m_PursuitAtlasAsset;
        
        /// <summary>
        /// The setters assign the cached atlas directly and do not change its reference count. The
        /// loaders and release methods use them internally.
        /// </summary>
        public cUIAtlas AtlasAsset{get{return m_AtlasAsset;}set{m_AtlasAsset = value;}}
        public cUIAtlas ThumbAtlasAsset{get{return m_ThumbAtlasAsset;}set{m_ThumbAtlasAsset = value;}}
        public cUIAtlas SpaAtlasAsset{get{return m_SpaAtlasAsset;}set{m_SpaAtlasAsset = value;}}
        public cUIAtlas MarkAtlasAsset{get{return m_MarkAtlasAsset;}set{m_MarkAtlasAsset = value;}}
        public cUIAtlas MarkBlurAtlasAsset{get{return m_MarkBlurAtlasAsset;}set{m_MarkBlurAtlasAsset = value;}}
        public cUIAtlas MarkAddAtlasAsset{get{return m_MarkAddAtlasAsset;}set{m_MarkAddAtlasAsset = value;}}
        public cUIAtlas PursuitAtlasAsset{get{return m_PursuitAtlasAsset;}set{m_PursuitAtlasAsset = value;}}

        /// <summary>
        /// Folder and file share one name, so ID 5 gives
        /// "Actor/Kunoichi/kunoichi_005/kunoichi_005".
        /// </summary>
        public string ActorPath{get{return "Actor/Kunoichi/kunoichi_" + string.Format("{0:000}", (int)this.ID) + "/kunoichi_" + string.Format("{0:000}", (int)this.ID);}}
        public string ActorPathFromSkin(eKunoichiSkinUsed used, bool skinItemOnly = false)
        {
            // Asks the param manager for this ID's skin under the given usage and item-only flag.
            // A null result falls back to the base ActorPath.
            cGameManager manager = cGameManager.GetInstance();
            cGameParamManager param_manager = manager.ParamManager;
            iKunoichiSkin skin = param_manager.GetKunoichiSkinDataFromTime(this.ID, used, skinItemOnly);
            return  ( skin == null )?( this.ActorPath ): skin.ActorPath;
        }
        public string ActorPathFromSkin(eKunoichiSkinItem itemID)
        {
            cGameManager manager = cGameManager.GetInstance();
            cGameParamManager param_manager = manager.ParamManager;
            cKunoichiSkinItemData data_kustom = param_manager.getKunoichiSkinItemData(itemID);
            // The InitFirst item maps to the base model path even when its item data exists.
            if( data_kustom != null && data_kustom.ID == eKunoichiSkinItem.InitFirst )
            {
                return this.ActorPath;
            }
            // An unknown item, where the data lookup returns null, also falls back to the base
            // path.
            return ( data_kustom == null )?( this.ActorPath ): data_kustom.ActorPath;
        }

        /// <summary>
        /// Same folder/file pattern under the Onsen root, for example
        /// "Actor/Onsen/kunoichi_onsen_005/kunoichi_onsen_005" for ID 5.
        /// </summary>
        public string ActorSpaPath{get{return "Actor/Onsen/kunoichi_onsen_" + string.Format("{0:000}", (int)this.ID) + "/kunoichi_onsen_" + string.Format("{0:000}", (int)this.ID);}}
        /// <summary>
        /// The folder number is the ID rounded down to a multiple of AtlasFrac by integer division.
        /// ID 27 gives "Actor2D/Kunoichi/kunoichi_020/kunoichi_027".
        /// </summary>
        public string AtlasPath{get{return "Actor2D/Kunoichi/kunoichi_" + string.Format("{0:000}", (int)this.ID/cKunoichiData.AtlasFrac*cKunoichiData.AtlasFrac) + "/kunoichi_" + string.Format("{0:000}", (int)this.ID);}}
        public string AtlasPathFromSkin(eKunoichiSkinMode skinMode)
        {
            // NoUsed skips the skin lookup entirely. ItemOnly passes true for skinItemOnly, and
            // any other mode passes false. The lookup always asks with eKunoichiSkinUsed.All.
            if( skinMode == eKunoichiSkinMode.NoUsed )
            {
                return this.AtlasPath;
            }
            bool skinItemOnly = (skinMode == eKunoichiSkinMode.ItemOnly);
            // 衣装セット情報
            cGameManager manager = cGameManager.GetInstance();
            cGameParamManager param_manager = manager.ParamManager;
            iKunoichiSkin skin = param_manager.GetKunoichiSkinDataFromTime(this.ID, eKunoichiSkinUsed.All, skinItemOnly);
            return  ( skin == null )?( this.AtlasPath ): skin.Actor2DPath;
        }
        public string AtlasPathFromSkin(eKunoichiSkinItem itemID)
        {
            cGameManager manager = cGameManager.GetInstance();
            cGameParamManager param_manager = manager.ParamManager;
            cKunoichiSkinItemData data_kustom = param_manager.getKunoichiSkinItemData(itemID);
            // Unlike the actor overload, there is no InitFirst case: the item's Actor2DPath is
            // used whenever its data exists.
            return  ( data_kustom == null )?( this.AtlasPath ): data_kustom.Actor2DPath;
        }
        /// <summary>
        /// Buckets by ThumbFrac and adds an "_s" suffix. ID 27 gives
        /// "Actor2D/KunoichiThumb/kunoichi_000/kunoichi_027_s", and ID 127 lands in folder
        /// "kunoichi_100".
        /// </summary>
        public string ThumbAtlasPath{get{return "Actor2D/KunoichiThumb/kunoichi_" + string.Format("{0:000}", (int)this.ID/cKunoichiData.ThumbFrac*cKunoichiData.ThumbFrac) + "/kunoichi_" + string.Format("{0:000}", (int)this.ID) + "_s";}}
        /// <summary>
        /// The Mark, MarkBlur, MarkAdd and Spa atlases all sit under the same KunoichiMark folder.
        /// Their loaders share the binder's mark bundle check for that reason.
        /// </summary>
        public string MarkPath{get{return "Actor2D/KunoichiMark/KunoichiMark" + string.Format("{0:000}", (int)this.ID) + "/KunoichiMark" + string.Format("{0:000}", (int)this.ID);}}
        public string PursuitPath{get{return "Actor2D/KunoichiPursuit/KunoichiPursuit" + string.Format("{0:000}", (int)this.ID) + "/KunoichiPursuit" + string.Format("{0:000}", (int)this.ID);}}
        /// <summary>
        /// Same mode handling as AtlasPathFromSkin, but returns the skin's pursuit path.
        /// </summary>
        public string PursuitPathFromSkin(eKunoichiSkinMode skinMode)
        {
            if( skinMode == eKunoichiSkinMode.NoUsed )
            {
                return this.PursuitPath;
            }
            bool skinItemOnly = (skinMode == eKunoichiSkinMode.ItemOnly);
            // 衣装セット情報
            cGameManager manager = cGameManager.GetInstance();
            cGameParamManager param_manager = manager.ParamManager;
            iKunoichiSkin skin = param_manager.GetKunoichiSkinDataFromTime(this.ID, eKunoichiSkinUsed.All, skinItemOnly);
            return  ( skin == null )?( this.PursuitPath ): skin.Actor2DPursuitPath;
        }
        public string MarkBlurPath{get
            {
                string path = "Actor2D/KunoichiMark/KunoichiMark" + string.Format("{0:000}", (int)this.ID) + "/KunoichiMarkBlur" + string.Format("{0:000}", (int)this.ID);
                return path;
            }}
        /// <summary>
        /// The mark file name with "a" appended: ID 5 gives ".../KunoichiMark005/KunoichiMark005a".
        /// </summary>
        public string MarkAddPath{get{return "Actor2D/KunoichiMark/KunoichiMark" + string.Format("{0:000}", (int)this.ID) + "/KunoichiMark" + string.Format("{0:000}", (int)this.ID) + "a";}}
        public string SpaPath{get
            {
                string path = "Actor2D/KunoichiMark/KunoichiMark" + string.Format("{0:000}", (int)this.ID) + "/KunoichiSpa" + string.Format("{0:000}", (int)this.ID);
                return path;
            }}
        /// <summary>
        /// Same AtlasFrac bucket and file naming as AtlasPath, under the MiniKunoichi root.
        /// </summary>
        public string MiniKunoichiPath{get{return "Actor2D/MiniKunoichi/kunoichi_" + string.Format("{0:000}", (int)this.ID/cKunoichiData.AtlasFrac*cKunoichiData.AtlasFrac) + "/kunoichi_" + string.Format("{0:000}", (int)this.ID);}}

        /// <summary>
        ///  アトラス設定
        /// </summary>
        /// <returns>The atlas.</returns>
        public IEnumerator loadAtlas(eKunoichiSkinMode skinMode ,bool DLCDownloadMode = false)
        {
            // Callers must run this coroutine to completion before getAtlas returns the atlas. A
            // null cache means a real load is needed; otherwise the call only counts another user.
            // Each completed call needs one matching releaseAtlas.
            if(this.AtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                // Only in high-spec mode, and only when the binder reports it lacks this
                // character's 2D data, is the bundle fetched first. The coroutine waits for that
                // fetch to finish before requesting the atlas.
                if(gabb.HighSpecMode == true && gabb.hasKunoichiActor2D(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiActor2D(this, skinMode));
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                // The skin mode decides the path only on the first load. Later calls with a
                // different mode just add a reference to whatever atlas is already cached.
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(this.AtlasPathFromSkin(skinMode), DLCDownloadMode);
                // Yields once per frame until the loader reports it has finished.
                while(sync.IsLoading)
                {
                    yield return null;
                }

                // The atlas is kept in the cache field, and the loader object is released once its
                // result has been taken.
                this.AtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                // Already cached: only the reference count grows, with no check that the cached
                // atlas came from the same skin path.
                this.AtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///  アトラス情報開放
        /// </summary>
        public void releaseAtlas()
        {
            if(this.AtlasAsset != null)
            {
                // Release returns the remaining count. Only when it reaches 0 is the field
                // cleared, so the next load fetches the atlas again. With nothing cached this
                // method does nothing.
                int count = this.AtlasAsset.Release();
                if(count == 0)
                {
                    this.AtlasAsset = null;
                }
            }
        }

        /// <summary>
        ///  アトラス取得
        /// </summary>
        /// <returns>The atlas.</returns>
        public UIAtlas getAtlas()
        {
            // Null both before loading and after the last release.
            if(this.AtlasAsset == null)
            {
                return null;
            }
            return this.AtlasAsset.UIAtlas;
        }

        /// <summary>
        ///  アトラスパーツの大きさを取得する
        /// </summary>
        /// <returns>The atlas parts size.</returns>
        public Vector2 getAtlasSize(string key)
        {
            // Returns Vector2.zero when nothing is cached, which callers cannot tell apart from a
            // part whose size is zero.
            if(this.AtlasAsset == null)
            {
                return Vector2.zero;
            }
            return this.AtlasAsset.GetSize(key);
        }
        /// <summary>
        ///   アトラス設定
        /// </summary>
        /// <param name="DLCDownloadMode">true なら、不足分をダウンロードする</param>
        public IEnumerator loadThumbAtlas(bool DLCDownloadMode = false)
        {//  サムネールの取得
            // Same first-load and reference pattern as loadAtlas, but with the thumbnail bundle
            // check and the fixed ThumbAtlasPath, with no skin lookup.
            if(this.ThumbAtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if(gabb.HighSpecMode == true && gabb.hasKunoichiThumb(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiThumb(this));
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(this.ThumbAtlasPath, DLCDownloadMode);
                while(sync.IsLoading)
                {
                    yield return null;
                }
                this.ThumbAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                this.ThumbAtlasAsset.AddReference();
            }
        }

        /// <summary>
        ///  サムネールがロードされていたら、参照数を後押しして true
        /// </summary>
        /// <returns><c>true</c>, if loaded thumb atlas and add refer was ised, <c>false</c> otherwise.</returns>
        public bool isLoadedThumbAtlasAndAddRefer()
        {
            // Success takes a reference that must be balanced by releaseThumbAtlas. On false no
            // reference is taken, and the caller can run loadThumbAtlas instead.
            if(this.m_ThumbAtlasAsset == null)
            {
                return false;
            }
            
            this.m_ThumbAtlasAsset.AddReference();
            return true;
        }
        
        /// <summary>
        ///  アトラス情報開放
        /// </summary>
        public void releaseThumbAtlas()
        {
            if(this.ThumbAtlasAsset != null)
            {
                // Same counting rule as releaseAtlas: the field is cleared only when the count
                // reaches 0.
                int count = this.ThumbAtlasAsset.Release();
                if(count == 0)
                {
                    this.ThumbAtlasAsset = null;
                }
            }
        }
        
        /// <summary>
        ///  アトラス取得
        /// </summary>
        /// <returns>The atlas.</returns>
        public UIAtlas getThumbAtlas()
        {
            // Null before loading and after the last release.
            if(this.ThumbAtlasAsset == null)
            {
                return null;
            }
            return this.ThumbAtlasAsset.UIAtlas;
        }
        
        /// <summary>
        ///  アトラスパーツの大きさを取得する
        /// </summary>
        /// <returns>The atlas parts size.</returns>
        public Vector2 getThumbAtlasSize(string key)
        {
            // Vector2.zero when the thumbnail atlas is not cached.
            if(this.ThumbAtlasAsset == null)
            {
                return Vector2.zero;
            }
            return this.ThumbAtlasAsset.GetSize(key);
        }
        /// <summary>
        ///   Markアトラス設定
        /// </summary>
        /// <param name="DLCDownloadMode">true なら、不足分をダウンロードする</param>
        public IEnumerator loadMarkAtlas(bool DLCDownloadMode = false)
        {//  マークの取得
            // Uses the binder's mark bundle check, which the blur, add and spa loaders share, so
            // any one of them may trigger the bundle fetch for the others.
            if(this.MarkAtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if(gabb.HighSpecMode == true && gabb.hasKunoichiMark(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiMark(this));
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(this.MarkPath, DLCDownloadMode);
                while(sync.IsLoading)
                {
                    yield return null;
                }
                this.MarkAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                this.MarkAtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///  Markアトラス情報開放
        /// </summary>
        public void releaseMarkAtlas()
        {
            // Each completed loadMarkAtlas or AddReferenceMarkAtlas call needs one call here. The
            // field is cleared at count 0.
            if(this.MarkAtlasAsset != null)
            {
                int count = this.MarkAtlasAsset.Release();
                if(count == 0)
                {
                    this.MarkAtlasAsset = null;
                }
            }
        }

        /// <summary>
        ///  Markアトラス取得
        /// </summary>
        /// <returns>The atlas.</returns>
        public UIAtlas getMarkAtlas()
        {
            if(this.MarkAtlasAsset == null)
            {
                return null;
            }
            return this.MarkAtlasAsset.UIAtlas;
        }
        /// <summary>
        /// Same reference rules as loadMarkAtlas, loading MarkBlurPath. Because the bundle step is
        /// shared, when the binder already holds the mark data only the atlas load runs.
        /// </summary>
        public IEnumerator loadMarkBlurAtlas(bool DLCDownloadMode = false)
        {
            if(MarkBlurAtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if(gabb.HighSpecMode == true && gabb.hasKunoichiMark(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiMark(this));
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(MarkBlurPath, DLCDownloadMode);
                while(sync.IsLoading)
                {
                    yield return null;
                }
                MarkBlurAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                MarkBlurAtlasAsset.AddReference();
            }
        }
        /// <summary>
        /// Pairs with each completed loadMarkBlurAtlas call and clears the cache at count 0.
        /// </summary>
        public void releaseMarkBlurAtlas()
        {
            if(MarkBlurAtlasAsset != null)
            {
                int count = MarkBlurAtlasAsset.Release();
                if(count == 0)
                {
                    MarkBlurAtlasAsset = null;
                }
            }
        }
        /// <summary>
        /// Null until loadMarkBlurAtlas has completed, and after the last release.
        /// </summary>
        public UIAtlas getMarkBlurAtlas()
        {
            if(MarkBlurAtlasAsset == null)
            {
                return null;
            }
            return MarkBlurAtlasAsset.UIAtlas;
        }
        /// <summary>
        /// Same reference rules again, loading MarkAddPath after the shared mark bundle check.
        /// </summary>
        public IEnumerator loadMarkAddAtlas(bool DLCDownloadMode = false)
        {
            if(MarkAddAtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if(gabb.HighSpecMode == true && gabb.hasKunoichiMark(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiMark(this));
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(MarkAddPath, DLCDownloadMode);
                while(sync.IsLoading)
                {
                    yield return null;
                }
                MarkAddAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                MarkAddAtlasAsset.AddReference();
            }
        }
        /// <summary>
        /// Pairs with each completed loadMarkAddAtlas call and clears the cache at count 0.
        /// </summary>
        public void releaseMarkAddAtlas()
        {
            if(MarkAddAtlasAsset != null)
            {
                int count = MarkAddAtlasAsset.Release();
                if(count == 0)
                {
                    MarkAddAtlasAsset = null;
                }
            }
        }
        public UIAtlas getMarkAddAtlas()
        {
            if(MarkAddAtlasAsset == null)
            {
                return null;
            }
            return MarkAddAtlasAsset.UIAtlas;
        }

        /// <summary>
        ///  アトラスパーツの大きさを取得する
        /// </summary>
        /// <returns>The atlas parts size.</returns>
        public Vector2 getMarkAtlasSize(string key)
        {
            // Measures parts of the mark atlas only, and returns Vector2.zero when it is not
            // cached.
            if(this.MarkAtlasAsset == null)
            {
                return Vector2.zero;
            }
            return this.MarkAtlasAsset.GetSize(key);
        }

        /// <summary>
        ///  参照数のインクリメント
        /// </summary>
        public void AddReferenceAtlas()
        {
            // Takes an extra reference only when the atlas is cached and does nothing otherwise.
            // Each effective call must be balanced by one releaseAtlas, or the atlas stays cached.
            if(this.AtlasAsset != null)
            {
                this.AtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///  参照数のインクリメント
        /// </summary>
        public void AddReferenceThumbAtlas()
        {
            // Same as AddReferenceAtlas for the thumbnail atlas; balance it with
            // releaseThumbAtlas.
            if(this.ThumbAtlasAsset != null)
            {
                this.ThumbAtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///  参照数のインクリメント
        /// </summary>
        public void AddReferenceMarkAtlas()
        {
            // Same for the mark atlas; balance it with releaseMarkAtlas.
            if(this.MarkAtlasAsset != null)
            {
                this.MarkAtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///   Spaアトラス設定
        /// </summary>
        /// <param name="DLCDownloadMode">true なら、不足分をダウンロードする</param>
        public IEnumerator loadSpaAtlas(bool DLCDownloadMode = false)
        {//  湯煙の取得

            // Goes through the mark bundle check because SpaPath lives inside the KunoichiMark
            // folder.
            if(this.SpaAtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if(gabb.HighSpecMode == true && gabb.hasKunoichiMark(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiMark(this));
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(this.SpaPath, DLCDownloadMode);
                while(sync.IsLoading)
                {
                    yield return null;
                }
                this.SpaAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                this.SpaAtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///  Spaアトラス情報開放
        /// </summary>
        public void releaseSpaAtlas()
        {
            if(this.SpaAtlasAsset != null)
            {
                // Clears the spa cache only when the count returned by Release reaches 0.
                int count = this.SpaAtlasAsset.Release();
                if(count == 0)
                {
                    this.SpaAtlasAsset = null;
                }
            }
        }

        /// <summary>
        ///  Spaアトラス取得
        /// </summary>
        /// <returns>The atlas.</returns>
        public UIAtlas getSpaAtlas()
        {
            // Null until loadSpaAtlas has completed, and after the last release.
            if(this.SpaAtlasAsset == null)
            {
                return null;
            }
            return this.SpaAtlasAsset.UIAtlas;
        }

        /// <summary>
        ///  アトラスパーツの大きさを取得する
        /// </summary>
        /// <returns>The atlas parts size.</returns>
        public Vector2 getSpaAtlasSize(string key)
        {
            // Vector2.zero when the spa atlas is not cached.
            if(this.SpaAtlasAsset == null)
            {
                return Vector2.zero;
            }
            return this.SpaAtlasAsset.GetSize(key);
        }
        #region Pursuitアトラスマネージャ
        /// <summary>
        ///   アトラス設定
        /// </summary>
        /// <param name="DLCDownloadMode">true なら、不足分をダウンロードする</param>
        public IEnumerator loadPursuitAtlas(eKunoichiSkinMode skinMode, bool DLCDownloadMode = false)
        {
            // Uses its own pursuit bundle check and passes skinMode both to the binder fetch and
            // to PursuitPathFromSkin. As with loadAtlas, only the first load's mode matters while
            // the atlas stays cached.
            if(this.PursuitAtlasAsset == null)
            {
                cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                if(gabb.HighSpecMode == true && gabb.hasKunoichiPursuit(this) == false)
                {
                    yield return cGameManager.StartCoroutine(gabb.loadKunoichiPursuit(this, skinMode));
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(this.PursuitPathFromSkin(skinMode), DLCDownloadMode);
                while(sync.IsLoading)
                {
                    yield return null;
                }
                this.PursuitAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                this.PursuitAtlasAsset.AddReference();
            }
        }
        /// <summary>
        ///  アトラス情報開放
        /// </summary>
        public void releasePursuitAtlas()
        {
            if(this.PursuitAtlasAsset != null)
            {
                // Clears the pursuit cache when the count reaches 0, so the next load can pick a
                // different skin path.
                int count = this.PursuitAtlasAsset.Release();
                if(count == 0)
                {
                    this.PursuitAtlasAsset = null;
                }
            }
        }
        
        /// <summary>
        ///  アトラス取得
        /// </summary>
        /// <returns>The atlas.</returns>
        public UIAtlas getPursuitAtlas()
        {
            // Null until loadPursuitAtlas has completed, and after the last release.
            if(this.PursuitAtlasAsset == null)
            {
                return null;
            }
            return this.PursuitAtlasAsset.UIAtlas;
        }
        
        /// <summary>
        ///  アトラスパーツの大きさを取得する
        /// </summary>
        /// <returns>The atlas parts size.</returns>
        public Vector2 getPursuitAtlasSize(string key)
        {
            // Vector2.zero when the pursuit atlas is not cached.
            if(this.PursuitAtlasAsset == null)
            {
                return Vector2.zero;
            }
            return this.PursuitAtlasAsset.GetSize(key);
        }
        #endregion
        #endregion
    }
}
