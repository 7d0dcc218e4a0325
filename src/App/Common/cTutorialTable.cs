/*
 * Tracks the player's first-tutorial phase, the data-download stage and per-tutorial "already
 * shown" bit flags, and answers which tutorial screen a battle should show. State is mirrored in
 * PlayerPrefs: initialize() reads it at construction and save() writes the phase, the part flags
 * and the download stage back. initFirstProcess() reconciles the phase with the server once per
 * sync. updateFirstProcess() then advances the phase step by step and pushes each change to the
 * server. load() must fill both tutorial data arrays before the getters, getHelpList() or the
 * battle check index them.
 */
using UnityEngine;
using System.Collections;
using Samurai.Network;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
	/// チュートリアル共通テーブルクラス.
	/// </summary>
    public class cTutorialTable
    {
		/// <summary>
		/// PlayerPrefs前方キー.
		/// </summary>
		const string TutorialPrefsKey = "SAMURAI_TUTORIAL";

		/// <summary>
		/// パートチュートリアル用のPlayerPrefsキー.
		/// </summary>
		const string PartTutorialPrefsKey = "SAMURAI_PARTTUTORIAL";

		/// <summary>
		/// データダウンロード用のPlayerPrefsキー.
		/// </summary>
		const string DlcDownloadPrefsKey = "SAMURAI_TUTORIAL_DATADOWNLOAD";

		/// <summary>
		/// ファーストチュートリアル・クエスト番号.
		/// </summary>
		public const int FirstTutorialQuest1 = 5;

        /// <summary>
        /// ファーストチュートリアルデータ.
        /// </summary>
        private cTutorialData[] m_FirstData;

        /// <summary>
        /// パチュートリアルデータ.
        /// </summary>
        private cTutorialData[] m_PartData;

		/// <summary>
		/// ファーストチュートリアル・フェーズ.
		/// </summary>
		private eFirstProcess	m_FirstProcess = eFirstProcess.Ignore;

        /// <summary>
        /// ファーストチュートリアルを終了した日付.
        /// </summary>
        private cTime m_FinishTime;

		/// <summary>
		/// データダウンロード・フラグ.
		/// </summary>
		private eDataDownload m_DataDownload;

        /// <summary>
        /// サーバーと同期.
        /// </summary>
        private bool m_Sync;

		/// <summary>
		/// ファーストチュートリアルの経過フラグ.
		/// </summary>
		private int m_FirstTutorialFlag;

		/// <summary>
		/// パートチュートリアルの経過フラグ.
		/// </summary>
		private int m_PartTutorialFlag;

        /// <summary>
		/// データダウンロード・フラグ.
		/// </summary>
		public enum eDataDownload
		{
			/// <summary>
			/// Stored in PlayerPrefs as its integer value, so renumbering would change the meaning
			/// of values already saved on devices.
			/// </summary>
			BeforeTutorial = 0,
			AfterTutorial = 1,
			TutorialEnd = 2,
        }

		/// <summary>
		/// ファーストチュートリアル・フェーズ.
		/// </summary>
		public enum eFirstProcess
		{
			/// <summary>
			/// The numeric order matters: IsPlayingFirstTutorial and IsFinishFirstTutorial compare
			/// against End, so Init, Quest1 and Quest2 count as playing, while End, Ignore and
			/// ForceEnd all count as finished.
			/// </summary>
			Init = 0,
			Quest1 = 1,
			Quest2 = 2,
			End = 3,
			Ignore = 4,
			ForceEnd = 5,
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cTutorialTable()
		{
			// Replaces the Ignore field default with the saved phase, which is Init when no key
			// exists yet.
			initialize();
		}

        /// <summary>
        /// サーバー同期中フラグの取得/設定.
        /// </summary>
        public bool IsSync
        {
            get
            {
                return m_Sync;
            }

            set
            {
                m_Sync = value;
            }
        }

        /// <summary>
        /// ファーストチュートリアル中かどうか.
        /// </summary>
        public bool IsPlayingFirstTutorial
		{
			get
			{
				// True only for Init, Quest1 and Quest2.
				return FirstProcess  < eFirstProcess.End;
			}
		}

		/// <summary>
		/// ファーストチュートリアルを終了したかどうか.
		/// </summary>
		public bool IsFinishFirstTutorial
		{
			get
			{
				// Reading this property can write state: a finished tutorial still at
				// BeforeTutorial is moved to AfterTutorial through the DataDownload setter, which
				// also saves to PlayerPrefs.
				bool ret = FirstProcess  >= eFirstProcess.End;

				if (ret && DataDownload == eDataDownload.BeforeTutorial)
				{
					DataDownload = eDataDownload.AfterTutorial;
				}

				return ret;
			}
		}

		/// <summary>
		/// ファーストチュートリアル・フェーズの取得/設定.
		/// </summary>
		public eFirstProcess FirstProcess
		{
			get
			{
				return	m_FirstProcess;
			}

			set
			{
				// Each assignment is reported to tracking by the phase name, even when the value
				// does not change.
				m_FirstProcess	= value;

				// キャリアトラッキング.
				cMetaps.TrackEventTutorial(m_FirstProcess.ToString());

				// This sets the field directly, not the DataDownload property, so nothing is saved
				// here; updateFirstProcess persists it through its own save() call.
				if (m_FirstProcess == eFirstProcess.End && m_DataDownload == eDataDownload.BeforeTutorial)
				{
					m_DataDownload	= eDataDownload.AfterTutorial;
				}
			}
		}

		/// <summary>
		/// データダウンロード・フラグの取得/設定.
		/// </summary>
		public eDataDownload DataDownload
		{
			get
			{
				return	m_DataDownload;
			}

			set
			{
				// Every assignment, including IsFinishFirstTutorial's implicit one, writes all
				// three PlayerPrefs values.
				m_DataDownload	= value;
				save();
			}
		}

        /// <summary>
        /// ファーストチュートリアルを終了した日付の取得/設定.
        /// </summary>
        public cTime FinishTime
        {
            get
            {
                return m_FinishTime;
            }

            set
            {
                m_FinishTime = value;
            }
        }

        /// <summary>
        /// プレイヤー新規の期間判定.
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public bool checkNovice(cTime now, int hour)
        {
            // With no recorded finish time the player is never treated as new.
            if (m_FinishTime == null)
                return false;

            System.TimeSpan diff = now.diff(m_FinishTime);
            // Minutes and seconds are dropped. For example, 1 day 5 hours 59 minutes gives 29
            // hours, which is below a limit of 30, so the result is true.
            int totalHours = diff.Days * 24 + diff.Hours;

            return (totalHours < hour);
        }

		/// <summary>
		/// Initializes the object.
		/// </summary>
		void initialize()
        {
			// A missing key reads as 0, which is Init for the phase and BeforeTutorial for the
			// download stage. The first-tutorial bit flags are not read here and keep their
			// in-memory value.
			m_FirstProcess				= (eFirstProcess)PlayerPrefs.GetInt(TutorialPrefsKey, 0);
			m_PartTutorialFlag			= PlayerPrefs.GetInt(PartTutorialPrefsKey, 0);
			m_DataDownload				= (eDataDownload)PlayerPrefs.GetInt(DlcDownloadPrefsKey, 0);
        }

		/// <summary>
		/// PlayerPrefsに記録されたファーストチュートリアル進行情報を削除する.
		/// </summary>
        public static void clear()
		{
			// The keys are removed first, so the initialize() call below resets the live table to
			// the defaults.
			PlayerPrefs.DeleteKey(TutorialPrefsKey);
			PlayerPrefs.DeleteKey(PartTutorialPrefsKey);
			PlayerPrefs.DeleteKey(DlcDownloadPrefsKey);

			cGameManager game_mgr	= cGameManager.GetInstance();
			// When no manager or table exists yet, only the stored keys are cleared.
			if (game_mgr == null)
			{
				return;
			}
			cTutorialTable tutorial	= game_mgr.ParamManager.TutorialTable;
			if (tutorial == null)
			{
				return;
			}
			tutorial.initialize();
		}

		/// <summary>
		/// PlayerPrefsに記録されたファースト・チュートリアル進行情報を取得する.
		/// </summary>
		/// <returns></returns>
		public static eFirstProcess FirstProcessForPlayerPrefs()
		{
			// Reads storage directly, so the value may differ from an instance's unsaved
			// m_FirstProcess.
			return	(eFirstProcess)PlayerPrefs.GetInt(TutorialPrefsKey, 0);
		}

        /// <summary>
        /// 遷移するデータ用シーン名.
        /// </summary>
        public static string DataDownloadSceneName
        {
            get
            {
                string name = "TitleDataDownloadMain?Mode=";

                // Also decided from PlayerPrefs rather than from an instance. For example, a
                // stored 0 or a missing key yields "TitleDataDownloadMain?Mode=BeforeTutorial".
                if (CheckFirstDownload())
                {
                    name += "BeforeTutorial";
                }
                else
                {
                    name += "AfterTutorial";
                }

                return name;
            }
        }

        /// <summary>
        /// 前提データダウンロード中かどうか.
        /// </summary>
        /// <returns></returns>
        public static bool CheckFirstDownload()
        {
            // A missing key defaults to 0, so a fresh install counts as a first download.
            eDataDownload kind = (eDataDownload)PlayerPrefs.GetInt(cTutorialTable.DlcDownloadPrefsKey, 0);
            if (kind == cTutorialTable.eDataDownload.BeforeTutorial)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Coroutine that brings the phase into line with the server. It does nothing after the
        /// first successful pass because IsSync stays true.
        /// </summary>
        public IEnumerator initFirstProcess()
        {
            // When the tutorial is already finished and its finish time is known, this only marks
            // quest 5 as cleared locally, with no server call. The property read may also save a
            // download-stage change.
            if (IsFinishFirstTutorial && m_FinishTime != null)
            {
                clearQuest();
                yield break;
            }

			if (IsSync == false)
            {
                cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
		        // サーバーから同期.
		        yield return cGameManager.StartCoroutine(server.getTutorialProcess());

                // 未経験扱い以外はクエスト１に固定.
                if (m_FirstProcess == eFirstProcess.Init)
                {
                    // A player who has not started loses all first-tutorial and part-tutorial
                    // bits.
                    m_FirstTutorialFlag = m_PartTutorialFlag = 0;
				}
                else if (m_FirstProcess == eFirstProcess.Quest2)
                {
                    // A saved Quest2 is rolled back to Quest1, so any phase after Init but before
                    // End resumes at Quest1.
                    m_FirstProcess = eFirstProcess.Quest1;
				}

                // Persists the adjusted phase and the cleared part flags before the next server
                // request.
                save();

                if (IsFinishFirstTutorial == false)
                {
                    // Quest 5 is passed as both arguments, so only that quest's flag is requested.
                    yield return cGameManager.StartCoroutine(server.getQuestFlag(FirstTutorialQuest1, FirstTutorialQuest1));
                }
                else
                {
                    clearQuest();
                }

                IsSync = true;
            }
        }

        private void clearQuest()
        {
            cQuestTable quest_table = cGameManager.GetInstance().ParamManager.QuestTable;
            // Marks the tutorial quest as cleared at level 1 in the local quest table only.
            quest_table.setQuestFlag(FirstTutorialQuest1, eQuestClearFlag.ClearLv1);
        }


        /// <summary>
        /// ファーストチュートリアル・フェーズを更新する.
        /// </summary>
        /// <returns></returns>
		public IEnumerator updateFirstProcess()
		{

			// Kept so the server is only contacted when this call actually changes the phase.
			eFirstProcess	old_first	= m_FirstProcess;
			cQuestTable		quest_table	= cGameManager.GetInstance().ParamManager.QuestTable;
			// Advances at most one step per call: Init goes to Quest1, Quest1 goes to End once
			// quest 5 is cleared, and ForceEnd goes to End. Other phases stay as they are.
			switch (m_FirstProcess)
			{
			case eFirstProcess.Init:
				FirstProcess	= eFirstProcess.Quest1;
				break;

			case eFirstProcess.Quest1:
				if (quest_table.get(FirstTutorialQuest1).checkQuestClear())
				{
					FirstProcess	= eFirstProcess.End;
				}
				break;

			case eFirstProcess.ForceEnd:
				FirstProcess	= eFirstProcess.End;
				break;

			}

            // Saves even when nothing changed. This also persists the AfterTutorial stage that the
            // FirstProcess setter may have set without saving.
            save();

			if (old_first == m_FirstProcess)
			{
				yield break;
			}

			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.setTutorialProcess());

		}

		/// <summary>
		/// 保存する.
		/// </summary>
		private void save()
		{
			PlayerPrefs.SetInt(TutorialPrefsKey, (int)m_FirstProcess);
			PlayerPrefs.SetInt(PartTutorialPrefsKey, m_PartTutorialFlag);
			PlayerPrefs.SetInt(DlcDownloadPrefsKey, (int)m_DataDownload);
		}

		/// <summary>
		/// ファーストチュートリアルを強制的に終了させる.
		/// </summary>
		public void finishFirstTutorialForce()
		{
			// Only the field changes: nothing is tracked, saved or sent here. The next
			// updateFirstProcess call turns ForceEnd into End and reports it.
			m_FirstProcess	= eFirstProcess.ForceEnd;
		}

        /// <summary>
        /// 読み込み.
        /// </summary>
        public void load(cBinaryReader reader)
        {
            // The reader must hold every first-tutorial record followed by every part-tutorial
            // record, each read in id order.
            m_FirstData = new cTutorialData[(int)eFirstTutorial.Max];
            m_PartData = new cTutorialData[(int)ePartTutorial.Max];

            for (int i = 0; i < (int)eFirstTutorial.Max; i++)
            {
                m_FirstData[i] = new cTutorialData(true);
                m_FirstData[i].load(i, reader);
            }

            for (int i = 0; i < (int)ePartTutorial.Max; i++)
            {
                m_PartData[i] = new cTutorialData(false);
                m_PartData[i].load(i, reader);
            }
        }

        /// <summary>
        /// ファーストチュートリアルデータ取得.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public cTutorialData getFirstTutorial(eFirstTutorial id)
        {
            // None and Max are both rejected with null. checkFirstTutorlaOfBattle relies on this
            // when no tutorial was chosen.
            if (id <= eFirstTutorial.None || id >= eFirstTutorial.Max)
            {
                return null;
            }

            return m_FirstData[(int)id];
        }

        /// <summary>
        /// ファーストチュートリアルの経過フラグの設定.
        /// </summary>
        /// <param name="id"></param>
        public void setFirstTutorialFlag(eFirstTutorial id, bool flag = true)
        {
            // Each id owns one bit; for example, id 3 uses mask 8. C# masks int shift counts to
            // five bits, so only ids below 32 get distinct bits. Unlike the part flags, this
            // change is not saved.
            int id_value = 1 << (int)id;

            if (flag)
                m_FirstTutorialFlag |= id_value;
            else
                m_FirstTutorialFlag &= ~id_value;
        }

        /// <summary>
        /// ファーストチュートリアルの経過フラグの取得.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool getFirstTutorialFlag(eFirstTutorial id)
        {
            int id_value = 1 << (int)id;
            return (m_FirstTutorialFlag & id_value) != 0;
        }

        /// <summary>
        /// パートチュートリアルデータ取得.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public cTutorialData getPartTutorial(ePartTutorial id)
        {
            if (id <= ePartTutorial.None || id >= ePartTutorial.Max)
            {
                return null;
            }

            return m_PartData[(int)id];
        }

        /// <summary>
        /// パートチュートリアルの経過フラグの設定.
        /// </summary>
        /// <param name="id"></param>
        public void setPartTutorialFlag(ePartTutorial id, bool flag = true)
        {
            // Same bit scheme as the first-tutorial flags, but this change is written to
            // PlayerPrefs right away.
            int id_value = 1 << (int)id;

            if (flag)
                m_PartTutorialFlag |= id_value;
            else
                m_PartTutorialFlag &= ~id_value;

            save();
        }

        /// <summary>
        /// 指定したパートチュートリアルが進行しているかどうか.
        /// </summary>
        /// <returns></returns>
        public bool getPartTutorialFlag(ePartTutorial id)
        {
            int id_value = 1 << (int)id;
            return (m_PartTutorialFlag & id_value) != 0;
        }

		/// <summary>
		/// フィールドでのファーストチュートリアル.
		/// </summary>
		/// <returns></returns>
		public eFirstTutorial checkFirstTutorialOfField()
		{
			if (IsFinishFirstTutorial)
				return eFirstTutorial.None;

			return eFirstTutorial.None;
		}

        /// <summary>
        /// 戦闘準備中のファーストチュートリアル確認.
        /// </summary>
        public eFirstTutorial checkFirstTutorlaOfBattle(int QuestID, bool IsWave, int WaveCount)
        {
            // Finished tutorials never trigger a battle tutorial; the property read may also save
            // a download-stage change.
            if (IsFinishFirstTutorial)
                return eFirstTutorial.None;

            eFirstTutorial id = eFirstTutorial.None;
            cTutorialData data;

            switch (FirstProcess)
            {
                // Only the Quest1 phase in quest 5's wave battle selects a tutorial: waves 1, 2
                // and 3 map to No001, No002 and No003 unless that bit is already set. For example,
                // on wave 2 with No002 unset and its data open, No002 is returned.
                case eFirstProcess.Quest1:
                    if (QuestID == FirstTutorialQuest1)
                    {
                        if (IsWave)
                        {
                            if (WaveCount == 1)
                            {
                                if (getFirstTutorialFlag(eFirstTutorial.No001) == false)
                                {
                                    id = eFirstTutorial.No001;
                                }
                            }
                            else if (WaveCount == 2)
                            {
                                if (getFirstTutorialFlag(eFirstTutorial.No002) == false)
                                {
                                    id = eFirstTutorial.No002;
                                }
                            }
                            else if (WaveCount == 3)
                            {
                                if (getFirstTutorialFlag(eFirstTutorial.No003) == false)
                                {
                                    id = eFirstTutorial.No003;
                                }
                            }
                        }
                    }
                    break;
            }

            // When no id was chosen, id is still None, so getFirstTutorial returns null and this
            // method returns None.
            data = getFirstTutorial(id);
            if (data == null)
                return eFirstTutorial.None;

            // A chosen tutorial whose data is not open is suppressed.
            if (data.IsOpen == false)
                return eFirstTutorial.None;

            return id;
        }

        /// <summary>
        /// Walks the player's samurai by index until getSamurai returns null. It returns the serial
        /// of the first samurai that is not in the deck, or 0 when every samurai is in the deck or
        /// there are none.
        /// </summary>
        public uint getFirstTutorialSamurai()
        {
            cPlayer player = cGameManager.GetInstance().ParamManager.Player;

            cDeck deck = player.Deck;
            uint serial = 0;

            int i = 0;
            while (true)
            {
                cSamurai samurai = player.getSamurai(i++);
                if (samurai == null)
                {
                    break;
                }

                if (deck.checkSamuraiInclude(samurai) == false)
                {
                    serial = samurai.Serial;
                    break;
                }
            }

            return serial;
        }

        /// <summary>
        /// Collects open entries whose first page check passes, first-tutorial entries before
        /// part-tutorial entries, each in table order. It iterates the arrays filled by load().
        /// </summary>
        public ArrayList getHelpList()
        {
            ArrayList res_list = new ArrayList();
            foreach (cTutorialData data in m_FirstData)
            {
                if (data.IsOpen)
                {
                    if (data.getPage(0))
                    {
                        res_list.Add(data);
                    }
                }
            }

            foreach (cTutorialData data in m_PartData)
            {
                if (data.IsOpen)
                {
                    if (data.getPage(0))
                    {
                        res_list.Add(data);
                    }
                }
            }

            return res_list;
        }
    }
}
