/*
 * Keeps two kinds of player data: level-derived limits read once from a binary stream, and option
 * settings kept in PlayerPrefs. cPlayerOption reads every setting from PlayerPrefs in its
 * constructor and writes them back under the same key strings in Save, so a key changed in one
 * place must change in the other. Apply pushes the in-memory values out to the sound manager, the
 * battle scene's particle switch and the screen resolution. Update takes values from a network
 * option parameter and GetParam builds one. Reset and Update both finish by calling Save and then
 * Apply.
 */
using UnityEngine;
using Samurai.App.Battle;
using Samurai.Sound;

namespace Samurai.App.Common
{
    /// <summary>プレイヤーの経験値情報</summary>
    public class cPlayerExpData
    {
        /// <summary>レベル</summary>
        int m_Level;
        /// <summary>経験値</summary>
        int m_Exp;
        /// <summary>デッキコスト</summary>
        short m_DeckCost;
        /// <summary>フレンド最大数</summary>
        short m_FriendCount;
        /// <summary>訓練施設枠数</summary>
        short m_SpaExp;
        /// <summary>AP最大値</summary>
        short m_ApMax;


        /// <summary>コンストラクタ</summary>
        public cPlayerExpData()
        {
        }
        

        public int Level
        {
            get { return m_Level; }
        }

        public int Exp
        {
            get { return m_Exp; }
        }

        /// <summary>
        /// The short fields are widened to int by these getters.
        /// </summary>
        public int DeckCost
        {
            get { return m_DeckCost; }
        }

        public int FriendCount
        {
            get { return m_FriendCount; }
        }

        public int SpaExp
        {
            get { return m_SpaExp; }
        }

        public int ApMax
        {
            get { return m_ApMax; }
        }

        /// <summary>
        /// Fields are read in a fixed order, two ints and then four shorts, which must match the
        /// layout of the data the reader is positioned on; reading them in another order would
        /// shift every later value.
        /// </summary>
        public void load(cBinaryReader reader)
        {
            m_Level = reader.getInt ();
            m_Exp = reader.getInt ();
            m_DeckCost = reader.getShort();
            m_FriendCount = reader.getShort();
            m_SpaExp = reader.getShort();
            m_ApMax = reader.getShort();
        }
    }

    /// <summary>本体保存</summary>
    public class cPlayerOption
    {
        /// <summary>ボリューム定数(最大値)</summary>
        public const int					VolumeMax = 10;
        /// <summary>ボリューム定数(最小値)</summary>
        public const int					VolumeMin = 0;
        /// <summary>各種フラグ</summary>
        public const int					FlagDefault = 0xff;
        /// <summary>BGMボリューム</summary>
        private int							m_BgmVolume;
        /// <summary>SEボリューム</summary>
        private int							m_SeVolume;
        /// <summary>ボイスボリューム</summary>
        private int							m_VoiceVolume;
        /// <summary>各種フラグ</summary>
        private int							m_Flag;
        // 武将一覧　ソート状態
        private int                         m_SortSamurai;
        // 武器一覧　ソート状態
        private int                         m_SortWeapon;
        // そるほど一覧　ソート状態
        private int                         m_SortRune;
        // 武将一覧素材　ソート状態
        private int                         m_SortSamuraiMaterial;
        // 武将一覧素材リスト　ソート状態
        private int                         m_SortSamuraiMaterialList;
        // 武将一覧進化選択リスト　ソート状態
        private int                         m_SortSamuraiChoiceSelectList;
        // 武器一覧素材　ソート状態
        private int                         m_SortWeaponMaterial;
        // 武器一覧ドリル　ソート状態
        private int                         m_SortWeaponDrill;
        // 武器一覧進化選択リスト　ソート状態
        private int                         m_SortWeaponChoiceSelectList;
        // オートバトルコマンド
        private int                         m_AutoBattleCommand;
        // オートバトルコマンド(ウェーブ)
        private int                         m_AutoBattleCommandWave;
        
