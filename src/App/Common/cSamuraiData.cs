/*
 * Holds the static master data for one samurai ID. load fills it once from a binary record,
 * reading field by field in a fixed order, and looks up text by labels built from the ID. Getters
 * expose that data, and the skill, leader skill, command and element slots have bounds-checked
 * accessors. The object also reference-counts its full and thumbnail UI atlases: coroutine loaders
 * raise the counts and release methods lower them, so the calls must be paired. It picks an
 * alternate actor path from registered switch data, and keeps two per-ID bit flags: a "new" mark
 * in PlayerPrefs and an "obtained" mark in a static array shared by every instance.
 */
namespace Samurai.App.Common {
	//========================================================================================
	// Prototype Declaration
	//========================================================================================

	using UnityEngine;
	using System.Collections;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Note:サムライデータクラス.
	/// </summary>
	public class cSamuraiData : cUnitCommonData
	{
        //========================================================================================
        // Constant value
        //========================================================================================

        /// <summary>
        /// Note:ランクアップ素材最大保持数.
        /// </summary>
        public const int RarityUpFeedMax = 5;

        /// <summary>
        /// Note:コマンドアクション最大保持数.
        /// </summary>
        public const int CommandActionMax = 7;

        /// <summary>
        /// Note:サムライスキル最大保持数.
        /// </summary>
        public const int SamuraiSkillMax = 3;

        /// <summary>
        /// Note:サムライスキル保存数.
        /// </summary>
        public const int SamuraiSkillRetentionMax = 5;

        /// <summary>
        /// Note:リーダースキル最大保持数.
        /// </summary>
        public const int LeaderSkillMax = 2;

        /// <summary>
        /// Note:武具ポケ数最大値.
        /// </summary>
        public const int EquipCompMax = 13;

        /// <summary>
        /// Size of m_SamuraiTypes. load reads exactly this many type bytes, so changing it changes
        /// the binary layout that is read.
        /// </summary>
        public const int SamuraiTypeMax = 6;

        /// <summary>
        /// These indices address m_CommandAction, which has CommandActionMax (7) slots. They cover
        /// slots 0 to 5; slot 6 is loaded, but getCommandAction answers index 6 from the quest data
        /// instead.
        /// </summary>
        public const int AttackCommandActionIndex = 0;
        public const int DefenceCommandActionIndex = 1;
        public const int SkillFirstCommandActionIndex = 2;
        public const int SpecialCommandActionIndex = 5;
        public const int CommonCommandActionIndex = 4;
        public const int DefaultCustomCommandIndex = 3;

        /// <summary>
        /// Number of ushort skill-learn condition IDs that load reads into m_SkillLearnConditionID.
        /// </summary>
        public const int SkillLearnConditionMax = 4;

        /// <summary>
        /// Unlike its neighbours this is a mutable static. The constructor reads it to size the
        /// absorption and reflection arrays, and load's loops read it again. It has to keep the
        /// same value between construction and load, or the loops and the arrays disagree.
        /// </summary>
        public static int WeakElementMax = 6;

        /// <summary>
        /// Divisor for grouping thumbnail folders. ThumbAtlasPath rounds the atlas source ID down
        /// to a multiple of this, so IDs 1200 to 1299 share one folder.
        /// </summary>
        public const int ThumbFrac = 100;

        /// <summary>
        /// Upper bound on samurai IDs for flag storage. With 1000, InitGotFlag allocates (1000 +
        /// 31) &gt;&gt; 5 = 32 words and Initialize deletes the labels for blocks 0 to 31; both
        /// cover IDs 0 to 1023. Because this is a mutable static, changing it changes both sizes.
        /// </summary>
        public static int Count = 1000;

		//========================================================================================
		// Field value
		//========================================================================================
        /// <summary>
        /// Note:サムライID.
	    /// </summary>
        private eSamurai m_ID;
        /// <summary>
        /// Note:名称.
	    /// </summary>
        private string m_Name;
        /// <summary>
        /// Note:愛称.
	    /// </summary>
        private string m_Nickname;
        /// <summary>
        /// Note:フレーバー.
	    /// </summary>
        private string m_Flavor;
        /// <summary>
        /// Note:属性.
	    /// </summary>
        private eElement m_Element;
        /// <summary>
        /// Note:フォーメーションコスト.
	    /// </summary>
        private int m_DeckCost;
        /// <summary>
        /// Note:タイプ.
	    /// </summary>
        private eSamuraiType[] m_SamuraiTypes;
        /// <summary>
        /// Note:初期総経験値.
	    /// </summary>
        private int m_BaseExp;
        /// <summary>
        /// Note:パーツセットbit配列.
	    /// </summary>
        private eSamuraiParts m_SamuraiParts;
        /// <summary>
        /// Note:飼料種別.
	    /// </summary>
        private eFeedType m_FeedType;
        /// <summary>
        /// Note:レア度.
	    /// </summary>
        private eRare m_Rare;
        /// <summary>
        /// Note:ランクアップ後サムライID.
	    /// </summary>
        private eSamurai m_NextId;
        /// <summary>
        /// Note:ランクアップ素材サムライID配列.
	    /// </summary>
        private eSamurai[] m_RarityUpFeedId;
        /// <summary>
        /// Note:生成武具ポケ配列.
	    /// </summary>
        private eEquipComp[] m_EquipComp;
        /// <summary>
        /// Note:コマンドアクション配列.
	    /// </summary>
        private eCommandAction[] m_CommandAction;
        /// <summary>
        /// Note:サムライスキル配列.
	    /// </summary>
        private eSamuraiSkill[] m_SamuraiSkill;
        /// <summary>
        /// Note:Rank20時のコマンドアクション.
	    /// </summary>
        private eCommandAction m_Rank20CommandAction;
        /// <summary>
        /// Note:Rank20時のサムライスキル.
	    /// </summary>
        private eSamuraiSkill m_Rank20SamuraiSkill;
        /// <summary>
        /// Note:リーダースキル配列.
	    /// </summary>
        private eLeaderSkill[] m_LeaderSkill;
        /// <summary>
        /// Note:性別.
	    /// </summary>
        private eSex m_Sex;
        /// <summary>
        /// Note:成長タイプ.
	    /// </summary>
        private eGrowthType m_GrowthType;
        /// <summary>
        /// Note:スケール.
	    /// </summary>
        private float m_Scale;
        /// <summary>
        /// Note:浮遊高.
        /// </summary>
        private float m_Uki;
        /// <summary>
        /// Note:必殺技取得クエストID.
        /// </summary>
        private int m_SpecialCommandQuest;
        /// <summary>
        /// Note:アトラス参照サムライID.
        /// </summary>
        private eSamurai m_AtlasSrc;
        /// <summary>
        /// Note:ダウン時の保有倍率.
        /// </summary>
        private float m_ResistDown;
        /// <summary>
        /// Note:ユニークリンク元サムライID.
        /// </summary>
        private eSamurai m_UniqueId;
        /// <summary>
        /// Note:ユニークリンク先サムライID.
        /// </summary>
        private eSamurai m_UniqueImageId;
        /// <summary>
        /// Note:ソートNo.
        /// </summary>
        /// <remarks>SortNo</remarks>
        private ushort m_SortNo;
        /// <summary>
        /// Note:表示時の向き.
        /// </summary>
        private short m_RotateY;
        /// <summary>
        /// Note:武具素材経験値（神属性以外）.
        /// </summary>
        private int m_MaterialExp1;
        /// <summary>
        /// Note:武具素材経験値（神属性）.
        /// </summary>
        private int m_MaterialExp2;

