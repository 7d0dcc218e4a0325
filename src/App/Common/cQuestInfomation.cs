/*
 * Holds one quest's record for a quest table. load reads a fixed-layout binary entry into fields
 * and a per-difficulty parameter array, and loadEvent appends event entries one at a time. The
 * other members answer questions about the quest by combining those fields with shared game state
 * reached through cGameManager.GetInstance().ParamManager. Clear and mission flags live in the
 * QuestTable under this quest's ID, wave cost and AP are reduced by open campaigns, and entry
 * rules consult the player, deck and server time. checkPlayable gives a yes/no gate, and
 * getPlayableText explains some of the same rules in text. load must run before any per-difficulty
 * getter, since m_Param is only allocated there.
 */
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
    /// クエスト情報管理クラス
    /// </summary>
    public class cQuestInfomation
    {
        /// <summary>
        /// Shared by every instance: load stores each wave cost XORed with this mask and
        /// getWaveCost XORs it again, recovering the read value because x ^ m ^ m == x. That only
        /// holds while the mask stays the same between load and read; changing it after quests are
        /// loaded makes getWaveCost return a different number.
        /// </summary>
        public static int XorMask = 0;
        /// <summary>
        /// Set from the id argument of load, narrowed to ushort; it addresses the flag lookups in
        /// the QuestTable and builds the text keys of Title and Comment.
        /// </summary>
        private ushort      m_ID;

        // 属する章・パート
        private short       m_Story;
        /// <summary>
        /// Genre, story and part together define a series: checkQuestClearAll and checkNewSeries
        /// walk consecutive IDs only while all three match.
        /// </summary>
        private short       m_Part;
        /// <summary>
        /// Only compared with 1 in checkPlayable: a continuous quest past stage 1 is playable at
        /// Normal only through its own resume point.
        /// </summary>
        private short       m_Stage;

        // クエスト開放条件
        private byte        m_TermPlayerLevel;

        /// <summary>
        /// Set from bit 0x10 of the switch word. When true, load zeroes the wave enemy counts and
        /// WaveOnly flags, and the clear and playability checks go through the series' last quest
        /// or the resume-point flags instead of this quest's own clear flag.
        /// </summary>
        private bool        m_Continuous;

        // オープンしているか
        private bool        m_Open;

        // 利用可能か（不定期開放か）
        private bool        m_Enable;
        // リトライ可能か
        private bool        m_RetryEnable;
        // ヤリ直し可能か
        private bool        m_MultiDifficulty;

        // キャンペーン対象か
        private bool        m_Campaign;

        // 助っ人使用不可か
        private bool        m_TermNoGuest;

        // 戦闘ループ使用不可か
        private bool        m_TermNoContinue;

        // クエスト挑戦条件
        private ushort      m_TermID;
        /// <summary>
        /// eSamurai.None means no samurai rule; for Chara quests the named samurai's data decides
        /// availability in load and the unlock text in getPlayableText.
        /// </summary>
        private eSamurai    m_TermSamurai;
        private eKunoichi   m_TermKunoichi;
        /// <summary>
        /// Each entry rule has a sentinel meaning no restriction (None or Non here, eRare.Max for
        /// rarity); EntryDisabled checks them per deck member and getEntryText lists them.
        /// </summary>
        private eWeaponType m_TermWeapon;
        private eSex        m_TermSex;
        private eElement    m_TermElement;
        /// <summary>
        /// eRare.Max means no rarity rule; load maps a raw 0 to it and any other raw value r to
        /// (eRare)(r - 1).
        /// </summary>
        private eRare       m_TermRarity;

        /// <summary>
        /// Selects the text keys, the weekday and key-quest checks and the Chara handling;
        /// getEffectiveApCampaign also matches campaigns against it.
        /// </summary>
        private eQuestGenre m_Genre;

        // イベント関連
        private ArrayList m_EventList;

        //ＢＧＭ
        private ushort m_BossBGMNumber;
        private ushort m_SymbolBGMNumber;
        private ushort m_ZakoBGMNumber;

        // クエストプライオリティ
        private int m_Priority;

        // スキップチケット使用可否
        private eSkipTicket m_SkipTicket;

        // 参加条件＆Wave構成＆難易度別パラメータ
        private struct sDifficultyParam
        {
            public byte WaveEnemyCount;     // Waveでの敵衆の出現数
            public byte WaveChestCount;     // Wave中のchest数最大
            public bool WaveOnly;           // Waveのみ出現

            /// <summary>
            /// Holds the masked value: load stores Xor(raw) and only getWaveCost unmasks it, so
            /// reading this field directly gives the masked number.
            /// </summary>
            public int WaveCost;            // Waveクリアコスト

            public sbyte WaveBoss;          // ボスWave開始箇所
            /// <summary>
            /// Not read from data: starts at 0 when load allocates the array and changes only
            /// through setEntryCount, which clamps it to EntryLimit.
            /// </summary>
            public byte EntryCount;         // 挑戦回数（カウント）
            public byte EntryLimit;         // 挑戦回数（最大 0=無限）

            /// <summary>
            /// Base value before the campaigns applied in getAP; read as an unsigned 16-bit value
            /// and, unlike WaveCost, not masked.
            /// </summary>
            public int AP;
        }
        /// <summary>
        /// One slot per eQuestDifficulty value below Max, indexed by (int)difficulty. load fills
        /// slots 0 to 2 by hand, so Max must be at least 3 or load throws IndexOutOfRangeException,
        /// and every per-difficulty getter throws NullReferenceException before load has run.
        /// </summary>
        private sDifficultyParam[]  m_Param;

        // バナー画像・クエリ
        private string  m_BannerQuery;


        // クエストポイントであるか
        private bool    m_PointQuest;

        /// <summary>
        /// キャンペーンバナーを使用するか
        /// </summary>
        public bool UseCampaignBanner = false;

        /// <summary>
        /// クエスト情報クラスのコンストラクタ
        /// </summary>
        public cQuestInfomation()
        {
        }
        /// <summary>
        /// XOR is its own inverse, so this one method both masks the cost in load and unmasks it in
        /// getWaveCost.
        /// </summary>
        private int Xor(int count)
        {
            return count ^ XorMask;
        }

        /// <summary>
        /// ジャンル
        /// </summary>
        public eQuestGenre Genre
        {
            get
            {
                return m_Genre;
            }
        }

        /// <summary>
        /// 章をを返す
        /// </summary>
        public int Story
        {
            get
            {
                return m_Story;
            }
        }

        public int Part
        {
            get
            {
                return m_Part;
            }
        }

        public int Stage
        {
            get
            {
                return m_Stage;
            }
        }

        public int ID
        {
            get
            {
                return m_ID;
            }
        }


        /// <summary>
        /// オープンしているか
        /// </summary>
        public bool isOpened
        {
            get
            {
                return m_Open;
            }
        }

        /// <summary>
        /// 対象クエストか
        /// </summary>
        public bool isCampaign
        {
            get
            {
                return m_Campaign;
            }
        }

        /// <summary>
        /// 開催中か
        /// </summary>
        public bool isEnable
        {
            get
            {
                return m_Enable;
            }
        }


        /// <summary>
        /// 条件（クエスト）
        /// </summary>
        public int TermID
        {
            get
            {
                return m_TermID;
            }
        }

        /// <summary>
        /// 条件（プレイヤーレベル）
        /// </summary>
        public int TermPlayerLevel
        {
            get
            {
                return m_TermPlayerLevel;
            }
        }

        /// <summary>
        /// 条件（武将）
        /// </summary>
        public eSamurai TermSamurai
        {
            get
            {
                return m_TermSamurai;
            }
        }

        /// <summary>
        /// 条件（くノ一）
        /// </summary>
        public eKunoichi TermKunoichi
        {
            get
            {
                return m_TermKunoichi;
            }
        }

        /// <summary>
        /// 条件（武器種類）
        /// </summary>
        public eWeaponType TermWeaponType
        {
            get
            {
                return m_TermWeapon;
            }
        }

        /// <summary>
        /// 条件（性別）
        /// </summary>
        public eSex TermSex
        {
            get
            {
                return m_TermSex;
            }
        }

        /// <summary>
        /// 条件（属性）
        /// </summary>
        public eElement TermElement
        {
            get
            {
                return m_TermElement;
            }
        }

        /// <summary>
        /// 条件（レア）
        /// </summary>
        public eRare TermRarity
        {
            get
            {
                return m_TermRarity;
            }
        }
        /// <summary>
        /// 条件（助っ人）
        /// </summary>
        public bool TermNoGuest
        {
            get
            {
                return m_TermNoGuest;
            }
        }

        /// <summary>
        /// 条件（戦闘ループ）
        /// </summary>
        public bool TermNoContinue
        {
            get
            {
                return m_TermNoContinue;
            }
        }

        public bool Continuous
        {
            get
            {
                return m_Continuous;
            }
        }

        public string Name
        {
            get
            {
                return "Dummy";
            }
        }

        /// <summary>
        /// 再チャレンジ可能か
        /// </summary>
        public bool RetryEnable
        {
            get
            {
                return m_RetryEnable;
            }
        }

        /// <summary>
        /// ヤリ直し可能か
        /// </summary>
        public bool MultiDifficulty
        {
            get
            {
                return m_MultiDifficulty;
            }
        }

        /// <summary>
        /// ボスバトルＢＧＭ名
        /// </summary>
        public string BossBGMName
        {
            get
            {
                return getBgmName(m_BossBGMNumber); 
            }
        }

        public string SymbolBGMName
        {
            get
            {
                return getBgmName(m_SymbolBGMNumber);
            }
        }

        public string ZakoBGMName
        {
            get
            {
                return getBgmName(m_ZakoBGMNumber);
            }
        }

        /// <summary>
        /// プライオリティ
        /// </summary>
        public int Priority
        {
            get
            {
                return m_Priority;
            }
            set
            {
                m_Priority = value;
            }
        }

        /// <summary>
        /// バナークエリ
        /// </summary>
        public string BannerQuery
        {
            get
            {
                return m_BannerQuery;
            }

            set
            {
                m_BannerQuery = value;
            }
        }

        /// <summary>
        /// スキップチケット使用可否
        /// </summary>
        public eSkipTicket SkipTicket
        {
            get
            {
                return m_SkipTicket;
            }
        }

        /// <summary>
        /// クエストポイントか
        /// </summary>
        public bool IsPointQuest
        {
            get
            {
                return m_PointQuest;
            }
        }

        /// <summary>
        /// ＢＧＭ番号よりクエストＢＧＭ用ＢＧＭＮＡＭＥ取得
        /// </summary>
        private string getBgmName(int no)
        {
            // A stored BGM number of 0 falls back to 22. {0:D4} pads to at least four digits: 5
            // becomes BGM_0005, 0 becomes BGM_0022, and 12345 stays five digits as BGM_12345.
            if (no == 0) no = 22;
            return string.Format("BGM_{0:D4}", no);
        }

        /// <summary>
        /// 難易度別出現Wave数を取得
        /// </summary>
        public int getWaveEnemyCount(eQuestDifficulty d)
        {
            // Indexes m_Param by the difficulty's integer value, so a difficulty at or above Max
            // throws; for continuous quests load has forced this count to 0.
            return m_Param[(int)d].WaveEnemyCount;
        }

        /// <summary>
        /// 難易度別出現Chest数を取得
        /// </summary>
        public int getWaveChestCount(eQuestDifficulty d)
        {
            return m_Param[(int)d].WaveChestCount;
        }

        /// <summary>
        /// 難易度別Waveのみ出現かを取得
        /// </summary>
        public bool getWaveOnly(eQuestDifficulty d)
        {
            // Always false for continuous quests, whose WaveOnly flags load clears after reading
            // bits 0x20 to 0x80.
            return m_Param[(int)d].WaveOnly;
        }

        /// <summary>
        /// ボスWave開始個所を取得（-1は起動しないの意）
        /// </summary>
        public int getWaveBoss(eQuestDifficulty d)
        {
            // Widened from sbyte to int, so the -1 sentinel stays -1.
            return m_Param[(int)d].WaveBoss;
        }

        /// <summary>
        /// WaveクリアＣＯＳＴを取得
        /// </summary>
        public int getWaveCost(eQuestDifficulty d)
        {
            // Unmasks the stored cost. Both campaign reductions below are computed from this
            // unmasked base, not from the running value, so they add up rather than compound.
            int revise = Xor(m_Param[(int)d].WaveCost);

            cManagementData mdata = cGameManager.GetInstance().ParamManager.ManagementData;
            int cost = revise;

            cCampaignData camp = mdata.getOpenCampaignData(eCampaignType.No014);
            if (camp != null)
            {
                // getParam(0) is taken as a percentage to subtract: base 100 with cut 30 removes
                // 30. Integer division truncates, so base 15 with cut 10 removes only 1 (150 /
                // 100).
                int cut = camp.getParam(0);
                cost -= revise * cut / 100;
            }
            camp = mdata.getOpenCampaignData(eCampaignType.No006);
            if (camp != null)
            {
                int cut = camp.getParam(0);
                // Continuing the example, a No006 cut of 20 removes another 20 from base 100,
                // leaving 50 when both campaigns are open.
                cost -= revise * cut / 100;
            }

            // Clamps at zero when the cuts total more than 100 percent: cuts of 80 and 40 on base
            // 100 give -20, returned as 0.
            return cost >= 0 ? cost : 0;
        }

        /// <summary>
        /// 難易度別ＡＰ情報を取得
        /// </summary>
        public int getAP(eQuestDifficulty d)
        {
            // No XOR unmasking here; the AP value is used exactly as load read it.
            int ap = m_Param[(int)d].AP;

            // 有効なキャンペーンを全て発動
            cCampaignData[] campaign = getEffectiveApCampaign();
            foreach( cCampaignData camp in campaign )
            {
                int cut = camp.getParam(0);
                // Each campaign's getParam(0) is the percentage kept, applied to the running
                // value, so campaigns compound: AP 30 with two campaigns at 50 gives 15, then 7
                // after truncation. A value of 100 leaves AP unchanged, and an empty campaign list
                // returns the base AP.
                ap = ap * cut / 100;
            }
            
            return ap;
        }

        /// <summary>
        /// 有効なＡＰ割引キャンペーン情報を取得
        /// </summary>
        public cCampaignData[] getEffectiveApCampaign()
        {
            // Collects the open No023 campaigns that apply to this quest; the result may be an
            // empty array but is built from the list, so it is never null.
            ArrayList list = new ArrayList();

            cManagementData mdata = cGameManager.GetInstance().ParamManager.ManagementData;

            cCampaignData[] cdata = mdata.getOpenCampaignDataAll(eCampaignType.No023);
            for (int i = 0; i < cdata.Length; i++)
            {
                // Null entries in the array from getOpenCampaignDataAll are skipped.
                if( cdata[i] == null )
                {
                    continue;
                }

                bool ok = false;

                // ジャンル
                eQuestGenre g = (eQuestGenre)cdata[i].getParam(1);
                // A campaign targets either a genre, when getParam(1) is not None, or an inclusive
                // ID range from getParam(2) to getParam(3): with 100 and 120, quests 100 through
                // 120 match, both ends included.
                if (g != eQuestGenre.None)
                {
                    // ジャンルが一緒か
                    if (Genre == g) ok = true;
                }
                else
                {
                    // クエストIDの範囲指定
                    int si = cdata[i].getParam(2);
                    int ei = cdata[i].getParam(3);
                    if (si <= ID && ID <= ei) ok = true;
                }

                if( ok )
                {
                    list.Add(cdata[i]);
                }
            }

            // The typed ToArray overload returns the ArrayList contents as cCampaignData[] rather
            // than object[], which the cast needs.
            return (cCampaignData[])list.ToArray(typeof(cCampaignData));
        }

        /// <summary>
        /// 有効なＡＰ割引キャンペーンのＩＤを取得
        /// </summary>
        public uint[] getEffectiveApCampaignID()
        {
            // Calls getEffectiveApCampaign afresh, so the IDs reflect the campaigns open at call
            // time, in the same order getAP applies them.
            cCampaignData[] camp = getEffectiveApCampaign();

            uint[] id = new uint[camp.Length];
            for (int i = 0; i < camp.Length; i++)
            {
                id[i] = (uint)camp[i].ID;
            }
            return id;
        }



        /// <summary>
        /// クエストの完了フラグを立てる
        /// </summary>
        public void setQuestFlag(eQuestClearFlag flag)
        {
            // Flags are kept in the shared QuestTable, addressed by this quest's ID; this object
            // holds no clear state of its own.
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
            qt.setQuestFlag(ID, flag);
        }

        /// <summary>
        /// クエストが完了しているか
        /// </summary>
        public bool checkQuestFlag(eQuestClearFlag flag)
        {
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
            return qt.checkQuestFlag(ID, flag);
        }

        /// <summary>
        /// クエストをクリアしているか
        /// </summary>
        public bool checkQuestClear()
        {
            // The no-argument form checks only the Normal-level clear flag.
            return checkQuestFlag(eQuestClearFlag.ClearLv1);
        }

        /// <summary>
        /// クエストをクリアしているか
        /// </summary>
        public bool checkQuestClear(eQuestDifficulty d)
        {
            // Hard maps to ClearLv2 and VeryHard to ClearLv3; Normal and any other value fall back
            // to ClearLv1.
            eQuestClearFlag f = eQuestClearFlag.ClearLv1;
            if (d == eQuestDifficulty.Hard)
            {
                f = eQuestClearFlag.ClearLv2;
            }
            else if (d == eQuestDifficulty.VeryHard)
            {
                f = eQuestClearFlag.ClearLv3;
            }

            return checkQuestFlag(f);
        }

        /// <summary>
        /// クエスト継続可能か
        /// </summary>
        public bool checkResumable(eQuestDifficulty d)
        {
            // Same mapping as checkQuestClear, but onto the resume-point flags, which
            // checkPlayable and the event-demo properties use for continuous quests that are not
            // the last of their series.
            eQuestClearFlag f = eQuestClearFlag.ResumePointLv1;
            if (d == eQuestDifficulty.Hard)
            {
                f = eQuestClearFlag.ResumePointLv2;
            }
            else if (d == eQuestDifficulty.VeryHard)
            {
                f = eQuestClearFlag.ResumePointLv3;
            }

            return checkQuestFlag(f);
        }
        
        /// <summary>
        /// 同じ章・パートのクエストをすべてクリアしているか
        /// </summary>
        public bool checkQuestClearAll(eQuestDifficulty d = eQuestDifficulty.Normal)
        {
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
            
            // A continuous series counts as fully cleared once its last quest, as returned by
            // getLast, is cleared at the given difficulty.
            if( Continuous )
            {
                cQuestInfomation last = qt.getLast(ID);
                return last.checkQuestClear(d);
            }
            
            bool clearall = false;

            // Walks upward from this quest's own ID, so lower IDs in the same part are not
            // checked. It stops at the first missing ID, the first quest of another genre, story
            // or part, or the first uncleared quest. The result is the clear state of the last
            // quest examined, and false if none was examined. Example: IDs 10 to 12 in one part,
            // 13 in the next: all of 10 to 12 cleared gives true, 12 uncleared gives false.
            for (int no = ID; ; no++)
            {
                cQuestInfomation q = qt.get(no);
                if (q == null) break;

                // 違うタイプなら終了
                if (q.Genre != Genre || q.Story != Story || q.Part != Part) break;

                // クリアでないしたら終了
                clearall = q.checkQuestClear(d);
                if (!clearall) break;
            }

            return clearall;
        }

        /// <summary>
        /// ミッションをクリアしているか
        /// </summary>
        public bool checkMissionClear(eQuestDifficulty d, int index)
        {
            // Only mission indices 0 to 2 exist; any other index reads as not cleared.
            if (index < 0 || index >= 3) return false;

            eQuestClearFlag f = eQuestClearFlag.ClearLv1Mission1;
            if (d == eQuestDifficulty.Hard)
            {
                f = eQuestClearFlag.ClearLv2Mission1;
            }
            else if (d == eQuestDifficulty.VeryHard)
            {
                f = eQuestClearFlag.ClearLv3Mission1;
            }

            // Adding the index to the Mission1 flag relies on each difficulty's three mission
            // flags being consecutive enum values: index 2 on Hard selects the flag two past
            // ClearLv2Mission1.
            return checkQuestFlag(f + index);
        }

        /// <summary>
        /// ミッションをクリアしたことにする
        /// </summary>
        public void setMissionClear(eQuestDifficulty d, int index)
        {
            // Out-of-range indices are ignored without effect, matching the range that
            // checkMissionClear accepts.
            if (index < 0 || index >= 3) return;

            eQuestClearFlag f = eQuestClearFlag.ClearLv1Mission1;
            if (d == eQuestDifficulty.Hard)
            {
                f = eQuestClearFlag.ClearLv2Mission1;
            }
            else if (d == eQuestDifficulty.VeryHard)
            {
                f = eQuestClearFlag.ClearLv3Mission1;
            }

            setQuestFlag(f + index);
        }

        /// <summary>
        /// データ読み込み
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        public void load(int id, cBinaryReader reader)
        {
            // A fresh array is allocated on every load, so any entry counts gathered before are
            // reset to 0.
            int numMax = (int)eQuestDifficulty.Max;
            m_Param = new sDifficultyParam[numMax];

            // The ID comes from the caller, not from the record; reading starts directly with the
            // prerequisite quest ID.
            m_ID = (ushort)id;

            // 挑戦条件
            m_TermID = reader.getUShort();                                  // クエストID
            // Each read advances the reader, so order and width here define the record layout: two
            // ushorts, then seven single bytes ending with the raw rarity. Changing any read
            // shifts every field after it.
            m_TermSamurai = (eSamurai)reader.getUShort();                   // 武将名
            m_Genre = (eQuestGenre)reader.getByte();                        // クエストジャンル
            m_TermPlayerLevel = reader.getByte();                           // プレイヤーレベル
            m_TermKunoichi = (eKunoichi)reader.getByte();                   // 使用くノ一
            m_TermElement = (eElement)reader.getByte();                     // 属性
            m_TermWeapon = (eWeaponType)reader.getByte();                   // 武器
            m_TermSex = (eSex)reader.getByte();                             // 性別
            byte rare = reader.getByte();                                   // レアリティ
            // Raw rarity 0 becomes eRare.Max, the no-rule sentinel; any other r is shifted down by
            // one. Raw 3 stores (eRare)2, and EntryDisabled then rejects members whose Rare is 2
            // or lower, so at least (eRare)3 is required.
            m_TermRarity = rare == 0 ? eRare.Max : (eRare)(rare - 1);

            // Wawe数（３難易度分確保）
            m_Param[0].WaveEnemyCount = reader.getByte();
            // Each per-difficulty group is three consecutive values for slots 0, 1 and 2.
            m_Param[1].WaveEnemyCount = reader.getByte();
            m_Param[2].WaveEnemyCount = reader.getByte();

            // Chest数（３難易度分確保）
            m_Param[0].WaveChestCount = reader.getByte();
            m_Param[1].WaveChestCount = reader.getByte();
            m_Param[2].WaveChestCount = reader.getByte();

            // ボスWave開始箇所（-1はなし）（３難易度分確保）
            m_Param[0].WaveBoss = reader.getSByte();
            // Read as signed bytes so that -1 can mark a difficulty with no boss wave.
            m_Param[1].WaveBoss = reader.getSByte();
            m_Param[2].WaveBoss = reader.getSByte();

            // クエスト参加回数制限（３難易度分確保）
            m_Param[0].EntryLimit = reader.getByte();
            // A limit of 0 means unlimited; checkPlayable compares entry counts only when the
            // limit is above 0.
            m_Param[1].EntryLimit = reader.getByte();
            m_Param[2].EntryLimit = reader.getByte();

            // Waveコスト（３難易度分確保）
            m_Param[0].WaveCost = Xor( reader.getShort() );
            // Stored masked with XorMask; only getWaveCost removes the mask.
            m_Param[1].WaveCost = Xor( reader.getShort() );
            m_Param[2].WaveCost = Xor( reader.getShort() );

            // 属する場所
            m_Story = reader.getShort();
            m_Part = reader.getShort();
            m_Stage = reader.getShort();

            // スイッチ類
            ushort st = reader.getUShort();
            // One 16-bit switch word carries eleven flags, and bit 0x1 sets both open and enable.
            // Example: 0x13 (0x10 + 0x2 + 0x1) gives an open, enabled, retryable, continuous quest
            // with every other flag false.
            m_Open = m_Enable = ((st & 0x1) != 0);
            m_RetryEnable = ((st & 0x2) != 0);
            m_MultiDifficulty = ((st & 0x4) != 0);
            m_Campaign = ((st & 0x8) != 0);
            m_Continuous = ((st & 0x10) != 0);
            // Bits 0x20, 0x40 and 0x80 are the WaveOnly flags for slots 0, 1 and 2.
            m_Param[0].WaveOnly = ((st & 0x20) != 0);
            m_Param[1].WaveOnly = ((st & 0x40) != 0);
            m_Param[2].WaveOnly = ((st & 0x80) != 0);
            m_TermNoGuest = ((st & 0x100) != 0);
            m_TermNoContinue = ((st & 0x200) != 0);
            m_PointQuest = ((st & 0x400) != 0);

            // A BGM number of 0 is not kept as silence; getBgmName replaces it with 22 when
            // building the name.
            m_BossBGMNumber = reader.getUShort();
            m_SymbolBGMNumber = reader.getUShort();
            m_ZakoBGMNumber = reader.getUShort();

            // ＡＰ
            m_Param[0].AP = reader.getUShort();
            // Read unsigned, so each AP base lies between 0 and 65535.
            m_Param[1].AP = reader.getUShort();
            m_Param[2].AP = reader.getUShort();

            m_Priority = reader.getUShort();

            // The skip-ticket setting is the last value load reads.
            m_SkipTicket = (eSkipTicket)reader.getUShort();

            // This post-processing runs after all reads so it can override values just read:
            // continuous quests never keep per-difficulty enemy counts or WaveOnly flags.
            if (m_Continuous)
            {
                m_Param[0].WaveEnemyCount = 0;
                m_Param[1].WaveEnemyCount = 0;
                m_Param[2].WaveEnemyCount = 0;

                m_Param[0].WaveOnly = false;
                m_Param[1].WaveOnly = false;
                m_Param[2].WaveOnly = false;
            }

            // キャラクエスト特殊処理
            if (m_Genre == eQuestGenre.Chara && m_Enable)
            {
                // Only an enabled Chara quest gets here. The null check on the game manager lets
                // load finish without a manager instance, leaving the quest as read.
                cGameManager gm = cGameManager.GetInstance();
                if (gm != null)
                {
                    // 武将を持っていない場合は利用不可
                    cSamuraiData sdata = gm.ParamManager.getSamuraiData(m_TermSamurai);
                    // A SortNo of 0 on the samurai's data disables and closes the quest. Because
                    // open() does nothing while m_Enable is false, a quest closed here stays
                    // closed until load runs again.
                    if (sdata.SortNo == 0)
                    {
                        m_Enable = m_Open = false;
                    }
                }
            }
        }

        /// <summary>
        /// クエストタイトルを返す
        /// </summary>
        public string Title
        {
            get
            {
                // {0:0000} pads the ID to at least four digits: ID 7 gives the key QuestTitle0007,
                // and ID 12345 gives QuestTitle12345.
                return Text.Get("QuestTitle" + string.Format("{0:0000}", m_ID));
            }
        }

        /// <summary>
        /// コメントを返す
        /// </summary>
        public string Comment
        {
            get
            {
                // Same key scheme as Title, with the QuestComment prefix.
                return Text.Get("QuestComment" + string.Format("{0:0000}", m_ID));
            }
        }

        /// <summary>
        /// パートタイトルを返す
        /// </summary>
        public string PartTitle
        {
            get
            {
                switch (m_Genre)
                {
                    case eQuestGenre.Scenario:
                        // Only Scenario quests have a per-part key, built from story and part
                        // without padding: story 2, part 3 gives QuestScenario2_3. Every other
                        // genre falls back to StoryTitle.
                        return Text.Get("QuestScenario" + m_Story + "_" + m_Part);
                    default:
                        return StoryTitle;
                }
            }
        }

        /// <summary>
        /// 章タイトルを返す
        /// </summary>
        public string StoryTitle
        {
            get
            {
                // Genres without a case here, such as Infinity and Multi, fall through to
                // GenreText; the per-story keys append m_Story unpadded, so story 4 of a weekday
                // quest gives QuestWeek4.
                switch (m_Genre)
                {
                    case eQuestGenre.Week:
                        return Text.Get("QuestWeek" + m_Story);
                    case eQuestGenre.Material:
                        return Text.Get("QuestMaterial" + m_Story);
                    case eQuestGenre.CommandMaterial:
                        return Text.Get("QuestCommandMaterial" + m_Story);
                    case eQuestGenre.RarityUpMaterial:
                        return Text.Get("QuestRarityUpMaterial" + m_Story);
                    case eQuestGenre.Advent:
                        return Text.Get("QuestAdvent" + m_Story);
                    case eQuestGenre.Chara:
                        return Text.Get("QuestChara" + m_Story);
                    case eQuestGenre.Scenario:
                        return Text.Get("QuestScenario" + m_Story);
                    case eQuestGenre.Kunoichi:
                        return Text.Get("QuestKunoichi" + m_Story);
                    case eQuestGenre.Event:
                        return Text.Get("QuestEvent" + m_Story);
                    case eQuestGenre.Key:
                        return Text.Get("QuestKey" + m_Story);
                    default:
                        return GenreText;
                }
            }
        }

        /// <summary>
        /// ジャンル名を返す
        /// </summary>
        public string GenreText
        {
            get
            {
                // Unknown genres give string.Empty, so the StoryTitle and PartTitle fallbacks end
                // in an empty string rather than null.
                switch (m_Genre)
                {
                    case eQuestGenre.Week:
                        return Text.Get("QuestGenreWeek");
                    case eQuestGenre.Material:
                        return Text.Get("QuestGenreMaterial");
                    case eQuestGenre.CommandMaterial:
                        return Text.Get("QuestGenreCommandMaterial");
                    case eQuestGenre.RarityUpMaterial:
                        return Text.Get("QuestGenreRarityUpMaterial");
                    case eQuestGenre.Infinity:
                        return Text.Get("QuestGenreInfinity");
                    case eQuestGenre.Advent:
                        return Text.Get("QuestGenreAdvent");
                    case eQuestGenre.Chara:
                        return Text.Get("QuestGenreChara");
                    case eQuestGenre.Multi:
                        return Text.Get("QuestGenreMulti");
                    case eQuestGenre.Key:
                        return Text.Get("QuestGenreKey");
                    case eQuestGenre.Scenario:
                        return Text.Get("QuestGenreScenario");
                    case eQuestGenre.Kunoichi:
                        return Text.Get("QuestGenreKunoichi");
                    case eQuestGenre.Event:
                        return Text.Get("QuestGenreEvent");
                    default:
                        return string.Empty;
                }
            }
        }

        public string GenreSummary
        {
            get
            {
                // Unlike GenreText, the default here is null, so callers must handle null for
                // genres without a summary.
                switch (m_Genre)
                {
                    case eQuestGenre.Week:
                        return Text.Get("QuestGenreSummaryWeek");
                    case eQuestGenre.Material:
                        return Text.Get("QuestGenreSummaryMaterial");
                    case eQuestGenre.CommandMaterial:
                        return Text.Get("QuestGenreSummaryCommandMaterial");
                    case eQuestGenre.RarityUpMaterial:
                        return Text.Get("QuestGenreSummaryRarityUpMaterial");
                    case eQuestGenre.Infinity:
                        return Text.Get("QuestGenreSummaryInfinity");
                    case eQuestGenre.Advent:
                        return Text.Get("QuestGenreSummaryAdvent");
                    case eQuestGenre.Chara:
                        return Text.Get("QuestGenreSummaryChara");
                    case eQuestGenre.Multi:
                        return Text.Get("QuestGenreSummaryMulti");
                    case eQuestGenre.Key:
                        return Text.Get("QuestGenreSummaryKey");
                    case eQuestGenre.Scenario:
                        return Text.Get("QuestGenreSummaryScenario");
                    case eQuestGenre.Kunoichi:
                        return Text.Get("QuestGenreSummaryKunoichi");
                    case eQuestGenre.Event:
                        return Text.Get("QuestGenreSummaryEvent");
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// イベントデータの読み込み
        /// </summary>
        /// <param name="reader"></param>
        public void loadEvent(cBinaryReader reader)
        {
            // The list is created on the first event only. A quest with no events keeps
            // m_EventList null, and the event queries then return null or false.
            if (m_EventList == null)
            {
                m_EventList = new ArrayList();
            }

            // イベントインスタンスを作成
            cEventInfomation e = new cEventInfomation();

            // 条件
            byte t = reader.getByte();
            // One byte packs the trigger and the repeat flag: the low seven bits are the term and
            // the top bit marks the event repeatable. Example: 0x85 gives term value 5 with Repeat
            // true, and 0x05 gives the same term without repeat.
            e.Term = (eQuestEventTerm)(t & 0x7F);
            e.Repeat = (t & 0x80) > 0;
            
            // 場所
            e.X = reader.getByte();
            // Coordinates are single bytes (0 to 255); check compares them exactly with the
            // caller's ints.
            e.Y = reader.getByte();

            // データ
            for (int j = 0; j < cEventInfomation.Max; j++)
            {
                // All slot types are read first, then all slot IDs, rather than type and ID
                // interleaved per slot.
                e.Event[j].Type = (eQuestEventType)reader.getByte();
            }

            // id読み込み
            for (int j = 0; j < cEventInfomation.Max; j++)
            {
                e.Event[j].ID = reader.getUInt();
            }

            // Events keep load order, and that order decides priority: both checkEvent overloads
            // return the first match.
            m_EventList.Add(e);
        }

        /// <summary>
        /// 指定座標条件が正しいイベントをチェック
        /// </summary>
        /// <param name="term">条件</param>
        /// <param name="x">相手の位置</param>
        /// <param name="y">相手の位置</param>
        /// <returns>発生イベント npcがいない場合も null</returns>
        public sQuestEvent[] checkEvent(eQuestEventTerm term, int x, int y, bool executed = false)
        {
            // Null here means either that the quest has no events or, further down, that nothing
            // matched.
            if (m_EventList == null) return null;

            foreach (cEventInfomation ev in m_EventList)
            {
                // With executed set, an event that already fired and is not repeatable is skipped;
                // with executed false, fired events can match again.
                if (executed && ev.Executed && !ev.Repeat)
                {
                    continue;
                }

                if (ev.check(term, x, y))
                {
                    // Marked as executed on every match, whatever the executed argument, so a
                    // later call with executed true skips it unless Repeat is set.
                    // clearEventExecuted resets this for some terms.
                    ev.Executed = true;

                    // Returns the stored array itself; arrays are reference types, so changes a
                    // caller makes to it change the event kept in the list.
                    return ev.Event;
                }
            }

            return null;
        }

        /// <summary>
        /// 条件が正しいイベントをチェック
        /// </summary>
        /// <param name="term">条件</param>
        /// <returns>発生イベント</returns>
        public sQuestEvent[] checkEvent(eQuestEventTerm term)
        {
            if (m_EventList == null) return null;

            foreach (cEventInfomation ev in m_EventList)
            {
                // Matches on the term alone, ignores coordinates and executed state, and does not
                // mark the event as executed.
                if (ev.check(term))
                {
                    return ev.Event;
                }
            }

            return null;
        }

        public sQuestEvent[] getEvent(int index)
        {
            if (m_EventList == null) return null;

            // Indexes follow loadEvent order; an out-of-range index gives null instead of
            // throwing.
            if (index < 0 || index >= m_EventList.Count)
            {
                return null;
            }

            cEventInfomation ev = (cEventInfomation)m_EventList[index];
            return ev.Event;
        }

        public void clearEventExecuted()
        {
            if (m_EventList == null) return;

            foreach (cEventInfomation ev in m_EventList)
            {
                // Resets only events whose term lies in the enum range FloorScenario to EnemyDead
                // inclusive, which relies on that ordering of eQuestEventTerm; events with other
                // terms stay executed.
                if (ev.Term >= eQuestEventTerm.FloorScenario && ev.Term <= eQuestEventTerm.EnemyDead)
                {
                    ev.Executed = false;
                }
            }
        }

        /// <summary>
        /// クエストイベント情報
        /// </summary>
        private class cEventInfomation
        {
            /// <summary>
            /// Number of event slots per entry; loadEvent reads exactly this many types and then
            /// this many IDs.
            /// </summary>
            public const int Max = 5;                 // 最大

            public eQuestEventTerm Term;
            public byte X;
            public byte Y;

            public bool Repeat;
            /// <summary>
            /// Runtime state, not read from data: set by checkEvent and cleared by
            /// clearEventExecuted.
            /// </summary>
            public bool Executed;

            public sQuestEvent[] Event;

            public cEventInfomation()
            {
                // Allocates every slot up front so that loadEvent can assign each slot's Type and
                // ID by index.
                Event = new sQuestEvent[Max];
            }

            public bool check(eQuestEventTerm term, int x, int y)
            {
                // Requires the term and both coordinates to match exactly.
                return (term == Term && X == x && Y == y);
            }

            public bool check(eQuestEventTerm term)
            {
                return (term == Term);
            }
        }

        /// <summary>
        /// プレイヤー入場チェック
        /// </summary>
        public bool checkPlayable(eQuestDifficulty difficulty = eQuestDifficulty.Normal, bool retrychk = true, eKunoichi kunoichi = eKunoichi.None)
        {
            // まだオープンしてなかったら
            if (!isOpened) return false;

            // ヤリ直し選択制限
            if ((int)difficulty > (int)cGameManager.GetInstance().ParamManager.DifficultyLimit) return false;

            // 挑戦回数制限
            if (getEntryLimit(difficulty) > 0)
            {
                // A limit of 0 means unlimited, so counts are compared only when a limit exists;
                // with limit 3 and count 3, entry is refused.
                if (getEntryCount(difficulty) >= getEntryLimit(difficulty)) return false;
            }

            // 再挑戦可能か
            if (retrychk && !m_RetryEnable)
            {
                // かつクリア済みだったら
                if (checkQuestClear(difficulty)) return false;
            }

            // 挑戦可能条件を満たしているか…
            // クリアしていないといけないクエストなど
            if (m_TermID != 0)
            {
                // m_TermID of 0 means no prerequisite. Otherwise the named quest must be cleared
                // at Normal level (ClearLv1), whatever difficulty is being checked.
                cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
                cQuestInfomation q = qt.get(m_TermID);
                if (!q.checkQuestClear()) return false;
            }

            if (m_Genre == eQuestGenre.Week)
            {
                cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
                Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
                // Weekday quests use the game server's time, checked against the table's
                // day-of-week schedule for this ID.
                if (!qt.checkDayOfWeek(server.Time.DayOfWeek, ID)) return false;
            }

            if (m_Genre == eQuestGenre.Key)
            {
                cKeyQuestData kq = cGameManager.GetInstance().ParamManager.QuestTable.getKeyQuestData(Story);
                // The Key, Chara and samurai checks form one chain, so a Key or Chara quest never
                // checks samurai ownership here. A Key quest needs key-quest data for its story
                // that is in service.
                if (kq == null || kq.InService == false) return false;
            }
            else if (m_Genre == eQuestGenre.Chara)
            {
                // キャラクエストの場合は解放開始次第開放
                if (!checkQuestFlag(eQuestClearFlag.Unlock))
                {
                    // Chara quests open on the Unlock flag rather than on owning the samurai.
                    return false;
                }
            }
            else if (m_TermSamurai != eSamurai.None)
            {
                // 武将を保持していないといけないクエストなど
                cPlayer pl = cGameManager.GetInstance().ParamManager.Player;
                cSamurai sam = pl.findSamurai(m_TermSamurai);
                // A null result from findSamurai means the player lacks the required samurai.
                if (sam == null) return false;
            }

            // プレイヤーレベルを越えているか
            if (m_TermPlayerLevel != 0)
            {
                cPlayer pl = cGameManager.GetInstance().ParamManager.Player;
                // A required level of 0 skips the level rule.
                if (pl.Level < m_TermPlayerLevel) return false;
            }

            if (difficulty > eQuestDifficulty.Normal)
            {
                // Higher difficulties open only after the one below: an ordinary quest needs the
                // previous difficulty cleared, so VeryHard needs ClearLv2.
                if (Continuous && !isLast)
                {
                    // A continuous quest that is not the last of its series needs the previous
                    // difficulty's resume point instead: Hard checks ResumePointLv1. difficulty -
                    // 1 is enum arithmetic, so the difficulties must be consecutive values.
                    return checkResumable(difficulty - 1);
                }

                // その前の難易度をクリアしているか
                return checkQuestClear(difficulty - 1);
            }
            else
            {
                // At Normal, stage 1 of a continuous series falls through to the ordinary checks,
                // while later stages need their own Normal resume point.
                if (Continuous && Stage > 1)
                {
                    return checkResumable(difficulty);
                }

                // The kunoichi entry check is reached only at Normal; higher difficulties and
                // continuous stages past 1 return before it.
                if (kunoichi != eKunoichi.None)
                {
                    cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
                    return qt.checkKunoichiEntry(kunoichi, m_ID);
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// スペース
        /// </summary>
        private string getSpace(string text)
        {
            // Returns a full-width space as a separator only when text is already non-empty, so
            // concatenated reasons never start with a space.
            if (text.Length > 0)
            {
                return "　";
            }

            return string.Empty;
        }

        /// <summary>
        /// 条件ＴＥＸＴ表示
        /// </summary>
        public string getPlayableText(eQuestDifficulty difficulty, eKunoichi kunoichi = eKunoichi.None)
        {
            string result = string.Empty;

            // retrychk false keeps the already-cleared rule from producing text, and a playable
            // quest yields an empty string. Failures that have no text here, such as the entry
            // limit, weekday, key service, resume points or the kunoichi check, also give an empty
            // string although the quest is not playable.
            if (!checkPlayable(difficulty, false, kunoichi))
            {
                cGameParamManager gpm = cGameManager.GetInstance().ParamManager;
                cPlayer pl = gpm.Player;
                cQuestTable qt = gpm.QuestTable;

                // その前の難易度をクリアしているか
                if (difficulty > eQuestDifficulty.Normal)
                {
                    // Only the local copy changes; the text then names the previous difficulty, so
                    // checking Hard reports whether Normal is cleared.
                    difficulty = difficulty - 1;

                    if (!checkQuestClear(difficulty))
                    {
                        result += getSpace(result);
                        result += string.Format(Text.Get("QuestOpenTerm2"), qt.getDifficultyText(difficulty));
                    }
                }

                // 挑戦可能条件を満たしているか…
                // クリアしていないといけないクエストなど
                if (m_TermID != 0)
                {
                    cQuestInfomation q = qt.get(m_TermID);
                    if (!q.checkQuestClear())
                    {
                        result += getSpace(result);
                        if (q.Genre == eQuestGenre.Scenario)
                        {
                            // Scenario prerequisites format the story number, part title and
                            // title; other genres omit the story number.
                            result += string.Format(Text.Get("QuestOpenTerm3"), q.Story, q.PartTitle, q.Title);
                        }
                        else
                        {
                            result += string.Format(Text.Get("QuestOpenTerm1"), q.PartTitle, q.Title);
                        }
                    }
                }

                if (m_Genre == eQuestGenre.Chara)
                {
                    if (!checkQuestFlag(eQuestClearFlag.Unlock))
                    {
                        // 本人クエストか
                        cSamuraiData sdata = gpm.getSamuraiData(m_TermSamurai);
                        // For a locked Chara quest, text is added only when the samurai's quest
                        // data names this ID as its own quest or as its collaboration quest;
                        // otherwise nothing is added.
                        if (sdata.QuestData != null)
                        {
                            if (sdata.QuestData.QuestID == ID)
                            {
                                eKunoichi[] q_kuno = sdata.QuestData.QuestKunoichiList;
                                result += getSpace(result);
                                // The samurai's own quest lists every required kunoichi with the
                                // shared QuestKunoichiLevel constant.
                                result += getKunoichiIntimacyLevelText(q_kuno, cSamuraiQuestData.QuestKunoichiLevel);
                            }
                            else if (sdata.QuestData.CollaboQuestID == ID)
                            {
                                cKunoichiData kuno = gpm.getKunoichiData(sdata.QuestData.CollaboQuestKunoichi);
                                result += getSpace(result);
                                // A collaboration quest names one kunoichi with its own level
                                // constant.
                                result += getKunoichiIntimacyLevelText(kuno, cSamuraiQuestData.CollaboQuestKunoichiLevel);
                            }
                        }
                    }
                }
                else if (m_TermSamurai != eSamurai.None)
                {
                    cSamurai sam = pl.findSamurai(m_TermSamurai);
                    if (sam == null)
                    {
                        result += getSpace(result);
                        // Outside Chara quests, a required samurai the player lacks is named by
                        // its data's Name.
                        result += string.Format(Text.Get("QuestOpenHaveSamurai"), gpm.getSamuraiData(m_TermSamurai).Name);
                    }
                }

                // プレイヤーレベルを越えているか
                if (m_TermPlayerLevel != 0)
                {
                    if (pl.Level < m_TermPlayerLevel)
                    {
                        result += getSpace(result);
                        // The format receives the required level, not the player's current one.
                        result += string.Format(Text.Get("QuestOpenPlayerLevel"), m_TermPlayerLevel);
                    }
                }
            }

            return result;
        }

        private string getKunoichiIntimacyLevelText(eKunoichi[] klist, int level)
        {
            cGameParamManager gpm = cGameManager.GetInstance().ParamManager;

            cKunoichiData[] kdata = new cKunoichiData[klist.Length];

            for (int i = 0; i < klist.Length; i++)
            {
                kdata[i] = gpm.getKunoichiData(klist[i]);

                // 念のため検出できない場合は抜ける
                if (kdata[i] == null)
                {
                    // Every kunoichi must resolve; a single missing entry turns the whole text
                    // into an empty string.
                    return string.Empty;
                }
            }

            // Format keys exist for one to four kunoichi, chosen by list length; an empty list or
            // five or more give an empty string.
            switch (klist.Length)
            {
                case 1:
                    return string.Format(Text.Get("QuestOpenKunoichiIntimacy1"), kdata[0].Name, level);
                case 2:
                    return string.Format(Text.Get("QuestOpenKunoichiIntimacy2"), kdata[0].Name, kdata[1].Name, level);
                case 3:
                    return string.Format(Text.Get("QuestOpenKunoichiIntimacy3"), kdata[0].Name, kdata[1].Name, kdata[2].Name, level);
                case 4:
                    return string.Format(Text.Get("QuestOpenKunoichiIntimacy4"), kdata[0].Name, kdata[1].Name, kdata[2].Name, kdata[3].Name, level);
                default:
                    return string.Empty;
            }
        }

        private string getKunoichiIntimacyLevelText(cKunoichiData kuno, int level)
        {
            // At or above the cooperation maximum, the Ex text names the kunoichi without a level;
            // below it, the single-kunoichi text includes the level.
            if (level >= cGameManager.GetInstance().ParamManager.KunoichiIntimacyLevelMax_Cooperate)
            {
                return string.Format(Text.Get("QuestOpenKunoichiIntimacyEx"), kuno.Name);
            }

            return string.Format(Text.Get("QuestOpenKunoichiIntimacy1"), kuno.Name, level);
        }

        /// <summary>
        /// 単純にチャレンジ可能かチェック
        /// </summary>
        public bool checkReplayable(eQuestDifficulty difficulty = eQuestDifficulty.Normal)
        {
            // 再挑戦可能か
            if (!m_RetryEnable)
            {
                // かつクリア済みだったら
                if (checkQuestClear(difficulty)) return false;
            }

            // Reached when retry is enabled or the quest is not yet cleared at this difficulty;
            // openness, limits and prerequisites are not checked here.
            return true;
        }

        /// <summary>
        /// 編成条件を満たしてない場合はトゥルー
        /// </summary>
        public bool EntryDisabled
        {
            get
            {
                // Returns true on the first broken rule. A required kunoichi must be the player's
                // current one; then each occupied deck slot from 0 to SamuraiMax - 1 is checked,
                // skipping friend members, so a friend never disables entry.
                cPlayer player = cGameManager.GetInstance().ParamManager.Player;

                if (m_TermKunoichi != eKunoichi.None)
                {
                    if (player.Kunoichi.ID != m_TermKunoichi)
                    {
                        return true;
                    }
                }

                cDeck deck = player.Deck;

                for (int i = 0; i < cDeck.SamuraiMax; ++i)
                {
                    cSamurai samurai = deck.getSamurai(i);
                    if (samurai == null) continue;

                    // 助っ人はチェックしない
                    if (samurai.Friend) continue;

                    // 武器制限
                    if (m_TermWeapon != eWeaponType.Non && samurai.WeaponType != m_TermWeapon)
                    {
                        return true;
                    }

                    // ＳＥＸ制限
                    if (m_TermSex != eSex.Non && samurai.Sex != m_TermSex)
                    {
                        return true;
                    }

                    // ＥＬＭ制限
                    if (m_TermElement != eElement.Non && samurai.Element != m_TermElement)
                    {
                        return true;
                    }

                    // レア制限
                    if (m_TermRarity != eRare.Max && samurai.Rare <= m_TermRarity)
                    {
                        // Disabled when Rare is at or below the stored value, so members must be
                        // strictly above it; load explains how the raw value is shifted.
                        return true;
                    }
                }

                // An empty deck, or one holding only friends, passes every member rule.
                return false;
            }
        }

        /// <summary>
        /// 編成条件文章
        /// </summary>
        public string getEntryText()
        {
            // Lists every configured restriction whether or not the current team meets it, joined
            // by full-width spaces; a quest with no restrictions gives an empty string.
            cGameParamManager gpm = cGameManager.GetInstance().ParamManager;

            string result = string.Empty;

            // 特定くノ一のみ
            if (m_TermKunoichi != eKunoichi.None)
            {
                result += getSpace(result);
                result += string.Format(Text.Get("QuestEntryKunoichi"), gpm.getKunoichiData(m_TermKunoichi).Name);
            }

            // 自チームのくノ一
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
            List<cKunoichi> klist = gpm.Player.KunoichiList;
            foreach (cKunoichi kun in klist)
            {
                // Names each of the player's kunoichi that the table refuses for this quest,
                // independent of which kunoichi is currently selected.
                if (!qt.checkKunoichiEntry(kun.ID, m_ID))
                {
                    result += getSpace(result);
                    result += string.Format(Text.Get("QuestOpenKunoichiLimit"), kun.Name);
                }
            }

            // 武器種類
            if (m_TermWeapon != eWeaponType.Non)
            {
                result += getSpace(result);

                switch (m_TermWeapon)
                {
                    case eWeaponType.Sword:
                        result += Text.Get("QuestEntrySword");
                        break;
                    case eWeaponType.Axe:
                        result += Text.Get("QuestEntryAxe");
                        break;
                    case eWeaponType.Spear:
                        result += Text.Get("QuestEntrySpear");
                        break;
                    case eWeaponType.Bow:
                        result += Text.Get("QuestEntryBow");
                        break;
                    case eWeaponType.Gun:
                        result += Text.Get("QuestEntryGun");
                        break;
                    case eWeaponType.Staff:
                        result += Text.Get("QuestEntryStaff");
                        break;
                }
            }

            // 性別
            if (m_TermSex != eSex.Non)
            {
                result += getSpace(result);

                switch (m_TermSex)
                {
                    case eSex.Male:
                        result += Text.Get("QuestEntryMale");
                        break;
                    case eSex.Female:
                        result += Text.Get("QuestEntryFemale");
                        break;
                }
            }

            // 属性
            if (m_TermElement != eElement.Non)
            {
                result += getSpace(result);

                switch (m_TermElement)
                {
                    case eElement.Fire:
                        result += Text.Get("QuestEntryFire");
                        break;
                    case eElement.Water:
                        result += Text.Get("QuestEntryWater");
                        break;
                    case eElement.Thunder:
                        result += Text.Get("QuestEntryThunder");
                        break;
                    case eElement.Wind:
                        result += Text.Get("QuestEntryWind");
                        break;
                    case eElement.Light:
                        result += Text.Get("QuestEntryLight");
                        break;
                    case eElement.Dark:
                        result += Text.Get("QuestEntryDark");
                        break;
                }
            }

            // レア項目
            if (m_TermRarity != eRare.Max)
            {
                result += getSpace(result);

                switch (m_TermRarity)
                {
                    // Text keys follow the stored, already shifted rarity: stored Level3 shows
                    // QuestEntryRare3.
                    case eRare.Level1:
                        result += Text.Get("QuestEntryRare1");
                        break;
                    case eRare.Level2:
                        result += Text.Get("QuestEntryRare2");
                        break;
                    case eRare.Level3:
                        result += Text.Get("QuestEntryRare3");
                        break;
                    case eRare.Level4:
                        result += Text.Get("QuestEntryRare4");
                        break;
                    case eRare.Level5:
                        result += Text.Get("QuestEntryRare5");
                        break;
                    case eRare.Level6:
                        result += Text.Get("QuestEntryRare6");
                        break;
                    case eRare.Level7:
                        result += Text.Get("QuestEntryRare7");
                        break;
                    case eRare.Level8:
                        result += Text.Get("QuestEntryRare8");
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// クエスト解放のスイッチ
        /// </summary>
        public void open(bool flag)
        {
            // もともと開放されてないものは、 true にも出来ない
            if (!m_Enable) return;

            // Can close an enabled quest or reopen it, but has no effect while m_Enable is false,
            // whether that came from bit 0x1 of the switch word or from the Chara check in load.
            m_Open = flag;
        }

        /// <summary>
        /// 外部からクエストを閉じて使えないように
        /// </summary>
        public void close()
        {
            // Works regardless of m_Enable and leaves m_Enable unchanged, so for an enabled quest
            // open(true) can undo it.
            m_Open = false;
        }

        /// <summary>
        /// くノ一別の回復補正値
        /// </summary>
        public int getReviseLife(eKunoichi id)
        {
            if (m_Genre == eQuestGenre.Scenario)
            {
                cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
                // Only Scenario quests get a per-kunoichi value, looked up by story; every other
                // genre returns 0.
                return qt.getReviseLife(id, m_Story);
            }
            else
            {
                return 0;
            }
        }

        public int getReviseWaveCost(eKunoichi id, eQuestDifficulty d)
        {
            if (m_Genre == eQuestGenre.Scenario)
            {
                cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
                // Scales the campaign-reduced cost from getWaveCost by a percentage from the
                // table: cost 50 with 20 gives 10. Non-Scenario genres return 0.
                return getWaveCost(d) * qt.getReviseWaveLife(id, m_Story) / 100;
            }
            else
            {
                return 0;
            }
        }

        public bool checkNewSeries()
        {
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;

            // Walks the same series as checkQuestClearAll, from this ID upward while genre, story
            // and part match, and stops at the first quest not playable at Normal. It returns true
            // as soon as a playable quest lacks the Played flag.
            for (int no = ID; ; no++)
            {
                cQuestInfomation q = qt.get(no);
                if (q == null) break;

                // 違うタイプなら終了
                if (q.Genre != Genre || q.Story != Story || q.Part != Part) break;

                // 挑戦できないなら終了
                if (!q.checkPlayable()) break;

                // 未プレイなら
                if (!q.checkQuestFlag(eQuestClearFlag.Played)) return true;
            }

            return false;
        }

        public bool isLast
        {
            get
            {
                cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
                // Reference comparison: true only when the table hands back this very instance as
                // the last of the series.
                return (qt.getLast(ID) == this);
            }
        }

        public bool isEventDemoOpen
        {
            get
            {
                if (m_EventList == null) return false;

                // For continuous quests other than the last, the Normal resume point stands in for
                // the clear flag.
                if (Continuous && !isLast)
                {
                    return checkResumable(eQuestDifficulty.Normal);
                }

                return checkQuestClear();
            }
        }

        public bool isEventDemoExecutable
        {
            get
            {
                if (m_EventList == null) return false;

                if (Continuous && !isLast)
                {
                    // When events exist this is always the opposite of isEventDemoOpen; with no
                    // events both are false.
                    return !checkResumable(eQuestDifficulty.Normal);
                }

                return !checkQuestClear();
            }
        }

        /// <summary>
        /// 回数制限があるかどうか
        /// </summary>
        public bool checkEntryLimit()
        {
            // True if any difficulty has a nonzero limit; the loop relies on difficulties running
            // from Normal up to Max as consecutive values.
            for (eQuestDifficulty d = eQuestDifficulty.Normal; d < eQuestDifficulty.Max; d++)
            {
                if (m_Param[(int)d].EntryLimit > 0) return true;
            }

            return false;
        }

        /// <summary>
        /// 回数制限取得
        /// </summary>
        public int getEntryLimit(eQuestDifficulty d)
        {
            return m_Param[(int)d].EntryLimit;
        }

        /// <summary>
        /// 挑戦回数取得
        /// </summary>
        public int getEntryCount(eQuestDifficulty d)
        {
            return m_Param[(int)d].EntryCount;
        }

        /// <summary>
        /// 挑戦回数設定
        /// </summary>
        public void setEntryCount(eQuestDifficulty d, int count)
        {
            int limit = getEntryLimit(d);
            // Clamps to the limit: limit 3 with count 5 stores 3. With limit 0, meaning unlimited,
            // any count of 0 or more is stored as 0, so counts do not grow for unlimited
            // difficulties.
            m_Param[(int)d].EntryCount = (byte)(count >= limit ? limit : count);
        }

        /// <summary>
        /// 挑戦回数をカウント
        /// </summary>
        public void addEntryCount(eQuestDifficulty difficulty)
        {
            // Goes through setEntryCount, so repeated calls stop at the limit: at 3 of 3 the count
            // stays 3.
            int count = getEntryCount(difficulty);
            count++;

            setEntryCount(difficulty, count);
        }
    }
}