        /// <summary>
        /// Each setting is read with a default for a missing key: volumes start at VolumeMax, the
        /// flags at FlagDefault, and sort and auto-battle states at 0. FlagDefault sets each of the
        /// low eight bits, so every flag numbered 0 to 7 reads as on.
        /// </summary>
        public cPlayerOption()
        {
            m_BgmVolume		= PlayerPrefs.GetInt("OPTION_BGM_VOL", VolumeMax);
            m_SeVolume		= PlayerPrefs.GetInt("OPTION_SE_VOL", VolumeMax);
            m_VoiceVolume	= PlayerPrefs.GetInt("OPTION_VOICE_VOL", VolumeMax);
            m_Flag			= PlayerPrefs.GetInt("OPTION_FLAG", FlagDefault);

            m_SortSamurai					= PlayerPrefs.GetInt("OPTION_SORT_SAMURAI", 0);
            m_SortWeapon					= PlayerPrefs.GetInt("OPTION_SORT_WEAPON", 0);
            m_SortRune						= PlayerPrefs.GetInt("OPTION_SORT_RUNE", 0);
            
            m_SortSamuraiMaterial			= PlayerPrefs.GetInt("OPTION_SORT_SAMURAI_MATERIAL", 0);
            m_SortSamuraiMaterialList		= PlayerPrefs.GetInt("OPTION_SORT_SAMURAI_MATERIAL_LIST", 0);
			m_SortSamuraiChoiceSelectList	= PlayerPrefs.GetInt("OPTION_SORT_SAMURAI_CHOICE_SELECT_LIST", 0);

            m_SortWeaponMaterial			= PlayerPrefs.GetInt("OPTION_SORT_WEAPON_MATERIAL", 0);
            m_SortWeaponDrill				= PlayerPrefs.GetInt("OPTION_SORT_WEAPON_DRILL", 0);
            m_SortWeaponChoiceSelectList	= PlayerPrefs.GetInt("OPTION_SORT_WEAPON_CHOICE_SELECT_LIST", 0);
            m_AutoBattleCommand				= PlayerPrefs.GetInt("OptionAutoBattleCommand", 0);
            m_AutoBattleCommandWave			= PlayerPrefs.GetInt("OptionAutoBattleCommandWave", 0);

            // 設定の内のいくつかのパラメーターは静的オブジェクトに事前伝達
            cSceneControllerBattleMain.EnableParticle = GetFlag(ePlayerOptionFlag.BattleEffect);
        }

        /// <summary>システム設定のボリュームを初期化</summary>
        public static void Initialize()
        {
            // With a game manager running, the live option object is reset so the change also
            // reaches sound and display. Without one, only the stored volume and flag keys are
            // overwritten, and the sort states stay as they were.
            if (cGameManager.GetInstance() != null)
            {
                cPlayerOption option = cGameManager.GetInstance().ParamManager.Option;

                option.Reset();
            }
            else
            {
                // システム設定の初期化
                PlayerPrefs.SetInt("OPTION_BGM_VOL", VolumeMax);
                PlayerPrefs.SetInt("OPTION_SE_VOL", VolumeMax);
                PlayerPrefs.SetInt("OPTION_VOICE_VOL", VolumeMax);
                PlayerPrefs.SetInt("OPTION_FLAG", FlagDefault);
            }
        }

        /// <summary>
        /// Only the three volumes and the flag word return to their defaults. The sort and
        /// auto-battle states keep their current values but are saved again along with the rest.
        /// </summary>
        public void Reset()
        {
            m_BgmVolume = VolumeMax;
            m_SeVolume = VolumeMax;
            m_VoiceVolume = VolumeMax;
            m_Flag = FlagDefault;

            Save();
            Apply();
        }