        /// <summary>
        /// Per-stat caps stored as ushort straight from the record, so each lies in 0 to 65535. The
        /// public properties widen them to int.
        /// </summary>
        private ushort m_AdditiveHPMax;
        private ushort m_AdditiveMPMax;
        private ushort m_AdditiveAtkMax;
        private ushort m_AdditiveDefMax;
        private ushort m_AdditiveMAtkMax;
        private ushort m_AdditiveMDefMax;
        private ushort m_AdditiveAgiMax;
        private ushort m_AdditiveLuckMax;
        private ushort m_AdditiveFaithMax;
        private ushort m_AdditiveCareMax;


        /// <summary>
        /// Display-only type byte read near the end of the record, separate from the six gameplay
        /// types in m_SamuraiTypes.
        /// </summary>
        private eDispSamuraiType m_DispSamuraiType;

        /// <summary>
        /// Four condition IDs, read as ushort and widened to int.
        /// </summary>
        private int[] m_SkillLearnConditionID;

        /// <summary>
        /// Built by load from fourteen signed 16-bit values. Every stat property dereferences it,
        /// so those properties are only usable after load.
        /// </summary>
        private cSamuraiParam m_Param;

        /// <summary>
        /// One byte per element, indexed by element value minus one; see getAbsorptionElement and
        /// getReflexElement.
        /// </summary>
        private int[] m_AbsorptionElement;
        private int[] m_ReflexElement;

        /// <summary>
        /// Built last by load and may be null. The members here that use it check for null and fall
        /// back to None, 0 or doing nothing.
        /// </summary>
        private cSamuraiQuestData m_QuestData;

        /// <summary>
        /// Note:アトラスファイル.
	    /// </summary>
        [NonSerialized]
        private cUIAtlas m_AtlasAsset;

        /// <summary>
        /// Thumbnail atlas held while loaded. Like the full atlas it is not serialized, and
        /// loadThumbAtlas and releaseThumbAtlas manage it.
        /// </summary>
        [NonSerialized]
        private cUIAtlas m_ThumbAtlasAsset;

        /// <summary>
        /// Counts the loads and added references this object has handed out for the full atlas,
        /// kept alongside the atlas object's own count. releaseAtlas drops the atlas when either
        /// count reaches zero.
        /// </summary>
        [NonSerialized]
        private int m_AtlasRefer;

        /// <summary>
        /// Same local counter, for the thumbnail atlas.
        /// </summary>
        [NonSerialized]
        private int m_ThumbAtlasRefer;

        /// <summary>
        /// Note:コンストラクタ.
        /// </summary>
        public cSamuraiData()
        {
            // Every array gets its final length here; load only overwrites elements, so the sizes
            // always follow these constants. The skill array uses the retention count (5), not
            // SamuraiSkillMax (3), so the record holds five skill IDs.
            m_SamuraiTypes = new eSamuraiType[SamuraiTypeMax];
            m_RarityUpFeedId = new eSamurai[RarityUpFeedMax];
            m_EquipComp = new eEquipComp[EquipCompMax];
            m_CommandAction = new eCommandAction[CommandActionMax];
            m_SamuraiSkill = new eSamuraiSkill[SamuraiSkillRetentionMax];
            m_LeaderSkill = new eLeaderSkill[LeaderSkillMax];
            m_SkillLearnConditionID = new int[SkillLearnConditionMax];
            m_AbsorptionElement = new int[WeakElementMax];
            m_ReflexElement = new int[WeakElementMax];
        }

		//========================================================================================
		// Property method
		//========================================================================================