        /// <summary>システム設定の値をセーブ</summary>
        public void Save()
        {
            // システム設定の保存
            PlayerPrefs.SetInt("OPTION_BGM_VOL", m_BgmVolume);
            PlayerPrefs.SetInt("OPTION_SE_VOL", m_SeVolume);
            PlayerPrefs.SetInt("OPTION_VOICE_VOL", m_VoiceVolume);
            PlayerPrefs.SetInt("OPTION_FLAG", m_Flag);
            PlayerPrefs.SetInt("OPTION_SORT_SAMURAI", m_SortSamurai);
            PlayerPrefs.SetInt("OPTION_SORT_WEAPON", m_SortWeapon);

            PlayerPrefs.SetInt("OPTION_SORT_SAMURAI_MATERIAL", m_SortSamuraiMaterial);
            PlayerPrefs.SetInt("OPTION_SORT_SAMURAI_MATERIAL_LIST", m_SortSamuraiMaterialList);
            PlayerPrefs.SetInt("OPTION_SORT_SAMURAI_CHOICE_SELECT_LIST", m_SortSamuraiChoiceSelectList);

            PlayerPrefs.SetInt("OPTION_SORT_WEAPON_MATERIAL", m_SortWeaponMaterial);
            PlayerPrefs.SetInt("OPTION_SORT_WEAPON_DRILL", m_SortWeaponDrill);
            PlayerPrefs.SetInt("OPTION_SORT_WEAPON_CHOICE_SELECT_LIST", m_SortWeaponChoiceSelectList);
            PlayerPrefs.SetInt("OPTION_SORT_RUNE", m_SortRune);
            PlayerPrefs.SetInt("OptionAutoBattleCommand", m_AutoBattleCommand);
            PlayerPrefs.SetInt("OptionAutoBattleCommandWave", m_AutoBattleCommandWave);
        }

        /// <summary>設定を反映</summary>
        public void Apply()
        {
            // BGMの音量設定
            cSoundManager sm			= cSoundManager.GetInstance();
            // Volumes run from VolumeMin 0 to VolumeMax 10 and are scaled by 0.1, so a stored 7
            // becomes 0.7 and 10 becomes 1.0. No clamping is done here, so a value outside that
            // range passes through scaled.
            sm.BGMVolume				= (float)m_BgmVolume * 0.1f;
            sm.SEVolume					= (float)m_SeVolume * 0.1f;
            sm.VoiceVolume				= (float)m_VoiceVolume * 0.1f;

            // 設定の内のいくつかのパラメーターは静的オブジェクトに事前伝達
            cSceneControllerBattleMain.EnableParticle	= GetFlag(ePlayerOptionFlag.BattleEffect);

            // ChangeResolution is called with the HighResolution bit of the flag word each time
            // Apply runs, whether or not that bit changed.
            cGameManager.GetInstance().ChangeResolution(GetFlag(ePlayerOptionFlag.HighResolution));
        }
		
        /// <summary>パラメータ更新</summary>
        public void Update(Network.cOptionParam param)
        {
            // Server values replace the local volumes directly; after SetFlag, Save persists them
            // and Apply pushes them to sound and display.
            m_BgmVolume					= param.BgmVol;
            m_SeVolume					= param.SeVol;
            m_VoiceVolume				= param.VoiceVol;

            // Only bit 0 of PushFlag is read; the other flags keep their local values.
            bool bit					= 0 != (param.PushFlag & 1);
            SetFlag(ePlayerOptionFlag.Push1, bit);

            Save();
            Apply();
        }
		
		// パラメータ取得
        public Network.cOptionParam GetParam()
        {
            Network.cOptionParam param	= new Network.cOptionParam();
            // The byte casts keep only the low eight bits. Volumes in the 0 to 10 range pass
            // unchanged, and PushFlag carries every flag bit from 0 to 7, while Update reads back
            // only bit 0.
            param.BgmVol				= (byte)m_BgmVolume;
            param.SeVol					= (byte)m_SeVolume;
            param.VoiceVol				= (byte)m_VoiceVolume;
            param.PushFlag				= (byte)m_Flag;
            return param;
        }