        /// <summary>
        /// Note:サムライID.
	    /// </summary>
        public eSamurai ID { get { return m_ID; } }
        /// <summary>
        /// Note:名称.
	    /// </summary>
        public string Name { get { return m_Name; } }
        /// <summary>
        /// Note:愛称.
	    /// </summary>
        public string Nickname { get { return m_Nickname; } }
        /// <summary>
        /// Note:フレーバー.
	    /// </summary>
        public string Flavor { get { return m_Flavor != null ? m_Flavor : string.Empty; } }
        /// <summary>
        /// Note:初期総経験値.
	    /// </summary>
        public int BaseExp { get { return m_BaseExp; } }
        /// <summary>
        /// Note:パーツセットbit配列.
	    /// </summary>
        public eSamuraiParts SamuraiParts { get { return m_SamuraiParts; } }
        /// <summary>
        /// Note:属性.
	    /// </summary>
        public eElement Element { get { return m_Element; } }
        /// <summary>
        /// Note:フォーメーションコスト.
	    /// </summary>
        public int DeckCost { get { return m_DeckCost; } }
        /// <summary>
        /// Note:タイプ.
	    /// </summary>
        public eSamuraiType[] SamuraiTypes { get { return m_SamuraiTypes; } }
        /// <summary>
        /// Note:飼料種別.
	    /// </summary>
        public eFeedType FeedType { get { return m_FeedType; } }
        /// <summary>
        /// Note:レア度.
	    /// </summary>
        public eRare Rare { get { return m_Rare; } }
        /// <summary>
        /// Note:ランクアップ後サムライID.
	    /// </summary>
        public eSamurai NextId { get { return m_NextId; } }
        /// <summary>
        /// Note:ランクアップ素材サムライID配列.
	    /// </summary>
        public eSamurai[] RarityUpFeedId { get { return m_RarityUpFeedId; } }
        /// <summary>
        /// Note:生成武具ポケ配列.
	    /// </summary>
        public eEquipComp[] EquipComp { get { return m_EquipComp; } }
        /// <summary>
        /// Note:HPMAX.
	    /// </summary>
        public int HPMax { get { return m_Param.HP; } }
        /// <summary>
        /// Note:MPMAX.
	    /// </summary>
        public int MPMax { get { return m_Param.MP; } }
        /// <summary>
        /// Note:ちから.
	    /// </summary>
        public int Atk { get { return m_Param.Atk; } }
        /// <summary>
        /// Note:ぼうぎょ.
	    /// </summary>
        public int Def { get { return m_Param.Def; } }
        /// <summary>
        /// Note:きょうじん.
	    /// </summary>
        public int MAtk { get { return m_Param.MAtk; } }
        /// <summary>
        /// Note:しんぼう.
	    /// </summary>
        public int MDef { get { return m_Param.MDef; } }
        /// <summary>
        /// Note:さばき.
	    /// </summary>
        public int Agi { get { return m_Param.Agi; } }
        /// <summary>
        /// Note:うん.
	    /// </summary>
        public int Luck { get { return m_Param.Luck; } }
        /// <summary>
        /// Note:しんこう.
	    /// </summary>
        public int Faith { get { return m_Param.Faith; } }
        /// <summary>
        /// Note:おもい.
	    /// </summary>
        public int Care { get { return m_Param.Care; } }

        // 勇士ステータス
        /// <summary>
        /// Note:剛力.
        /// </summary>
        public int Sp_Atk { get { return m_Param.Sp_Atk; } }
        /// <summary>
        /// Note:堅剣 .
        /// </summary>
        public int Sp_Def { get { return m_Param.Sp_Def; } }
        /// <summary>
        /// Note:治水.
        /// </summary>
        public int Sp_MAtk { get { return m_Param.Sp_MAtk; } }
        /// <summary>
        /// Note:玄法 .
        /// </summary>
        public int Sp_MDef { get { return m_Param.Sp_MDef; } }

        /// <summary>
        /// Returns the stored parameter object itself, so callers see the same instance the stat
        /// properties read from.
        /// </summary>
        public cSamuraiParam Param { get { return m_Param; } }
        /// <summary>
        /// Note:性別.
	    /// </summary>
        public eSex Sex { get { return m_Sex; } }
        /// <summary>
        /// Note:成長タイプ.
	    /// </summary>
        public eGrowthType GrowthType { get { return m_GrowthType; } }
        /// <summary>
        /// Note:スケール.
	    /// </summary>
        public float Scale { get { return m_Scale; } }
        /// <summary>
        /// Note:浮遊高.
        /// </summary>
        public float Uki { get { return m_Uki; } }
        /// <summary>
        /// Note:必殺技取得クエストID.
        /// </summary>
        public int SpecialCommandQuest { get { return m_SpecialCommandQuest; } }
        /// <summary>
        /// Note:コラボアクション取得クエストID.
        /// </summary>
        public int ColloboCommandQuest { get { return m_QuestData != null ? m_QuestData.CollaboQuestID : 0; } }
        /// <summary>
        /// Note:ソートNo.
        /// </summary>
        /// <remarks>SortNo</remarks>
        public ushort SortNo { get { return m_SortNo; } }
        /// <summary>
        /// Note:ダウン時の保有倍率.
        /// </summary>
        public float ResistDown { get { return m_ResistDown; } }
        /// <summary>
        /// Note:ユニークリンク元サムライID.
        /// </summary>
        public eSamurai UniqueId { get { return m_UniqueId; } }
        /// <summary>
        /// Note:ユニークリンク先サムライID.
        /// </summary>
        public eSamurai UniqueImageId { get { return m_UniqueImageId; } }
        /// <summary>
        /// Note:Rank20時のコマンドアクション.
        /// </summary>
        public eCommandAction Rank20CommandAction { get { return m_Rank20CommandAction; } }
        /// <summary>
        /// Note:Rank20時のサムライスキル.
        /// </summary>
        public eSamuraiSkill Rank20SamuraiSkill { get { return m_Rank20SamuraiSkill; } }

        /// <summary>
        /// サムライスキルインデックスか取得する.
        /// </summary>
        public int getSamuraiSkillIndex(eSamuraiSkill skill)
        {
            // Searches all five retained skill slots for the given skill, not just the first
            // three.
            return m_SamuraiSkill.FindIndex(x => x == skill);
        }

        /// <summary>
        /// サムライスキルを取得する.
        /// </summary>
        public eSamuraiSkill getSamuraiSkill(int index)
        {
            // Out-of-range indices, negatives included, yield None instead of throwing. The valid
            // range is 0 to 4.
            return (index < 0 || index >= SamuraiSkillRetentionMax) ? eSamuraiSkill.None : m_SamuraiSkill[index];
        }

        public eLeaderSkill getLeaderSkill(int index)
        {
            // Same guard for leader skills: only 0 and 1 return stored values.
            return (index < 0 || index >= LeaderSkillMax) ? eLeaderSkill.None : m_LeaderSkill[index];
        }

        /// <summary>
        /// 贈与補正HP.
        /// </summary>
        public int AdditiveHPMax { get { return m_AdditiveHPMax; } }
        /// <summary>
        /// 贈与補正MP.
        /// </summary>
        public int AdditiveMPMax { get { return m_AdditiveMPMax; } }
        /// <summary>
        /// 贈与補正ちから.
        /// </summary>
        public int AdditiveAtkMax { get { return m_AdditiveAtkMax; } }
        /// <summary>
        /// 贈与補正ぼうぎょ.
        /// </summary>
        public int AdditiveDefMax { get { return m_AdditiveDefMax; } }
        /// <summary>
        /// 贈与補正きょうじん.
        /// </summary>
        public int AdditiveMAtkMax { get { return m_AdditiveMAtkMax; } }
        /// <summary>
        /// 贈与補正しんぼう.
        /// </summary>
        public int AdditiveMDefMax { get { return m_AdditiveMDefMax; } }
        /// <summary>
        /// 贈与補正さばき.
        /// </summary>
        public int AdditiveAgiMax { get { return m_AdditiveAgiMax; } }
        /// <summary>
        /// 贈与補正うん.
        /// </summary>
        public int AdditiveLuckMax { get { return m_AdditiveLuckMax; } }
        /// <summary>
        /// 贈与補正しんこう.
        /// </summary>
        public int AdditiveFaithMax { get { return m_AdditiveFaithMax; } }
        /// <summary>
        /// 贈与補正おもい.
        /// </summary>
        public int AdditiveCareMax { get { return m_AdditiveCareMax; } }


        /// <summary>
        /// 表示時を向きを指定する.
        /// </summary>
        public int RotateY { get { return m_RotateY; } }


        /// <summary>
        /// 表示用のタイプ指定.
        /// </summary>
        public eDispSamuraiType DispSamuraiType { get { return m_DispSamuraiType; } }

        /// <summary>
        /// Returns the array itself, so changes a caller makes alter this object's data.
        /// </summary>
        public int[] SkillLearnConditionID { get { return m_SkillLearnConditionID; } }

        /// <summary>
        /// May be null; callers should check, as the members in this class do.
        /// </summary>
        public cSamuraiQuestData QuestData { get { return m_QuestData; } }

        /// <summary>
        /// 最大ランクか判定.
        /// </summary>
        public bool IsRareMax { get { return m_NextId == eSamurai.None; } }


        /// <summary>
        /// コマンドアクション取得.
        /// </summary>
        public eCommandAction getCommandAction(int index)
        {
            // Index 6 is not read from m_CommandAction even though load fills seven slots. It
            // comes from the quest data, so this method never returns slot 6 of the array.
            if (index == 6)
            {// コラボコマンド.
                // Without quest data there is no collabo command, so None is returned rather than
                // dereferencing null.
                if (QuestData == null)
                {// エラー.
                    return eCommandAction.None;
                }
                return this.QuestData.CollaboCommand;
            }
            else
            {
                // Other indices are checked against the seven array slots. Index 6 is handled
                // above, so only 0 to 5 reach the array here.
                return (index < 0 || index >= CommandActionMax) ? eCommandAction.None : m_CommandAction[index];
            }
        }

        public eCommandAction getCommandActionCustomDefault()
        {
            // Reads slot 3 directly with no bounds check and returns whatever load stored there as
            // the default custom command.
            return this.m_CommandAction[DefaultCustomCommandIndex];
        }


        /// <summary>
        /// 耐性属性値.
        /// </summary>
        public int getAbsorptionElement(eElement e)
        {
            // None and Almighty both report 0 and never touch the array, because the array has no
            // slot for either.
            if (e == eElement.None)
            {
                return 0;
            }
            if (e == eElement.Almighty)
            {// 神属性は無し.
                return 0;
            }
            // Element values map to slots by subtracting one: value 1 reads slot 0 and value 6
            // reads slot 5 of the six-entry array. Any other value outside that span throws
            // IndexOutOfRangeException.
            int index = (int)e - 1;
            return m_AbsorptionElement[index];
        }

        /// <summary>
        /// 反射属性値.
        /// </summary>
        public int getReflexElement(eElement e)
        {
            // Same mapping and exclusions as getAbsorptionElement, applied to the reflection
            // array.
            if (e == eElement.None)
            {
                return 0;
            }
            if (e == eElement.Almighty)
            {// 神属性は無し.
                return 0;
            }
            int index = (int)e - 1;
            return m_ReflexElement[index];
        }