        /// <summary>BGMボリューム</summary>
        public int BgmVolume
        {
            // The setter stores the value as given: it is not clamped, and it is neither saved nor
            // applied until Save and Apply run.
            set
            {
                m_BgmVolume = value;
            }
            get
            {
                return m_BgmVolume;
            }
        }

        /// <summary>SEボリューム</summary>
        public int SeVolume
        {
            set
            {
                m_SeVolume = value;
            }
            get
            {
                return m_SeVolume;
            }
        }

        /// <summary>ボイスボリューム</summary>
        public int VoiceVolume
        {
            set
            {
                m_VoiceVolume = value;
            }
            get
            {
                return m_VoiceVolume;
            }
        }

        /// <summary>各種フラグ設定</summary>
        public void SetFlag(ePlayerOptionFlag id, bool sw)
        {
            // The flag id is a bit position, so id 3 gives mask 0x08. Setting ORs the mask in and
            // clearing ANDs with its complement, leaving the other bits untouched.
            int bit = (1 << (int)id);

            if (sw)
            {
                m_Flag |= bit;
            }
            else
            {
                m_Flag &= ~bit;
            }

            // BattleEffect is mirrored into the battle scene's static particle switch at once, so
            // it takes effect without waiting for Apply. Other flags only change the flag word.
            switch (id)
            {
                case ePlayerOptionFlag.BattleEffect:
				cSceneControllerBattleMain.EnableParticle = sw;					
				break;
            }
        }

        /// <summary>各種フラグ設定</summary>
        public bool GetFlag(ePlayerOptionFlag id)
        {
            // Returns true when the bit at position id is set; with the default 0xff, ids 0 to 7
            // all read true.
            int bit = (1 << (int)id);
            return (0 != (m_Flag & bit));
        }

        // ソート実装
        public int SortSamurai
        {
            // Sort states are kept only in memory here and reach PlayerPrefs when Save runs.
            get { return m_SortSamurai; }
            set { m_SortSamurai = value; }
        }

        public int SortSamuraiMaterial    
        {
            get { return m_SortSamuraiMaterial; }
            set { m_SortSamuraiMaterial = value; }
        }
        public int SortSamuraiMaterialList
        {
            get { return m_SortSamuraiMaterialList; }
            set { m_SortSamuraiMaterialList = value; }
        }
        
		public int SortSamuraiChoiceSelectList
        {
            get { return m_SortSamuraiChoiceSelectList; }
            set { m_SortSamuraiChoiceSelectList = value; }
        }

        public int SortWeapon
        {
            get { return m_SortWeapon; }
            set { m_SortWeapon = value; }
        }

        public int SortWeaponMaterial
        {
            get { return m_SortWeaponMaterial; }
            set { m_SortWeaponMaterial = value; }
        }
        public int SortWeaponDrill
        {
            get { return m_SortWeaponDrill; }
            set { m_SortWeaponDrill = value; }
        }

        public int SortRune
        {
            get { return m_SortRune; }
            set { m_SortRune = value; }
        }
        /// <summary>
        /// Backs the weapon choice-select list sort state, which is saved under
        /// OPTION_SORT_WEAPON_CHOICE_SELECT_LIST.
        /// </summary>
        public int SortWeaponChoiceSelect
        {
            get { return m_SortWeaponChoiceSelectList; }
            set { m_SortWeaponChoiceSelectList = value; }
        }

        /// <summary>
        /// The auto-battle settings are plain ints that Save writes and the constructor reads back;
        /// Reset leaves them unchanged.
        /// </summary>
        public int AutoBattleCommand
        {
            get { return m_AutoBattleCommand; }
            set { m_AutoBattleCommand = value; }
        }
        public int AutoBattleCommandWave
        {
            get { return m_AutoBattleCommandWave; }
            set { m_AutoBattleCommandWave = value; }
        }
    }
}