        /// <summary>
        /// Note: 読み込み.
        /// </summary>
        /// <param name="reader">バイナリリーダー.</param>
        public void load(eSamurai id, cBinaryReader reader)
        {
            // The base class consumes its part of the record first, so this class's fields start
            // right after it. The reader advances with each call, so every read below must stay in
            // this order.
            base.load(reader);

            // data.
            m_ID = id;
            // Text labels use the ID padded to four digits, so ID 12 looks up
            // CommonSamuraiName0012 and CommonSamuraiNickName0012.
            m_Name = Text.Get(string.Format("CommonSamuraiName{0:0000}", (int)m_ID));
            m_Nickname = Text.Get(string.Format("CommonSamuraiNickName{0:0000}", (int)m_ID));
            string label = string.Format("CommonSamuraiFlavor{0:0000}", (int)m_ID);
            // Flavor text is optional. When the label is missing, m_Flavor keeps its previous
            // value (null on a fresh object), and the Flavor property turns null into an empty
            // string.
            if (Text.Exists(label))
            {
                m_Flavor = Text.Get(label);
            }

            // Base experience is read as a ushort, so it lies in 0 to 65535 even though it is
            // stored in an int.
            m_BaseExp = reader.getUShort();
            m_SamuraiParts = (eSamuraiParts)reader.getUShort();
            m_NextId = (eSamurai)reader.getUShort();

            // Five rank-up material IDs, then thirteen equipment IDs, each read as a ushort.
            for (int i = 0; i < RarityUpFeedMax; ++i)
            {
                m_RarityUpFeedId[i] = (eSamurai)reader.getUShort();
            }

            for (int i = 0; i < EquipCompMax; ++i)
            {
                m_EquipComp[i] = (eEquipComp)reader.getUShort();
            }

            // Stats are signed shorts, read in the exact order the cSamuraiParam constructor takes
            // them: ten base stats, then the four Sp_ stats.
            int hp = reader.getShort();
            int mp = reader.getShort();

            int atk = reader.getShort();
            int def = reader.getShort();
            int matk = reader.getShort();
            int mdef = reader.getShort();
            int agi = reader.getShort();
            int luck = reader.getShort();
            int faith = reader.getShort();
            int care = reader.getShort();

            int sp_atk = reader.getShort();
            int sp_def = reader.getShort();
            int sp_matk = reader.getShort();
            int sp_mdef = reader.getShort();
            m_Param = new cSamuraiParam(hp, mp, atk, def, matk, mdef, agi, luck, faith, care, sp_atk, sp_def, sp_matk, sp_mdef);

            // All seven command slots are read, including slot 6, which getCommandAction does not
            // return.
            for (int i = 0; i < CommandActionMax; ++i)
            {
                m_CommandAction[i] = (eCommandAction)reader.getUShort();
            }

            // The loop bound is the array length (5), so five skill IDs are consumed here.
            for (int i = 0; i < m_SamuraiSkill.Length; ++i)
            {
                m_SamuraiSkill[i] = (eSamuraiSkill)reader.getUShort();
            }

            for (int i = 0; i < LeaderSkillMax; ++i)
            {
                m_LeaderSkill[i] = (eLeaderSkill)reader.getUShort();
            }

            // Special-command quest ID as a ushort, followed by a run of single-byte fields.
            m_SpecialCommandQuest = reader.getUShort();
            m_Element = (eElement)reader.getByte();
            m_DeckCost = reader.getByte();
            for (int i = 0; i < SamuraiTypeMax; ++i)
            {
                m_SamuraiTypes[i] = (eSamuraiType)reader.getByte();
            }
            m_FeedType = (eFeedType)reader.getByte();
            m_Rare = (eRare)reader.getByte();
            m_Sex = (eSex)reader.getByte();
            m_GrowthType = (eGrowthType)reader.getByte();
            // Scale and float height are stored as hundredths: a byte of 120 gives 1.2 and 0 gives
            // 0, so the range is 0 to 2.55.
            m_Scale = reader.getByte() * 0.01f;
            m_Uki = reader.getByte() * 0.01f;
            // Rotation is stored with an offset of 90 so a byte can hold negatives: 0 gives -90,
            // 90 gives 0, 180 gives 90 and 255 gives 165.
            m_RotateY = (short)(reader.getByte() - 90);

            m_SortNo = reader.getUShort();
            m_AtlasSrc = (eSamurai)reader.getUShort();
            // Six absorption bytes, then six reflection bytes; both counts come from
            // WeakElementMax.
            for (int i = 0; i < WeakElementMax; ++i)
            {
                m_AbsorptionElement[i] = reader.getByte();
            }
            for (int i = 0; i < WeakElementMax; ++i)
            {
                m_ReflexElement[i] = reader.getByte();
            }
            // Also stored in hundredths: a byte of 50 gives 0.5.
            m_ResistDown = reader.getByte() * 0.01f;
            m_UniqueId = (eSamurai)reader.getUShort();
            m_UniqueImageId = (eSamurai)reader.getUShort();

            // Ten ushort caps, in the same stat order as the base stats above.
            m_AdditiveHPMax = reader.getUShort();
            m_AdditiveMPMax = reader.getUShort();
            m_AdditiveAtkMax = reader.getUShort();
            m_AdditiveDefMax = reader.getUShort();
            m_AdditiveMAtkMax = reader.getUShort();
            m_AdditiveMDefMax = reader.getUShort();
            m_AdditiveAgiMax = reader.getUShort();
            m_AdditiveLuckMax = reader.getUShort();
            m_AdditiveFaithMax = reader.getUShort();
            m_AdditiveCareMax = reader.getUShort();

            m_DispSamuraiType = (eDispSamuraiType)reader.getByte();

            for (int i = 0; i < SkillLearnConditionMax; ++i)
            {
                m_SkillLearnConditionID[i] = (int)reader.getUShort();
            }

            // Rank 20 command and skill follow the condition IDs as two ushorts.
            m_Rank20CommandAction = (eCommandAction)reader.getUShort();
            m_Rank20SamuraiSkill = (eSamuraiSkill)reader.getUShort();

            // 武具素材経験値（神属性以外）
            m_MaterialExp1 = (int)reader.getUInt();
            // 武具素材経験値（神属性）
            m_MaterialExp2 = (int)reader.getUInt();

            // Quest data is parsed from the reader after every other field, so it must stay last.
            this.m_QuestData = cSamuraiQuestData.build(reader);
        }

        /// <summary>
        /// ボイスのアトラス元名.
        /// </summary>
        public eSamurai AtlasSrc { get { return m_AtlasSrc;} set { m_AtlasSrc = value; } }

        /// <summary>
        /// The voice cue sheet is named from AtlasSrc, not m_ID: source 57 gives VO_SAMURAI_0057,
        /// and samurai sharing an atlas source share this name.
        /// </summary>
        public string CueSheetName { get { return string.Format("VO_SAMURAI_{0:0000}", (int)this.m_AtlasSrc); } }

        /// <summary>
        /// クエストを開放判定を行う.
        /// </summary>
        public void updateQuestOpen()
        {
            // Runs both quest checks for the unique link source ID. With no quest data nothing
            // happens, so this is only meaningful after load has set m_QuestData.
            if (this.m_QuestData != null)
            {
                this.m_QuestData.CheckQuest(this.m_UniqueId);
                this.m_QuestData.CheckCollaboQuest(this.m_UniqueId);
            }
        }


        /// <summary>
        /// スキル指南書を食べさせれるか.
        /// </summary>
        public bool CheckCommandFeedType(eCommandUpMaterial material)
        {
            // Feed types outside the command-material set are rejected outright.
            if (!this.isCommandMaterial)
            {
                return false;
            }
            // Each specialised material type accepts only its matching material category. The
            // generic CommandLevelupType1 to 5 match no case here and fall through to true, so
            // they accept any category. For example, MagicalCommandLevelupType2 with Cure returns
            // false, while CommandLevelupType4 with Cure returns true.
            switch (this.FeedType)
            {
                case eFeedType.SpecialCommandLevelupType1:
                case eFeedType.SpecialCommandLevelupType2:
                case eFeedType.SpecialCommandLevelupType3:
                    return material == eCommandUpMaterial.Special;
                case eFeedType.PhysicalCommandLevelupType1:
                case eFeedType.PhysicalCommandLevelupType2:
                case eFeedType.PhysicalCommandLevelupType3:
                    return material == eCommandUpMaterial.Phisical;
                case eFeedType.MagicalCommandLevelupType1:
                case eFeedType.MagicalCommandLevelupType2:
                case eFeedType.MagicalCommandLevelupType3:
                    return material == eCommandUpMaterial.Magical;
                case eFeedType.CureCommandLevelupType1:
                case eFeedType.CureCommandLevelupType2:
                case eFeedType.CureCommandLevelupType3:
                    return material == eCommandUpMaterial.Cure;
                case eFeedType.SupportCommandLevelupType1:
                case eFeedType.SupportCommandLevelupType2:
                case eFeedType.SupportCommandLevelupType3:
                    return material == eCommandUpMaterial.Support;
            }
            return true;
        }


        /// <summary>
        /// 武具素材経験値取得.
        /// </summary>
        /// <param name="element">神属性か.</param>
        public int GetMaterialExp(bool element)
        {
            // true selects m_MaterialExp2 and false selects m_MaterialExp1.
            return element ? this.m_MaterialExp2 : this.m_MaterialExp1;
        }




        /// <summary>
        /// アトラス.
        /// </summary>
        public cUIAtlas AtlasAsset
        {
            // Plain setter; it does not touch either reference count, which loadAtlas and
            // releaseAtlas manage.
            set { m_AtlasAsset = value; }
            get { return m_AtlasAsset; }
        }

        /// <summary>
        /// Thumbnail counterpart, with the same plain get and set.
        /// </summary>
        public cUIAtlas ThumbAtlasAsset
        {
            set { m_ThumbAtlasAsset = value; }
            get { return m_ThumbAtlasAsset; }
        }


        /// <summary>
        /// アクターのアセットファイル名.
        /// </summary>
        public string ActorNameBase { get { return string.Format("samurai_{0:D4}", (int)AtlasSrc); } }
        /// <summary>
        /// アクターのリソースパス.
        /// </summary>
        public string ActorPath
        {
            // Folder and file both use the base name: AtlasSrc 57 gives
            // Actor/Samurai/samurai_0057/samurai_0057. getActorPath falls back to this when no
            // switch data matches.
            get
            {
                string baseName = ActorNameBase;
                return string.Format("Actor/Samurai/{0}/{0}", baseName);
            }
        }

        /// <summary>
        /// アトラスファイルのリソースパス.
        /// </summary>
        public string AtlasPath { get { return string.Format("Actor2D/Samurai/samurai_{0:0000}/samurai_{1:0000}", (int)AtlasSrc, (int)AtlasSrc); } }

        /// <summary>
        /// サムネイルアトラスファイルのリソースパス.
        /// </summary>
        public string ThumbAtlasPath { get { return string.Format("Actor2D/SamuraiThumb/samurai_{0:0000}/samurai_{1:0000}_s", (((int)AtlasSrc / ThumbFrac) * ThumbFrac), (int)AtlasSrc); } }

        /// <summary>
        /// アトラスファイルの読み込み.
        /// </summary>
        public IEnumerator loadAtlas(bool DLCDownloadMode = false)
        {
            // The local count goes up before anything else, even when the atlas already exists, so
            // each run of this coroutine needs one matching releaseAtlas.
            m_AtlasRefer++;
            // Only a load that finds no atlas fetches one; later loads add a reference to the
            // existing object. The field is set only when loading completes, so a call that starts
            // while another is still waiting also sees null.
            if (AtlasAsset == null)
            {
                // 読み込み.
                if (!DLCDownloadMode)
                {
                    cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                    // Outside DLC download mode and in high-spec mode, the binder first loads this
                    // samurai's 2D data if it is missing, and the coroutine waits for it.
                    if (gabb.HighSpecMode && !gabb.hasSamuraiActor2D(this))
                    {
                        yield return gabb.loadSamuraiActor2D(this);
                    }
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                string name = AtlasPath;
                // Loads from AtlasPath, passing false as the second argument whatever mode was
                // requested. The loader is polled once per frame until IsLoading clears.
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(name, false);
                while (sync.IsLoading == true)
                {
                    yield return null;
                }
                // The atlas is taken before the loader is released, so the result stays held by
                // this object.
                AtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                // Already loaded: the atlas's own count goes up, matching the local count raised
                // above.
                AtlasAsset.AddReference();
            }
        }
        /// <summary>
        /// アトラスファイルの破棄.
        /// </summary>
        public void releaseAtlas()
        {
            if (AtlasAsset != null)
            {
                // Release returns the atlas's remaining count. At zero the object is dropped and
                // the local counter reset, which also skips the correction below.
                int refer = AtlasAsset.Release();
                if (refer == 0)
                {
                    AtlasAsset = null;
                    m_AtlasRefer = 0;
                }
            }

            // 補正.
            if (m_AtlasRefer > 0)
            {
                // The local counter is decremented on its own; if it reaches zero first, the field
                // is cleared without another Release. Trace: after two loads the counter is 2. The
                // first release leaves 1 and keeps the atlas. The second release brings one of the
                // counts to zero and clears it.
                m_AtlasRefer--;
                if (m_AtlasRefer == 0)
                {
                    AtlasAsset = null;
                }
            }


        }

        /// <summary>
        /// Returns the wrapped UIAtlas only while an atlas is held, otherwise null.
        /// </summary>
        public UIAtlas getAtlas()
        {
            if (AtlasAsset != null)
            {
                return AtlasAsset.UIAtlas;
            }
            return null;
        }

        /// <summary>
        /// Returns zero size when no atlas is held, so callers always get a value.
        /// </summary>
        public Vector2 getAtlasSize(string key)
        {
            if (AtlasAsset != null)
            {
                return AtlasAsset.GetSize(key);
            }
            return Vector2.zero;
        }

        /// <summary>
        /// アトラスファイルの読み込み.
        /// </summary>
        public IEnumerator loadThumbAtlas(bool DLCDownloadMode = false)
        {
            // Same counting rule as loadAtlas: each run needs one releaseThumbAtlas.
            this.m_ThumbAtlasRefer++;
            if (ThumbAtlasAsset == null)
            {
                // 読み込み.
                if (!DLCDownloadMode)
                {
                    cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                    // Same high-spec pre-load as loadAtlas, using the thumbnail variant from the
                    // binder.
                    if (gabb.HighSpecMode && !gabb.hasSamuraiThumb(this))
                    {
                        yield return gabb.loadSamuraiThumb(this);
                    }
                }
                cResourceManager rm = cGameManager.GetInstance().ResourceManager;
                string name = ThumbAtlasPath;
                // Unlike loadAtlas, this passes the DLC mode through to the loader. ThumbAtlasPath
                // puts the file in a folder rounded down to the hundreds: source 1234 gives
                // Actor2D/SamuraiThumb/samurai_1200/samurai_1234_s.
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(name, DLCDownloadMode);
                while (sync.IsLoading == true)
                {
                    yield return null;
                }
                ThumbAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                // Thumbnail already held: only its own count is raised here, the local one having
                // been raised above.
                ThumbAtlasAsset.AddReference();
            }
        }

        // 既にメモリにあれば参照カウントを増やす.
        public bool isLoadedThumbAtlasAndAddRefer()
        {
            // Lets a caller reuse an already loaded thumbnail without starting a coroutine. On
            // true it has taken one reference on both counts, which needs a releaseThumbAtlas; on
            // false nothing was counted.
            if (m_ThumbAtlasAsset == null)
            {// アトラスなし.  
                return false;
            }
            else
            {// 参照カウント追加.  
                m_ThumbAtlasRefer++;
                m_ThumbAtlasAsset.AddReference();
            }
            return true;
        }



        /// <summary>
        /// アトラスファイルの破棄.
        /// </summary>
        public void releaseThumbAtlas()
        {
            if (ThumbAtlasAsset != null)
            {
                // Same two-step release as releaseAtlas: first the atlas's own count, then the
                // local correction.
                int refer = ThumbAtlasAsset.Release();
                if (refer == 0)
                {
                    ThumbAtlasAsset = null;
                    m_ThumbAtlasRefer = 0;
                }
            }

            // 補正.
            if (this.m_ThumbAtlasRefer > 0)
            {
                m_ThumbAtlasRefer--;
                if (m_ThumbAtlasRefer == 0)
                {
                    ThumbAtlasAsset = null;
                }
            }


        }

        /// <summary>
        /// Null while no thumbnail atlas is held.
        /// </summary>
        public UIAtlas getThumbAtlas()
        {
            if (ThumbAtlasAsset != null)
            {
                return ThumbAtlasAsset.UIAtlas;
            }
            return null;
        }

        /// <summary>
        /// Zero size while no thumbnail atlas is held.
        /// </summary>
        public Vector2 getThumbAtlasSize(string key)
        {
            if (ThumbAtlasAsset != null)
            {
                return ThumbAtlasAsset.GetSize(key);
            }
            return Vector2.zero;
        }




        /// <summary>
        /// Raises the atlas's count and the local count together, keeping them in step. Does
        /// nothing when no atlas is held.
        /// </summary>
        public void AddReferenceAtlas()
        {
            if (AtlasAsset != null)
            {
                AtlasAsset.AddReference();
                m_AtlasRefer++;
            }
        }
        /// <summary>
        /// Thumbnail counterpart of AddReferenceAtlas, with the same no-op when nothing is held.
        /// </summary>
        public void AddReferenceThumbAtlas()
        {
            if (ThumbAtlasAsset != null)
            {
                ThumbAtlasAsset.AddReference();
                m_ThumbAtlasRefer++;
            }
        }

        /// <summary>
        /// New点フラグ.
        /// </summary>
        public bool IsNew
        {
            set 
            {
                // Each PlayerPrefs key stores the flags of 32 IDs as the bits of one int.
                string label = NewLabel;
                // A missing key reads as -1, with every bit set, so the first write keeps the
                // other 31 IDs of that block marked.
                int buf = PlayerPrefs.GetInt(NewLabel, -1);
                if (value == true)
                {
                    buf = (buf | NewFlag);
                }
                else
                {
                    // Clears only this ID's bit and leaves the rest of the block as stored.
                    buf = (buf &~ NewFlag);
                }
                PlayerPrefs.SetInt(label, buf);
            }
            get
            {
                // Because of the -1 default, an ID whose block key was never written reads as new.
                int storedFlags = PlayerPrefs.GetInt(NewLabel, -1);
                return (storedFlags & NewFlag) != 0;
            }
        }

        /// <summary>
        /// New点保存用ラベル.
        /// </summary>
        private string NewLabel 
        { 
            get 
            { 
                // The ID divided by 32 selects the key: ID 70 gives block 2, label NEW_SAM2.
                int blockIndex = (int)m_ID >> 5;
                return "NEW_SAM" + blockIndex.ToString();
            }
        }

        /// <summary>
        /// New点保存用フラグ.
        /// </summary>
        private int NewFlag
        {
            get
            {
                // The ID modulo 32 selects the bit: ID 70 gives bit 6, flag 64. For bit 31 the
                // shift yields int.MinValue, which the bit operations above still treat as a
                // single bit.
                int bitIndex = (int)m_ID & 31;
                return 1 << bitIndex;
            }
        }

        /// <summary>
        /// New点フラグの初期化.
        /// </summary>
        public static void Initialize()
        {
            // With Count 1000, blockMax is 31 and the loop includes it, deleting NEW_SAM0 to
            // NEW_SAM31. Afterwards every ID reads as new again, because of the -1 default.
            int blockMax = Count >> 5;
            for (int i = 0; i <= blockMax; i++)
            {
                string label = "NEW_SAM"+i.ToString();
                PlayerPrefs.DeleteKey(label);
            }
        }


        /// <summary>
        /// CV.
        /// </summary>
        public string VoiceActor 
        { 
            get 
            {
                // Materials (any feed type other than None) share one generic credit label instead
                // of a per-ID one.
                if (this.FeedType != eFeedType.None)
                {// 素材.
                    return Text.Get("SamuraiProfileCVNone");
                }
                // Per-ID label with a four-digit ID, for example SamuraiProfileCV0012 for ID 12.
                return Text.Get(string.Format("SamuraiProfileCV{0:0000}",(int)m_ID)); 
            }
        }


        /// <summary>
        /// イラストレータ.
        /// </summary>
        public string Illustrator 
        { 
            get 
            {
                // Same material rule as VoiceActor, with the illustrator labels.
                if (this.FeedType != eFeedType.None)
                {// 素材.
                    return Text.Get("SamuraiProfileIllustratorNone");
                }
                return Text.Get(string.Format("SamuraiProfileIllustrator{0:0000}", (int)m_ID)); 
            }
        }

        // 切り替えアクターのデータ.
        [NonSerialized]
        private SortedList<cSwitchSamuraiActorData, string> m_SwitchActorDataList = new SortedList<cSwitchSamuraiActorData, string>();

        /// <summary>
        /// Keys are ordered by the SortedList comparer. A key the comparer treats as equal to an
        /// existing one is not added and only logs a warning. The actor name is captured when the
        /// key is added.
        /// </summary>
        public void addSwitchActorData(cSwitchSamuraiActorData data)
        {
            if (!this.m_SwitchActorDataList.ContainsKey(data))
            {
                this.m_SwitchActorDataList.Add(data, data.ActorName);
            }
            else
            {
                Debug.LogWarning("already contains "+this.ID.ToString());
            }
        }

        public cSwitchSamuraiActorData getSwitchSamuraiActorData(cSamurai samurai)
        {
            if (samurai != null)
            {
                // Keys are visited in sorted order and the first one passing all four checks wins,
                // so the sort order sets priority when several would match.
                foreach (cSwitchSamuraiActorData key in this.m_SwitchActorDataList.Keys)
                {
                    if (key == null)
                    {
                        continue;
                    }
                    // Checks run in the order weapon, level, grade (equipment count), rank (parts
                    // level); any failure moves on to the next key.
                    if (!key.checkWeapon(samurai.Weapon))
                    {// 武器条件.
                        continue;
                    }
                    if (!key.checkLevel(samurai.Level))
                    {// レベル条件.
                        continue;
                    }
                    if (!key.checkGrade(samurai.EquipCompCount))
                    {// グレード条件.
                        continue;
                    }
                    if (!key.checkRank(samurai.SamuraiPartsLevel))
                    {// ランク条件.
                        continue;
                    }
                    return key;
                }
            }
            // A null samurai or no matching key returns null, which getActorPath treats as "use
            // the default path".
            return null;
        }

        /// <summary>
        /// アクターのリソースパスのデータ取得.
        /// </summary>
        /// <param name="samurai">入力となるサムライデータ.</param>
        public string getActorPath(cSamurai samurai)
        {
            cSwitchSamuraiActorData key = getSwitchSamuraiActorData(samurai);

            // ベースパス.
            if (key != null)
            {
                // The stored actor name replaces the default samurai_NNNN base in the same
                // folder/file pattern.
                string baseName = this.m_SwitchActorDataList[key];
                return string.Format("Actor/Samurai/{0}/{0}", baseName);
            }
            return ActorPath;
        }

        /// <summary>
        /// 強化素材か判定.
        /// </summary>
        public bool isCommandMaterial
        {
            get
            {
                // Twenty feed types count as command material: the five generic ones and three
                // levels each of special, physical, magical, cure and support.
                switch (this.m_FeedType)
                {
                    case eFeedType.CommandLevelupType1:
                    case eFeedType.CommandLevelupType2:
                    case eFeedType.CommandLevelupType3:
                    case eFeedType.CommandLevelupType4:
                    case eFeedType.CommandLevelupType5:
                    case eFeedType.SpecialCommandLevelupType1:
                    case eFeedType.SpecialCommandLevelupType2:
                    case eFeedType.SpecialCommandLevelupType3:
                    case eFeedType.PhysicalCommandLevelupType1:
                    case eFeedType.PhysicalCommandLevelupType2:
                    case eFeedType.PhysicalCommandLevelupType3:
                    case eFeedType.MagicalCommandLevelupType1:
                    case eFeedType.MagicalCommandLevelupType2:
                    case eFeedType.MagicalCommandLevelupType3:
                    case eFeedType.CureCommandLevelupType1:
                    case eFeedType.CureCommandLevelupType2:
                    case eFeedType.CureCommandLevelupType3:
                    case eFeedType.SupportCommandLevelupType1:
                    case eFeedType.SupportCommandLevelupType2:
                    case eFeedType.SupportCommandLevelupType3:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Static, so shared by every instance: one bit per samurai ID, 32 IDs per word. It stays
        /// null until InitGotFlag runs.
        /// </summary>
        static private uint[] m_GotFlag;
        static public bool SyncGotFlag = false;

        static public void InitGotFlag()
        {
            // Rounds up to whole 32-bit words: a Count of 1000 gives 32.
            int lengh = (Count + 31) >> 5;
            // Reuses the array and clears it in place when its length already fits; otherwise
            // allocates a new zeroed one.
            if (m_GotFlag == null || (m_GotFlag.Length != lengh))
            {
                m_GotFlag = new uint[lengh];
            }
            else
            {
                for (int i = 0; i < lengh; i++)
                {

                    m_GotFlag[i] = 0;
                }
            }
        }
        static public void UpdateGotFlag(uint[] flags)
        {
            if (m_GotFlag != null)
            {
                // Copies the shorter of the two lengths, so extra incoming words are ignored and
                // missing ones leave existing words untouched. Before InitGotFlag nothing happens,
                // and flags is used without a null check.
                int length = (flags.Length >= m_GotFlag.Length) ? m_GotFlag.Length : flags.Length;
                for (int i = 0; i < length; i++)
                {
                    m_GotFlag[i] = flags[i];
                }
            }
        }
        public bool Gotton
        {
            get
            {
                // Before InitGotFlag every ID reads as not obtained, and the setter ignores
                // writes.
                if(m_GotFlag == null)
                {
                    return false;
                }
                // Same split as the New flags: ID 70 reads word 2, bit 6. The unsigned shift keeps
                // bit 31 usable. IDs must be below 32 times the array length (1024 with Count
                // 1000), or the indexing throws.
                int blockIndex = (int)m_ID >> 5;
                int bitIndex = (int)m_ID & 31;
                uint bit = 1U << bitIndex;
                return (m_GotFlag[blockIndex] & bit) != 0;
            }
            set
            {
                if (m_GotFlag == null)
                {
                    return;
                }
                int blockIndex = (int)m_ID >> 5;
                int bitIndex = (int)m_ID & 31;
                uint bit = 1U << bitIndex;
                if (value)
                {
                    m_GotFlag[blockIndex] |= bit;
                }
                else
                {
                    m_GotFlag[blockIndex] &= ~bit;
                }
            }
        }
	}
}
