/*
 * Loads the game's master parameter tables and holds the session state that many screens share.
 * The load coroutine reads every binary table under the "Param/" path into enum-indexed arrays and
 * helper objects, then exposes them through getters and properties. initialize starts the
 * coroutine. It waits for the reader, runs all table loaders in a fixed order under a lock, and
 * then sets IsLoadFinished; until then the table arrays are null. The constructor registers
 * handlers with the static cNetworkRequest notice dispatcher, and these update missions, intimacy,
 * campaign and gacha display state as server notices arrive. Field, tower and quest-sequence data
 * are loaded or switched on demand by later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using Samurai.App.Home;
using Samurai.App.Battle;

namespace Samurai.App {

	/// <summary>
	/// [ゲームマネージャー]
	/// ゲーム内で使用するパラメータのマネージャ。
	/// </summary>
	public class cGameParamManager
	{
	
		/// <summary>
		/// Created in the constructor and filled by cExpTable.loadExpData during the load
		/// coroutine, so it exists before loading but holds no data until then.
		/// </summary>
		private cExpTable						m_ExpTable;									///< [経験値テーブル class]
		/// <summary>
		/// Constructed with this manager as its argument, so the server object can reach the
		/// manager's tables.
		/// </summary>
		private cGameServer						m_GameServer;									///< [ゲームサーバー class]
		private cPlayer							m_Player;										///< [プレイヤー class]
		private cPlayerOption					m_Option;										///< [プレイヤーオプション class]
		private cOfficialInfomation				m_Infomation;									///< [お知らせ class]
		private cKunoichiData[]					m_KunoichiData;								///< [くのいちリスト class]
		private cSamuraiData[]					m_SamuraiData;								///< [侍データ class]
		private cCommandActionData[]			m_CommandActionData;							///< [コマンドアクション class]
		private cKunoichiSkillData[]			m_KunoichiSkillData;							///< [くのいちスキル class]
		private cKunoichiCommandData[]			m_KunoichiCommandData;						///< [くのいちコマンド class]
		private cKunoichiGradeData[]			m_KunoichiGradeData;							///< [くのいちグレード class]
		private cIntimateData[]					m_IntimateData;								///< [亲密度データ class]
		private cSamuraiSkillData[]				m_SamuraiSkillData;							///< [侍スキル class]
		private cLeaderSkillData[]				m_LeaderSkillData;							///< [リーダースキル class]
		private cEnemyData[]					m_EnemyData;									///< [敵データ class]
		private cEnemyActionData[]				m_EnemyActionData;							///< [敵アクション class]
		private cEnemySkillData[]				m_EnemySkillData;								///< [敵スキル class]
		private cEnemyFigureData[]				m_EnemyFigureData;							///< [敵姿テーブル class]
		private cBattleStatusData[]				m_BattleStatusData;							///< [バトル状態 class]
		private cSkillEffectData[]				m_SkillEffectData;							///< [スキル効果 class]
		private cEnemyThinkData[]				m_EnemyThinkData;								///< [敵思考 class]
		/// <summary>
		/// Fixed table of 1000 slots indexed by enemy think ID; each slot collects every
		/// cEnemyThinkData row that carries that ID, filled while the think file is read.
		/// </summary>
		private cEnemyThinkPatternData[]		m_EnemyThinkPatternData;						///< [敵思考パターン class]
		/// <summary>
		/// Stays null until loadBattleDemoData creates it inside the load coroutine.
		/// </summary>
		private cBattleDemoData					m_BattleDemoData;								///< [バトルデモ]
		/// <summary>
		/// Relative folder handed to cBinaryReader.loadAll; every table name opened during load is
		/// resolved under it.
		/// </summary>
		private string							m_Path;										///< [パラメータパス]
		private string							m_QuestPath;									///< [クエストパラメータパス]
		private cBinaryReader					m_Reader;										///< [パラメータ読み込み class]
		/// <summary>
		/// Set from outside before a battle; this class never assigns it, so it is null until a
		/// caller does.
		/// </summary>
		private cDeck							m_EnemyDeck;									///< [敵デッキデータ]
		private cGemPool						m_EnemyGemPool;								///< [敵ルーンプールデータ]
		/// <summary>
		/// Paired with m_FieldData: checkFieldData treats the field as valid only while
		/// m_FieldData.ID equals this value.
		/// </summary>
		private int								m_FieldID;									///< [フィールドID]
		private eQuestDifficulty				m_Difficulty;									///< [クエスト難易度]
		/// <summary>
		/// Replaced by loadFieldData or setFieldData and cleared by the FieldID setter, so a stale
		/// field is never reported for a new ID.
		/// </summary>
		private cFieldData						m_FieldData;									///< [フィールドデータ]
		private cContinuousFieldData			m_ContinuousFieldData;						///< [連続フィールド情報のバックアップ]
		private eBoostItem						m_BoostItem;									///< [使用している効果ブーストアイテム]
		private cUIRemembrance					m_UIRemembrance;								///< [画面遷移記憶]
		private cQuestEntryResultParam			m_QuestEntryResult;							///< [クエスト受注結果]
		private cSkillLearnConditionData[]		m_SkillLearnConditionData;					///< [スキル覚える条件データ]
		private cResistanceDamageData[]			m_ResistanceDamageData;						///< [抵抗_ダメージデータ]
		private cResistanceConditionData[]		m_ResistanceConditionData;					///< [抵抗_状態異常データ]
		private cResistanceDownData[]			m_ResistanceDownData;							///< [抵抗_抵抗力低下]
		/// <summary>
		/// Built by loadBattleFormulaData, which reads from the reader at its current state instead
		/// of opening a named table.
		/// </summary>
		private cBattleFormulaCalculator	m_BattleFormulaCaluculator;
		private cBattleStatusTargetData[]		m_BattleStatusTargetData;						///< [バトル状態の発動対象テーブル]
		private cEquipCompData[]				m_EquipCompData;								///< [装備コンプ class]
		private cWeaponData[]					m_WeaponData;									///< [刀データ class]
		private cWeaponProgressItemData[]		m_WeaponProgressItemData;						///< [刀進化素材 class]
		private cBoostItemData[]				m_BoostItemData;								///< [ブーストアイテム class]
		private cMobileItemData[]				m_MobileItemData;								///< [携帯アイテム class]
		private cEquipItemData[]				m_EquipItemData;								///< [服装備アイテム class]
		private cMaterialItemData[]				m_MaterialItemData;							///< [素材アイテム class]
		private cSamuraiPartsData[]				m_SamuraiPartsData;							///< [侍パーツアイテム class]
		private cGachaTicketData[]				m_GachaTicketData;							///< [ガチャ券 class]
		private cEventItemData[]				m_EventItemData;								///< [イベントアイテム class]
		private cCasinoItemData[]				m_CasinoItemData;								///< [カジノアイテム class]
		private cMarkItemData[]					m_MarkItemData;								///< [刻印 class]
		private cKeyItemData[]					m_KeyItemData;								///< [鍵 class]
		private cItemPackItemData[]				m_ItemPackItemData;							///< [アイテムパック class]
		private cBattleCureItemData[]			m_BattleCureItemData;							///< 戦闘中回復用アイテム
		private cSkipTicketData[]				m_SkipTicketData;								///< スキップ券 class
		private cKunoichiSkinItemData[]			m_KunoichiSkinItemData;						///< くのいちスキンアイテム class
		private cSamuraiPartsChangeRate[]		m_SamuraiPartsChangeRate;						///< 侍パーツ変化確率 class
		private cRuneData[]						m_RuneData;									///< ルーン class
		private cRuneEffectData[]				m_RuneEffectData;								///< ルーン効果 class
		private cRuneSubEffectData[]			m_RuneSubEffectData;							///< ルーン効果（サブ） class
		private cRuneSetData[]					m_RuneSetData;								///< ルーンセット class
		private cRuneEffectTypeData[]			m_RuneEffectTypeData;							///< ルーン効果種類 class
		/// <summary>
		/// The nine cDummyItemData fields are not read from the binary tables; loadItemData builds
		/// them from the "DummyItem" path and a fixed name each, after the item file is closed.
		/// </summary>
		private cDummyItemData					m_MoneyItemData;								///< お金 class
		private cDummyItemData					m_GemItemData;									///< ジェム class
		private cDummyItemData					m_PointItemData;								///< ガチャポイント class
		private cDummyItemData					m_MultiContinueItemData;						///< 協力プレイコンティニューアイテム class
		private cDummyItemData					m_PlayerExpItemData;							///< プレイヤー経験値 class
		private cDummyItemData					m_PlayerLifeItemData;							///< プレイヤーAP class
		private cDummyItemData					m_MedalItemData;								///< プレイヤーメダル class
		private cDummyItemData					m_SoulCoinItemData;							///< ソウルコイン class
		private cDummyItemData					m_SkillCoinItemData;							///< スキルコイン class
		private cConstantsSamuraiData			m_ConstantsSamuraiData;						///< 侍定数 class
		private cConstantsSamuraiLevelupData	m_ConstantsSamuraiLevelupData;					///< 侍のレベルアップ経験値定数 class
		private cConstantsSamuraiSkillCoinData	m_ConstantsSamuraiSkillCoinData;				///< 侍のスキルコイン定数 class
		private cConstantsSamuraiTypeMag		m_ConstantsSamuraiTypeMag;						///< 侍タイプの倍率定数 class
		private cConstantsEquipItemData			m_ConstantsEquipItemData;						///< 装備用アイテム定数
		private cConstantsSamuraiSell			m_ConstantsSamuraiSell;						///< 侍売るときの定数
		private cConstantsSamuraiRarityUp		m_ConstantsSamuraiRarityUp;					///< 侍レア度あげるときの定数
		private cConstantsWeapon				m_ConstantsWeapon;								///< 刀の定数
		private cBattleConstantsData			m_BattleConstantsData;							///< バトル定数
		private cBattleConstantsTableData		m_BattleConstantsTableData;						///< バトル定数テーブル
		private cFacilitySpa					m_FacilitySpa;									///< 設備「スパ」
		private cFacilityCasino					m_FacilityCasino;								///< 設備「カジノ」
		private cFacilityTraining				m_FacilityTraining;							///< 設備「トレーニング」
		private cFacilityPharmacy				m_FacilityPharmacy;							///< 設備「調薬師」
		private cFacilitySmith					m_FacilitySmith;								///< 設備「鍛冶師」
		private cFacilityMarket					m_FacilityMarket;								///< 設備「市場」
		private cFacilityMarket					m_FacilityStore;								///< 設備「商店」
		private cFacilityMedalStore				m_FacilityMedalStore;							///< 設備「交換所」
		private cQuestTable						m_QuestTable;									///< クエストデータ
		private cQuestOpenList					m_QuestOpenList;								///< クエストオープンリスト
		private cItemDropQuestTable				m_ItemDropQuestTable;							///< クエスト素材ドロップ
		private cQuestEnvironmentTable			m_QuestEnvironmentTable;						///< クエスト環境テーブル
		private cMission						m_Mission;										///< ミッション
		private cDailyMission					m_DailyMission;									///< デイリーミッション
		private cGameMission					m_GameMission;									///< ゲームミッション
		private cMultiplayFieldData				m_MultiplayFieldData;							///< マルチプレイのフィールド
		private cMultiplayQuestData[]			m_MultiplayQuestData;							///< マルチプレイクエスト
		/// <summary>
		/// Mission notices whose mission did not clear yet; ReCheckMissionClear feeds them back
		/// through CheckMissionClear until they succeed.
		/// </summary>
		private System.Collections.Generic.List<cNoticeParam> m_MissionClearNoticeList;			///< ミッションクリアNoticeリスト
		private cManagementData					m_ManagementData;								///< 管理テーブル
		private cTutorialTable					m_TutorialTable;								///< チュートリアル
		private cUIEnvironmentTable				m_UIEnvironmentTable;							///< UI環境
		private cPvPData						m_PvPData;										///< PvP
		private cTowerListData					m_TowerListData;								///< 塔データリスト
		/// <summary>
		/// Remains null until loadOpenedTowerData finds an opened tower and loads its file.
		/// </summary>
		private cTowerData						m_TowerData;									///< 塔ポータルデータ
		private cTower							m_Tower;										///< プレイヤー自信の塔のプレイ進行状況
		private cSkinData						m_SkinData;										///< スキンデータ
		/// <summary>
		/// Intimacy notices that raise a level are parked here by CheckIntimate; CheckIntimateLvUP
		/// shows their dialogs, applies the new values and empties the list.
		/// </summary>
		private System.Collections.Generic.List<cNoticeParam>	m_IntimateNoticeList;	///< 親密度変更通知リスト
		private cPartsQuestTable				m_PartsQuestTable;								///< パーツクエストを管理するファイル
		private cGachaOperationData				m_GachaOperationData;							///< ガチャ運営管理
		private cGachaTypeData[]				m_GachaTypeData;								///< ガチャ表示
		private cQuestMaterialDrop				m_QuestMaterialDropData;						///< クエストオープン章を素材で解放するもの
		private cMatrixElementTableData[]		m_MatrixElementTableData;						///< 属性相性テーブル
		private cMatrixElement8TableData[]		m_MatrixElement8TableData;					///< 属性8ランク相性テーブル
		private cMatrixWeaponTypeTableData[]	m_MatrixWeaponTypeTableData;					///< 武器種類相性テーブル
		private cMatrixDispSamuraiTypeTableData[] m_MatrixDispSamuraiTypeTableData;			///< タイプ相性テーブル
		private cMatrixBadStatusTableData[]		m_MatrixBadStatusTableData;					///< バッドステータス相性テーブル
		/// <summary>
		/// Raw int table read from the Constants file; the kunoichi properties read positions 0, 1,
		/// 2, 4, 5 and 7 of it, so the table must hold at least eight entries.
		/// </summary>
		private	int[]							m_ConstantsKunoichi;							///< くのいち関係定数
		private	int								m_AddSamuraiSlotByGem;							///< 侍枠に入る侍の数
		private	int								m_AddWeaponSlotByGem;							///< 武器枠に入る武器の数
		private	int								m_AddItemSlotByGem;							///< アイテム枠に入るアイテムの数
		private int								m_SamuraiSlotMax;								///< 持てる最大の侍枠数
		private int								m_WeaponSlotMax;								///< 持てる最大の武器枠数
		private int								m_ItemSlotMax;								///< 持てる最大のアイテム枠数
		/// <summary>
		/// Zero means the count has not been read yet; TipsCount parses it from the text table on
		/// first use and caches it.
		/// </summary>
		private	int								m_TipsCount;									///< Tips総数
		private int								m_DeckMax;										///< デッキ最大数
		private int								m_PvpAttackDeckMax;							///< PVP攻撃側デッキ最大数
		private int								m_PvpDefenceDeckMax;							///< PVP防衛側デッキ最大数
		private	int								m_DeckSamuraiMax;								///< デッキに入る侍の最大数
		private	int								m_GiftBoxMax;									///< プレゼントボックスが持てる最大数
		private	eQuestDifficulty				m_DifficultyLimit;								///< プレイ可能な難易度
		private	int								m_MoneyExchangeRate;							///< ルーン交換に必要なお金の倍率
		private	int								m_ApLimit;										///< 自動回復が起こるAP量
		private	int								m_ApRecoverSec;								///< 1AP回復するまでにかかる時間(秒)
		private	int								m_TowerHandiInterval;							///< 塔のボスハンデの間隔
		private	int								m_TowerHandiLimit;								///< 塔のハンデの緩和回数
		/// <summary>
		/// True only while the load coroutine is running; IsLoadFinished becomes true afterwards
		/// and is never reset by this class.
		/// </summary>
		private bool							m_IsLoading;									///< パラメータ読み込み中
		private bool							m_IsLoadFinished;								///< パラメータ読み込みを終えたか
		private System.Random					m_Random;										///< 乱数
		/// <summary>
		/// Set by CheckCampainFlagUpdate from CampaignFlagUpdate notices and reset to false by
		/// InitCampaignFlag when the campaign-off callback fires.
		/// </summary>
		private bool							m_GemBuyCampain;								///< ジェムキャンペーンを購入時に適用するか
		/// <summary>
		/// Null until the first GachaButtonUpdate notice arrives, then either a file name or an
		/// empty string; callers should treat both null and empty as no image.
		/// </summary>
		private string							m_GachaButtonImage;								///< ガチャボタンの上に表示する画像名  
		private string							m_GachaBalloonImage;							///< ガチャボタン側面に表示する画像名  

		/// <summary>
		/// [コンストラクタ]
		/// </summary>
		public cGameParamManager()
		{
			// Both paths are relative; m_Path is the folder read by the load coroutine,
			// m_QuestPath is only exposed through QuestPath.
			m_Path						= "Param/";
			m_QuestPath					= "Quest/";
			// Runs first because createXorMask asks cNetworkManager for the device ID, so the
			// network manager singleton must exist before this manager is constructed.
			this.setupXorMask();
			m_ExpTable					= new cExpTable();
			m_Player					= new cPlayer();
			m_Option					= new cPlayerOption();
			m_Infomation				= new cOfficialInfomation();
			// The game server receives this instance, so it is created after the player and option
			// objects it may read.
			m_GameServer				= new cGameServer(this);
			m_FacilitySpa				= new cFacilitySpa();
			m_FacilityCasino			= new cFacilityCasino();
			m_FacilityTraining			= new cFacilityTraining();
			m_FacilityPharmacy			= new cFacilityPharmacy();
			m_FacilitySmith				= new cFacilitySmith();
			// Market and Store share cFacilityMarket; the boolean given to the constructor is the
			// only thing that tells the two instances apart.
			m_FacilityMarket			= new cFacilityMarket(true);
			m_FacilityStore				= new cFacilityMarket(false);
			m_FacilityMedalStore		= new cFacilityMedalStore();
			m_QuestTable				= new cQuestTable();
			m_QuestOpenList				= new cQuestOpenList();
			m_ItemDropQuestTable		= new cItemDropQuestTable();
			m_QuestEnvironmentTable		= new cQuestEnvironmentTable();
			m_Mission					= new cMission();
			m_DailyMission				= new cDailyMission();
			m_GameMission				= new cGameMission();
			m_MultiplayFieldData		= new cMultiplayFieldData();
			// Starting with an empty array lets getMultiplayQuestDataCount return 0 and
			// getMultiplayQuestData return null before the multiplayer table has been loaded.
			m_MultiplayQuestData		= new cMultiplayQuestData[0];
			m_MissionClearNoticeList	= new System.Collections.Generic.List<cNoticeParam>();
			m_ManagementData			= new cManagementData();
			m_TutorialTable				= new cTutorialTable();
			m_UIEnvironmentTable		= new cUIEnvironmentTable();
			m_UIRemembrance				= new cUIRemembrance();
			m_QuestEntryResult			= new cQuestEntryResultParam();
			m_PvPData					= new cPvPData();
			m_TowerListData				= new cTowerListData();
			// Tower portal data is per opened tower, so it is left null here and filled only by
			// loadOpenedTowerData.
			m_TowerData					= null;
			m_Tower						= new cTower();
			m_SkinData					= new cSkinData();
			m_IntimateNoticeList		= new System.Collections.Generic.List<cNoticeParam>();
			m_PartsQuestTable			= new cPartsQuestTable();
			m_GachaOperationData		= new cGachaOperationData();
			m_QuestMaterialDropData		= new cQuestMaterialDrop();
			// Field ID 0 with no field data means checkFieldData reports false until a field is
			// loaded.
			m_FieldID					= 0;
			m_Difficulty				= eQuestDifficulty.Normal;
			// Default-seeded System.Random exposed through the Random property; it is separate
			// from UnityEngine.Random, which the mask and tips code use.
			m_Random					= new System.Random();
			
			// クエストオープン通知の登録
			this.AddNoticeCallback(m_QuestOpenList.CheckNotice);

			// ミッションの通知
			this.AddNoticeCallback(CheckMissionClear);

			// 親密度の通知
			this.AddNoticeCallback(CheckIntimate);

			// ジェムキャンペーンの通知
			this.AddNoticeCallback(CheckCampainFlagUpdate);

			// ガチャボタンの通知
			this.AddNoticeCallback(CheckGachaButtonUpdate);

			// ガチャ吹き出しの通知
			this.AddNoticeCallback(CheckGachaBalloonUpdate);

			// ジェムキャンペーンの終了通知
			this.AddCampaignOffNoticeCallback(InitCampaignFlag);
		}

		/// <summary>
		/// [デストラクタ]
		/// </summary>
		~cGameParamManager()
		{
			// クエストオープン通知の解除
			this.RemoveNoticeCallback(m_QuestOpenList.CheckNotice);

			// ミッションの通知の解除
			this.RemoveNoticeCallback(CheckMissionClear);

			// 親密度の通知
			this.RemoveNoticeCallback(CheckIntimate);

			// ジェムキャンペーンの通知の解除
			this.RemoveNoticeCallback(CheckCampainFlagUpdate);

			// ガチャボタンの通知の解除
			this.RemoveNoticeCallback(CheckGachaButtonUpdate);

			// ガチャ吹き出しの通知
			this.RemoveNoticeCallback(CheckGachaBalloonUpdate);

			// ジェムキャンペーンの終了通知の解除
			this.AddCampaignOffNoticeCallback(null);

			// After the notice handlers are unregistered, the finalizer drops references to the
			// loaded tables and helper objects. Because the campaign-off callback is a single slot
			// assigned in AddCampaignOffNoticeCallback, passing null above clears whichever
			// handler is stored there at that moment.
			m_KunoichiData				= null;
			m_SamuraiData				= null;
			m_CommandActionData			= null;
			m_KunoichiSkillData			= null;
			m_KunoichiCommandData		= null;
			m_KunoichiGradeData			= null;
			m_IntimateData				= null;
			m_SamuraiSkillData			= null;
			m_LeaderSkillData			= null;
			m_EnemyData					= null;
			m_EnemyActionData			= null;
			m_BattleStatusData			= null;
			m_SkillEffectData			= null;
			m_EnemyThinkData			= null;
			m_EquipCompData				= null;
			m_WeaponData				= null;
			m_BoostItemData				= null;
			m_MobileItemData			= null;
			m_EquipItemData				= null;
			m_MaterialItemData			= null;
			m_SamuraiPartsData			= null;
			m_GachaTicketData			= null;
			m_EventItemData				= null;
			m_CasinoItemData			= null;
			m_MarkItemData				= null;
			m_KeyItemData				= null;
			m_ItemPackItemData			= null;
			m_BattleCureItemData		= null;
			m_SkillLearnConditionData	= null;
			m_ResistanceDamageData		= null;
			m_ResistanceConditionData	= null;
			m_ResistanceDownData		= null;
			m_BattleFormulaCaluculator	= null;
			m_BattleStatusTargetData	= null;
			m_ConstantsSamuraiData		= null;
			m_ConstantsSamuraiLevelupData=null;
			m_ConstantsSamuraiTypeMag	= null;
			m_BattleConstantsData		= null;
			m_FacilitySpa				= null;
			m_FacilityCasino			= null;
			m_FacilityTraining			= null;
			m_FacilityPharmacy			= null;
			m_FacilitySmith				= null;
			m_FacilityMarket			= null;
			m_FacilityStore				= null;
			m_FacilityMedalStore		= null;
			m_QuestTable				= null;
			m_QuestOpenList				= null;
			m_ItemDropQuestTable		= null;
			m_QuestEnvironmentTable		= null;
			m_Mission					= null;
			m_DailyMission				= null;
			m_GameMission				= null;
			m_MultiplayFieldData		= null;
			m_MultiplayQuestData		= null;
			m_ManagementData			= null;
			m_UIEnvironmentTable		= null;
			m_UIRemembrance				= null;
			m_QuestEntryResult			= null;
			m_PvPData					= null;
			m_TowerListData				= null;	
			m_TowerData					= null;
			m_Tower						= null;
			m_SkinData					= null;
			m_Random					= null;
			m_PartsQuestTable			= null;
			m_GachaOperationData		= null;
			m_GachaTypeData				= null;
		}

		/// <summary>
		/// デバイスIDを利用したマスク値を作る
		/// </summary>
		private int createXorMask()
		{
			// The device ID string comes from the network manager singleton and is the only
			// non-random input to the mask.
			string strMaskSource = cNetworkManager.GetInstance().DeviceID;
			// Only the first four ASCII bytes matter; any character outside ASCII becomes the
			// encoder's replacement byte.
			byte []maskSourceData = System.Text.Encoding.ASCII.GetBytes(strMaskSource);
			int maskSourceDataSize = maskSourceData.Length;
			int xormask = 0;
			// Four passes build a 32-bit value one byte at a time; shifting left by 8 before each
			// OR puts the first device byte in the highest 8 bits.
			for(int i = 0;i < 4;i++)
			{
				xormask <<= 8;
				// IDs shorter than four bytes are padded with 'A' (65), so an empty device ID
				// still yields four bytes. Example: "ab" gives bytes 97, 98, 65, 65.
				int n = (i < maskSourceDataSize)?((int)maskSourceData[i]):(int)'A';
				// Each byte gets a random offset from -32 to 31 and is masked to 8 bits, so
				// underflow wraps. Example: bytes 97, 98, 65, 65 with offsets +3, -1, 0, +5 give
				// 100, 97, 65, 70, which makes the mask 0x64614146.
				xormask |= ((n + UnityEngine.Random.Range(-32,32)) & 0xFF);
			}
			return xormask;
		}

		/// <summary>
		/// 各クラスにマスク値を登録する
		/// </summary>
		private void setupXorMask()
		{
			// Every call draws new random offsets, so each class gets its own mask even though
			// they share a device ID, and the masks differ each time a manager is constructed.
			Common.cSamuraiParam.XorMask = createXorMask();
			cSamurai.XorMask = createXorMask();
			cSamuraiCommand.XorMask = createXorMask();
			cWeapon.XorMask = createXorMask();
			cKunoichi.XorMask = createXorMask();
			cEnemyData.XorMask = createXorMask();
			cEnemy.XorMask = createXorMask();
			cQuestInfomation.XorMask = createXorMask();
		}

		/// <summary>
		/// [ゲームサーバーを取得する]
		/// </summary>
		public cGameServer GameServer{
			// Created in the constructor, so this is available before parameter loading finishes.
			get{ return m_GameServer;	}
		}

		/// <summary>
		/// [経験値テーブルを取得する]
		/// </summary>
		public cExpTable ExpTable{
			get{ return m_ExpTable;}
		}

		/// <summary>
		/// [バトルフォーミュラ計算する]
		/// </summary>
		public cBattleFormulaCalculator BattleFormulaCalculator
		{
			// Null until loadBattleFormulaData runs inside the load coroutine.
			get{ return m_BattleFormulaCaluculator;}
		}

		/// <summary>
		/// [ユニットリストタイプを取得、設定する]
		/// </summary>
		public cPrefabControllerHomeUIUnitList.eSelectType UnitSelectType { get; set;}

		/// <summary>
		/// [武器リストタイプを取得、設定する]
		/// </summary>
		public cPrefabControllerHomeUIWeaponList.eSelectType WeaponSelectType { get; set;}

		/// <summary>
		/// [くのいちデータを取得する]
		/// </summary>
		/// <param name="id">くのいちID</param>
		public cKunoichiData getKunoichiData(eKunoichi id){
			// Loaders store row i at index i cast to the enum, so an enum value is a row position.
			// An ID outside the table throws IndexOutOfRangeException, and calling before load
			// finishes throws because the array is still null. The other enum-indexed getters
			// below share this rule.
			return m_KunoichiData[(int)id];	
		}

		/// <summary>
		/// [侍データを取得する]
		/// </summary>
		/// <param name="id">侍ID</param>
		public cSamuraiData getSamuraiData(eSamurai id){
			// Also used by loadSwitchActorData and CheckIntimate, so the samurai table must be
			// loaded before either runs.
			return m_SamuraiData[(int)id];	
		}

		/// <summary>
		/// [条件に合う侍データを取得する]
		/// </summary>
		/// <param name="findFunc">検索条件</param>
		public cSamuraiData[] findSamuraiDatas(Func<cSamuraiData, bool> findFunc)
		{
			// Returns a new filtered array on each call, so callers may keep or change it; the
			// samurai table must already be loaded, since Where rejects a null source.
			return ((IEnumerable<cSamuraiData>)m_SamuraiData).Where(x => findFunc(x)).ToArray();
		}

		/// <summary>
		/// [クエストコンプ時に攻略される侍データを取得する]
		/// </summary>
		/// <param name="questId">クエストID</param>
		public cSamuraiData getSamuraiDataFromQuest(int questId){
			// Unlike the indexed getters, this one tolerates an unloaded table and returns null;
			// otherwise it returns the first samurai, in table order, whose quest data accepts the
			// quest ID.
			if(m_SamuraiData != null){
				foreach(cSamuraiData samurai in m_SamuraiData){
					if(samurai.QuestData != null && samurai.QuestData.checkQuest(questId)){
						return samurai;
					}
				}
			}
		
			return null;
		}

		/// <summary>
		/// バトルデモデータを取得する
		/// </summary>
		/// <returns></returns>
		public cBattleDemoData BattleDemoData{
			// Null until loadBattleDemoData has run.
			get{return m_BattleDemoData;}
		}

		/// <summary>
		/// [コマンドアクションを取得する]
		/// </summary>
		/// <param name="id">アクションID</param>
		public cCommandActionData getCommandActionData(eCommandAction id){
			// The index is the eCommandAction value, matching the position each row was loaded at.
			return m_CommandActionData[(int)id];	
		}

		/// <summary>
		/// [侍の覚えるスキルの条件を取得する]
		/// </summary>
		/// <param name="id">ConditionID</param>
		public cSkillLearnConditionData getSkillLearnConditionData(int id){
			// Takes a plain int because loadSkillLearnConditionData loads rows with their position
			// as ID rather than an enum.
			return m_SkillLearnConditionData[id];	
		}
	
		/// <summary>
		/// [くのいちのスキルデータを取得する]
		/// </summary>
		/// <param name="id">くのいちスキルID</param>
		public cKunoichiSkillData getKunoichiSkillData(eKunoichiSkill id){
			return m_KunoichiSkillData[(int)id];	
		}

		/// <summary>
		/// [くのいちのコマンドデータを取得する]
		/// </summary>
		/// <param name="id">くのいちコマンドID</param>
		public cKunoichiCommandData getKunoichiCommandData(eKunoichiCommand id){
			return m_KunoichiCommandData[(int)id];	
		}

		/// <summary>
		/// [くのいちグレードデータを取得する]
		/// </summary>
		/// <param name="kunoichi">くのいち</param>
		public cKunoichiGradeData getKunoichiGradeData(cKunoichi kunoichi)
		{
			// Looks for the row whose kunoichi and grade both match the given character; returns
			// null when no row matches instead of throwing.
			int index = cLinqExtention.FindIndex(m_KunoichiGradeData, v => v.Kunoichi == kunoichi.ID && v.Grade == kunoichi.Grade);
			
			if(index == -1)
			{
				return null;
			}
				
			return m_KunoichiGradeData[index];	
		}

		/// <summary>
		/// くのいちの最大グレードを取得する
		/// </summary>
		/// <param name="kunoichi">チェックするくのいち</param>
		/// <returns>最大グレード</returns>
		public int GetGradeMax(cKunoichi kunoichi)
		{
			// Takes the highest grade among rows for this kunoichi; at least one such row must
			// exist, because LINQ Max throws on an empty sequence.
			return m_KunoichiGradeData.Where(x => x.Kunoichi == kunoichi.ID).Select( x => x.Grade).Max();
		}

		/// <summary>
		/// [亲密度データを取得する]
		/// </summary>
		/// <param name="id">亲密度ID</param>
		public cIntimateData getIntimateData(eIntimate id){
			return m_IntimateData[(int)id];	
		}

		/// <summary>
		/// [亲密度データを取得する]
		/// </summary>
		/// <param name="num">亲密度の値</param>
		public cIntimateData getIntimateDataFromNum(uint num)
		{
			
			// Scans rows in table order, skips the None row, and returns the first row whose
			// inclusive min..max range contains num.
			foreach(cIntimateData intimate in m_IntimateData )
			{
				if(intimate.Intimate == eIntimate.None){
					continue;
				}

				if( intimate.IntimateValueMin <= num 
				   && intimate.IntimateValueMax >= num)
				{
						return intimate;
				}
			}
						
			// A value above every range falls back to the last row. Example: with ranges 0-99 and
			// 100-199 as the final rows, num 250 matches none and returns the 100-199 row.
			return m_IntimateData[m_IntimateData.Length-1];
			
		}
	
		/// <summary>
		/// [侍スキルデータを取得する]
		/// </summary>
		/// <param name="id">侍スキルID</param>
		public cSamuraiSkillData getSamuraiSkillData(eSamuraiSkill id){
			// Indexed by eSamuraiSkill, matching the order of the "SamuraiSkill2" table.
			return m_SamuraiSkillData[(int)id];	
		}

		/// <summary>
		/// [リーダースキルデータを取得する]
		/// </summary>
		/// <param name="id">リーダースキルID</param>
		public cLeaderSkillData getLeaderSkillData(eLeaderSkill id){
			return m_LeaderSkillData[(int)id];	
		}

		/// <summary>
		/// [敵データを取得する]
		/// </summary>
		/// <param name="id">敵ID</param>
		public cEnemyData getEnemyData(eEnemy id){
			// Indexed by eEnemy; cEnemyData.Count is set to the same table length during load.
			return m_EnemyData[(int)id];	
		}

		/// <summary>
		/// [敵アクションデータを取得する]
		/// </summary>
		/// <param name="id">アクションID</param>
		public cEnemyActionData getEnemyActionData(eEnemyAction id){
			return m_EnemyActionData[(int)id];	
		}

		/// <summary>
		/// [敵スキルデータを取得する]
		/// </summary>
		/// <param name="id">スキルID</param>
		public cEnemySkillData getEnemySkillData(eEnemySkill id){
			return m_EnemySkillData[(int)id];	
		}

		/// <summary>
		/// [敵姿テーブルデータを取得する]
		/// </summary>
		/// <param name="id">敵姿ID</param>
		public cEnemyFigureData getEnemyFigureData(eEnemyFigure id){
			// Indexed by eEnemyFigure, matching the order of the "EnemyFigure" table.
			return m_EnemyFigureData[(int)id];	
		}

		/// <summary>
		/// [バトル状態データを取得する]
		/// </summary>
		/// <param name="id">ID</param>
		public cBattleStatusData getBattleStatusData(eBattleStatus id){
			return m_BattleStatusData[(int)id];	
		}

		/// <summary>
		/// 発動対象情報を取得
		/// </summary>
		/// <param name="id">ID</param>
		public cBattleStatusTargetData getBattleStatusTargetData(eBattleStatusTarget id){
			// Rows of this table were loaded without an ID argument, so the enum value is purely
			// the file position.
			return m_BattleStatusTargetData[(int)id];	
		}

		/// <summary>
		/// [抵抗_ダメージデータを取得する]
		/// </summary>
		/// <param name="id">ID</param>
		public cResistanceDamageData getResistanceDamageData(eResistanceDamage id){
			return m_ResistanceDamageData[(int)id];	
		}

		/// <summary>
		/// [抵抗_状態異常データを取得する]
		/// </summary>
		/// <param name="id">ID</param>
		public cResistanceConditionData getResistanceConditionData(eResistanceCondition id){
			return m_ResistanceConditionData[(int)id];	
		}
		/// <summary>
		/// [抵抗_抵抗力低下データを取得する]
		/// </summary>
		/// <param name="id">ID</param>
		public cResistanceDownData getResistanceDownData(eResistanceDown id){
			return m_ResistanceDownData[(int)id];	
		}

		/// <summary>
		/// [スキル効果データを取得する]
		/// </summary>
		/// <param name="id">ID</param>
		public cSkillEffectData getSkillEffectData(eSkillEffect id){
			return m_SkillEffectData[(int)id];	
		}

		/// <summary>
		/// [敵思考データを取得する]
		/// </summary>
		/// <param name="id">思考ID</param>
		public cEnemyThinkData getEnemyThinkData(int id){
			// Think rows are kept in file order here; the same rows are also grouped by their own
			// ID in m_EnemyThinkPatternData.
			return m_EnemyThinkData[id];
		}
		
		/// <summary>
		/// [敵思考パターンを取得する]
		/// </summary>
		/// <param name="id">パターンのID</param>
		public cEnemyThinkPatternData getEnemyThinkPatternData(eEnemyThink id){
			// Returns the group of think rows sharing this ID; slots with no rows still hold an
			// empty pattern object, never null.
			return m_EnemyThinkPatternData[(int)id];
		}
		
		/// <summary>
		/// [装備コンプデータを取得する]
		/// </summary>
		/// <param name="id">装備コンプID</param>
		public cEquipCompData getEquipCompData(eEquipComp id){
			return m_EquipCompData[(int)id];	
		}

		/// <summary>
		/// [刀データを取得する]
		/// </summary>
		/// <param name="id">刀ID</param>
		public cWeaponData getWeaponData(eWeapon id){
			return m_WeaponData[(int)id];	
		}

		/// <summary>
		/// [ブーストアイテムデータを取得する]
		/// </summary>
		/// <param name="id">ブーストアイテムID</param>
		public cBoostItemData getBoostItemData(eBoostItem id){
			return m_BoostItemData[(int)id];
		}

		/// <summary>
		/// [携帯アイテムデータを取得する]
		/// </summary>
		/// <param name="id">携帯アイテムID</param>
		public cMobileItemData getMobileItemData(eMobileItem id){
			return m_MobileItemData[(int)id];
		}

		/// <summary>
		/// [服装備アイテムデータを取得する]
		/// </summary>
		/// <param name="id">服装備アイテムID</param>
		public cEquipItemData getEquipItemData(eEquipItem id){
			return m_EquipItemData[(int)id];	
		}

		/// <summary>
		/// [素材アイテムデータを取得する]
		/// </summary>
		/// <param name="id">素材アイテムID</param>
		public cMaterialItemData getMaterialItemData(eMaterialItem id){
			return m_MaterialItemData[(int)id];	
		}

		/// <summary>
		/// [アイテムパックを取得する]
		/// </summary>
		/// <param name="id">アイテムパックID</param>
		public cItemPackItemData getItemPackItemData(uint id){
			// The id is unsigned, so only the upper bound needs checking; any id at or past the
			// table length returns null instead of throwing.
			if(id >= m_ItemPackItemData.Length){ return null; }
			return m_ItemPackItemData[id];	
		}

		/// <summary>
		/// [戦闘中回復アイテムを取得する]
		/// </summary>
		/// <param name="id">戦闘中回復アイテムID</param>
		public cBattleCureItemData getBattleCureItemData(eBattleCure id){
			return m_BattleCureItemData[(int)id];	
		}

		/// <summary>
		/// [スキップ券を取得する]
		/// </summary>
		/// <param name="id">スキップ券ID</param>
		public cSkipTicketData getSkipTicketData(eSkipTicket id){
			return m_SkipTicketData[(int)id];	
		}

		/// <summary>
		/// [くのいちスキンアイテムを取得する]
		/// </summary>
		/// <param name="id">くのいちスキンアイテムID</param>
		public cKunoichiSkinItemData getKunoichiSkinItemData(eKunoichiSkinItem id){
			return m_KunoichiSkinItemData[(int)id];	
		}

		/// <summary>
		/// [侍パーツアイテムデータを取得する]
		/// </summary>
		/// <param name="id">侍パーツアイテムID</param>
		public cSamuraiPartsData getSamuraiPartsData(eSamuraiParts id){
			// Enum lookup; the overload below searches by element instead.
			return m_SamuraiPartsData[(int)id];	
		}

		/// <summary>
		/// [侍パーツデータを取得する]
		/// 引数element属性をもつ侍パーツを返します。
		/// </summary>
		/// <param name="element">属性ID</param>
		public cSamuraiPartsData getSamuraiPartsData(eElement element)
		{
			// Returns the first parts row with the requested element in table order; later rows
			// with the same element are never returned, and null means no match.
			foreach(cSamuraiPartsData parts in m_SamuraiPartsData){
				if(parts.Element == element){
					return parts;
				}
			}
			
			return null;
		}

		/// <summary>
		/// [侍パーツ変化確率を取得する]
		/// </summary>
		/// <param name="parts">侍パーツ</param>
		public cSamuraiPartsChangeRate getSamuraiPartsChangeData(cSamuraiPartsData parts)
		{
			// Matches on both change type and rarity, skipping null rows, and returns null when
			// nothing matches.
			return m_SamuraiPartsChangeRate.FirstOrDefault(x => x != null && x.ChangeType == parts.ChangeType && x.Rare == parts.Rare);
		}

		/// <summary>
		/// [ルーンを取得する]
		/// </summary>
		/// <param name="id">ルーンID</param>
		public cRuneData getRuneData(int id)
		{
			// Rune tables are searched by each row's ID field, not by position, so IDs need not be
			// contiguous; an unknown ID returns null.
			return m_RuneData.FirstOrDefault(x => x.ID == id);	
		}

		/// <summary>
		/// [ルーン効果を取得する]
		/// </summary>
		/// <param name="id">ルーンID</param>
		public cRuneEffectData getRuneEffectData(int id)
		{
			return m_RuneEffectData.FirstOrDefault(x => x.ID == id);	
		}

		/// <summary>
		/// [サブルーン効果を取得する]
		/// </summary>
		/// <param name="id">サブルーンID</param>
		public cRuneSubEffectData getRuneSubEffectData(int id)
		{
			return m_RuneSubEffectData.FirstOrDefault(x => x.ID == id);	
		}

		/// <summary>
		/// [ルーンセットデータを取得する]
		/// </summary>
		/// <returns>ルーンセットデータ</returns>
		public cRuneSetData[] getRuneSetData()
		{
			// Returns the stored array itself, so changes made by a caller affect every later
			// reader.
			return m_RuneSetData;
		}

		/// <summary>
		/// [ルーン効果種類データを取得する]
		/// </summary>
		/// <returns>ルーン効果種類配</returns>
		public cRuneEffectTypeData[] getRuneEffectTypeData()
		{
			return m_RuneEffectTypeData;
		}

		/// <summary>
		/// [ガチャ券データを取得する]
		/// </summary>
		/// <param name="id">ガチャ券ID</param>
		public cGachaTicketData getGachaTicketData(eGachaTicket id){
			return m_GachaTicketData[(int)id];	
		}

		/// <summary>
		/// [イベントアイテムデータを取得する]
		/// </summary>
		/// <param name="id">イベントアイテムID</param>
		public cEventItemData getEventItemData(eEventItem id){
			return  m_EventItemData[(int)id];
		}

		/// <summary>
		/// [カジノアイテムデータを取得する]
		/// </summary>
		/// <param name="id">カジノアイテムID</param>
		public cCasinoItemData getCasinoItemData(eCasinoItem id){
			return  m_CasinoItemData[(int)id];
		}

		/// <summary>
		/// [刻印データを取得する]
		/// </summary>
		/// <param name="id">刻印ID</param>
		public cMarkItemData getMarkItemData(eMarkItem id){
			return  m_MarkItemData[(int)id];
		}

		/// <summary>
		/// [刀進化素材データを取得する]
		/// </summary>
		/// <param name="id">刀進化素材ID</param>
		public cWeaponProgressItemData getWeaponProgressItemData(eWeaponProgressItem id){
			return  m_WeaponProgressItemData[(int)id];
		}

		/// <summary>
		/// [鍵データを取得する]
		/// </summary>
		/// <param name="id">鍵ID</param>
		public cKeyItemData getKeyItemData(eKeyItem id){
			return m_KeyItemData[(int)id];	
		}
		
		/// <summary>
		/// [ダミーお金アイテムデータを取得する]
		/// </summary>
		public iItemData getMoneyItemData(){
			return m_MoneyItemData;	
		}

		/// <summary>
		/// [ダミージェムアイテムデータを取得する]
		/// </summary>
		public iItemData getGemItemData(){
			return m_GemItemData;	
		}
		
		/// <summary>
		/// [ダミーポイントアイテムデータを取得する]
		/// </summary>
		public iItemData getPointItemData(){
			return m_PointItemData;	
		}
		
		/// <summary>
		/// [ダミー協力用コンティニューアイテムデータを取得する]
		/// </summary>
		public iItemData getMultiContinueItemData(){
			return m_MultiContinueItemData;	
		}
		
		/// <summary>
		/// [ダミープレイヤー経験値アイテムデータを取得する]
		/// </summary>
		public iItemData getPlayerExpItemData(){
			return m_PlayerExpItemData;	
		}

		/// <summary>
		/// [ダミープレイヤーAPアイテムデータを取得する]
		/// </summary>
		public iItemData getPlayerLifeItemData(){
			return m_PlayerLifeItemData;	
		}
	
		/// <summary>
		/// [ダミープレイヤーメダルアイテムデータを取得する]
		/// </summary>
		public iItemData getMedalItemData(){
			return m_MedalItemData;	
		}
		
		/// <summary>
		/// [ダミーソウルコインデータを取得する]
		/// </summary>
		public iItemData getSoulCoinItemData(){
			return m_SoulCoinItemData;	
		}
		
		/// <summary>
		/// [ダミースキルコインデータを取得する]
		/// </summary>
		public iItemData getSkillCoinItemData(){
			return m_SkillCoinItemData;	
		}
		
		/// <summary>
		/// [侍定数パラメータを取得する]
		/// </summary>
		public cConstantsSamuraiData ConstantsSamuraiData{
			get{ return m_ConstantsSamuraiData;	}	
		}

		/// <summary>
		/// [侍のスキルコイン定数データを取得する]
		/// </summary>
		public cConstantsSamuraiSkillCoinData ConstantsSamuraiSkillCoinData{
			get{ return m_ConstantsSamuraiSkillCoinData;}
		}

		/// <summary>
		/// 侍のレベルアップ経験値定数
		/// </summary>
		/// <value>定数値</value>
		public cConstantsSamuraiLevelupData ConstantsSamuraiLevelupData{
			get{ return m_ConstantsSamuraiLevelupData; }
		}
		
		/// <summary>
		/// 侍のタイプ倍率定数
		/// </summary>
		public cConstantsSamuraiTypeMag ConstantsSamuraiTypeMag{
			get{ return m_ConstantsSamuraiTypeMag; }
		}
			
		/// <summary>
		/// [バトル定数パラメータを取得する]
		/// </summary>
		public cBattleConstantsData BattleConstantsData{
			get{ return m_BattleConstantsData;	}	
		}

		/// <summary>
		/// バトル定数テーブル
		/// </summary>
		public cBattleConstantsTableData BattleConstantsTableData
		{
			get{ return m_BattleConstantsTableData;}
		}

		/// <summary>
		/// 装備用アイテム定数
		/// </summary>
		public cConstantsEquipItemData ConstantsEquipItemData
		{
			get{ return m_ConstantsEquipItemData; }
		}

		/// <summary>
		/// 侍売るときの定数
		/// </summary>
		public cConstantsSamuraiSell ConstantsSamuraiSell
		{
			get{ return m_ConstantsSamuraiSell; }
		}

		/// <summary>
		/// 侍レア度あげるときの定数
		/// </summary>
		public cConstantsSamuraiRarityUp ConstantsSamuraiRarityUp
		{
			get{ return m_ConstantsSamuraiRarityUp; }
		}

		/// <summary>
		/// 刀の定数
		/// </summary>
		public cConstantsWeapon ConstantsWeapon
		{
			get{ return m_ConstantsWeapon; }
		}

		/// <summary>
		/// アイテム種類数
		/// </summary>
		/// <value>The max count item pack.</value>
		public int MaxCountItemPack
		{
			// LINQ Count on an array equals its length; this needs the item tables loaded.
			get{ return m_ItemPackItemData.Count(); }
		}

		/// <summary>
		/// [ガチャ運営情報取得]
		/// </summary>
		/// <value>ガチャ運営情報</value>
		public cGachaOperationData GachaOperationData
		{
			get{ return m_GachaOperationData;}
		}

		/// <summary>
		/// ガチャ種類データ取得
		/// </summary>
		/// <value>ガチャ種類</value>
		public cGachaTypeData[] GachaTypeData
		{
			get{ return m_GachaTypeData;}
		}

		/// <summary>
		/// ジェム購入キャンペーンがオンかどうか
		/// </summary>
		/// <returns>ジェム購入キャンペーン中か</returns>
		public bool IsOpenGemBuyCampain()
		{
			// Reflects the most recent CampaignFlagUpdate notice, or false after the campaign-off
			// callback.
			return m_GemBuyCampain;
		}

		/// <summary>
		/// [属性相性テーブルデータを取得する]
		/// </summary>
		/// <param name="id">属性相性テーブルID</param>
		public cMatrixElementTableData getMatrixElementTableData(eMatrixElement id){
			// Matrix tables were loaded in file order without IDs, so the eMatrixElement value
			// must follow the file's row order.
			return m_MatrixElementTableData[(int)id];	
		}

		/// <summary>
		/// [属性8ランク相性テーブルデータを取得する]
		/// </summary>
		/// <param name="id">属性8ランク相性テーブルID</param>
		public cMatrixElement8TableData getMatrixElement8TableData(eMatrixElement8 id){
			return m_MatrixElement8TableData[(int)id];	
		}

		/// <summary>
		/// [刀種類相性テーブルデータを取得する]
		/// </summary>
		/// <param name="id">刀種類相性テーブルID</param>
		public cMatrixWeaponTypeTableData getMatrixWeaponTypeTableData(eMatrixWeaponType id){
			return m_MatrixWeaponTypeTableData[(int)id];	
		}

		/// <summary>
		/// [タイプ相性テーブルデータを取得する]
		/// </summary>
		/// <param name="id">タイプ相性テーブルID</param>
		public cMatrixDispSamuraiTypeTableData getMatrixDispSamuraiTypeTableData(eMatrixDispSamuraiType id){
			return m_MatrixDispSamuraiTypeTableData[(int)id];	
		}

		/// <summary>
		/// [バッドステータス相性テーブルデータを取得する]
		/// </summary>
		/// <param name="id">バッドステータス相性テーブルID</param>
		public cMatrixBadStatusTableData getMatrixBadStatusTableData(eMatrixBadStatus id){
			return m_MatrixBadStatusTableData[(int)id];	
		}

		/// <summary>
		/// ガチャボタンに表示する画像名取得
		/// </summary>
		/// <returns>画像名</returns>
		public string GetGachaButtonImage()
		{
			// Null until a GachaButtonUpdate notice arrives, empty when the latest notice carried
			// zero.
			return m_GachaButtonImage;
		}
		
		/// <summary>
		/// ガチャ吹き出しに表示する画像名取得
		/// </summary>
		/// <returns>画像名</returns>
		public string GetGachaBalloonImage()
		{
			return m_GachaBalloonImage;
		}

		/// <summary>
		/// [初期化]
		/// </summary>
		public void initialize(){
			// Starts the load coroutine on the object from cResourceManager.GetMb and returns at
			// once; callers poll IsLoading or IsLoadFinished to know when tables are ready.
			aMb mb = cResourceManager.GetMb();
			mb.StartCoroutine(this.load());
		}
		
		/// <summary>
		/// [パラメータ読み込み]
		/// </summary>
		System.Collections.IEnumerator load(){
			// Raised before any work so callers can tell loading has started; it is cleared only
			// at the very end of the coroutine.
			m_IsLoading = true;
			m_Reader = new cBinaryReader();
			// Requests every table under m_Path at once; the individual loaders later open tables
			// by name from what this loaded.
			m_Reader.loadAll(m_Path);
			// Yields one frame at a time until the reader reports that loading has ended.
			while(m_Reader.IsLoading){ yield return null; }
			// Prepared here, before the loaders run through cThread, so the reader is ready for
			// use outside the coroutine's frame loop.
			m_Reader.threadSafePreparation();
			// The coroutine waits on the object cThread.Start returns, so the lines after this
			// block run only once every loader has finished.
			yield return cThread.Start(delegate{
				// マスター系データが変更されるかもしれないので排他ロック
				lock(m_Reader){
					// Constants come first. Later code relies on static limits such as
					// cItem.CountMax and cFieldData values set here, and the kunoichi properties
					// read m_ConstantsKunoichi.
					this.loadConstantsData();
					// Experience data is read from the same reader while the lock is held.
					m_ExpTable.loadExpData(m_Reader);
					this.loadManagementData();
					this.loadKunoichiData();
					// Samurai rows must be loaded before loadSwitchActorData, which attaches
					// switch-actor models to them through getSamuraiData.
					this.loadSamuraiData();
					this.loadCommandActionData();
					this.loadKunoichiSkillData();
					this.loadKunoichiCommandData();
					this.loadSamuraiSkillData();
					this.loadLeaderSkillData();
					this.loadSkillLearnConditionData();
					this.loadKunoichiGradeData();
					this.loadIntimateData();
					this.loadEnemyData();
					this.loadEnemyActionData();
					this.loadEnemySkillData();
					this.loadEnemyFigureData();
					this.loadBattleStatusData();
					this.loadSkillEffectData();
					// Fills both the flat think table and the 1000-slot pattern table in one pass.
					this.loadEnemyThinkData();
					this.loadBattleDemoData();
					this.loadItemData();
					this.loadEquipCompData();
					this.loadFacilityData();
					// Also attaches the item drop table to m_PartsQuestTable, so the drop table
					// must load in the same call before the parts table is used.
					this.loadQuestTableData();
					this.loadMultiplayQuestData();
					this.loadMissionData();
					this.loadTutorialTableData();
					this.loadUITableData();
					this.loadTowerData();
					this.loadSkinData();
					this.loadGachaTypeData();
					this.loadRuneData();
					this.loadQuestMaterialDropData();
					this.loadResistanceDamageData();
					this.loadResistanceConditionData();
					this.loadResistanceDownData();
					// This loader opens no named table and reads from the reader in whatever state
					// the previous loader left it.
					this.loadBattleFormulaData();
					this.loadBattleStatusTargetData();
					// Placed after the samurai loader on purpose, since it looks up samurai by
					// enum and adds data to them.
					this.loadSwitchActorData();
					this.loadMatrixElementTableData();
					this.loadMatrixElement8TableData();
					this.loadMatrixWeaponTypeTableData();
					this.loadMatrixDispSamuraiTypeTableData();
					this.loadMatrixBadStatusTableData();
					Debug.Log("load finished master data.");
				}
			}, null);
			// Runs after the loader block returns; the PvP deck number is loaded outside the lock.
			m_PvPData.LoadPvPDeckNo();
			// The reader is released and nulled here, so any load* method called after the
			// coroutine ends would fail on a null reader.
			m_Reader.unload();
			m_Reader = null;
			this.setupDebugPlayer();
			m_IsLoading = false;
			// Set last, after the reader is gone, so a true value means every table and the PvP
			// deck number are in place.
			m_IsLoadFinished = true;
		}

		/// <summary>
		/// パラメータを読み込み中
		/// </summary>
		/// <value>true … 読み込み中 / false … 読み込み完了</value>
		public bool IsLoading{
			get{ return m_IsLoading;}
		}


		/// <summary>
		/// パラメータ読み込みを終えたか
		/// </summary>
		/// <value>true … 終わった / false…終わっていない</value>
		public bool IsLoadFinished{
			get{ return m_IsLoadFinished;}
		}

		/// <summary>
		/// [管理テーブルデータを読み込む]
		/// </summary>
		void loadManagementData(){
			// Two tables feed one object: "Management" through load, then "Campaign" through
			// loadCampaign, each opened and closed in turn.
			m_Reader.open("Management");
			m_ManagementData.load(m_Reader);
			m_Reader.close();	
			m_Reader.open("Campaign");
			m_ManagementData.loadCampaign(m_Reader);
			m_Reader.close();	
		}

		/// <summary>
		/// [チュートリアルテーブルデータを読み込む]
		/// </summary>
		void loadTutorialTableData(){
			m_Reader.open("Tutorial");
			m_TutorialTable.load(m_Reader);
			m_Reader.close();	
		}
		
		/// <summary>
		/// [くのいちデータを読み込む]
		/// </summary>
		void loadKunoichiData(){
			m_Reader.open("Kunoichi");
			// Each list table starts with an int row count, followed by that many rows read in
			// order by each row's load.
			int count = m_Reader.getInt();
			// The static count is published before the rows are created, so cKunoichiData code can
			// rely on it during load.
			cKunoichiData.Count = count;
			m_KunoichiData = new cKunoichiData[count];
			for(int i=0;i<count;i++){
				m_KunoichiData[i] = new cKunoichiData();
				// Row i is loaded with ID (eKunoichi)i, which is why getKunoichiData can index the
				// array by enum value.
				m_KunoichiData[i].load((eKunoichi)i,m_Reader);
			}
			m_Reader.close();		
		}
	
		/// <summary>
		/// [侍データを読み込む]
		/// </summary>
		void loadSamuraiData(){
			m_Reader.open("Samurai");
			int count = m_Reader.getInt();
			// cSamuraiData.Count is set to the table size for code that sizes or validates samurai
			// IDs.
			cSamuraiData.Count = count;
			m_SamuraiData = new cSamuraiData[count];
			for(int i=0;i<count;i++){
				m_SamuraiData[i] = new cSamuraiData();
				m_SamuraiData[i].load((eSamurai)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [バトルデモデータを読み込む]
		/// </summary>
		void loadBattleDemoData(){
			// Created fresh on every load, so a second load replaces the previous demo data
			// instead of adding to it.
			m_BattleDemoData = new cBattleDemoData();
			m_Reader.open("BattleDemo");
			m_BattleDemoData.load(m_Reader);
			m_Reader.close();
		}


		/// <summary>
		/// [コマンドアクションテーブルデータを読み込む]
		/// </summary>
		void loadCommandActionData(){
			m_Reader.open("CommandAction");
			int count = m_Reader.getInt();
			m_CommandActionData = new cCommandActionData[count];
			for(int i=0;i<count;i++){
				m_CommandActionData[i] = new cCommandActionData();
				// Row position and eCommandAction value stay aligned because the loop passes i as
				// the ID.
				m_CommandActionData[i].load((eCommandAction)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [侍のスキル覚えるためのテーブルを読み込む]
		/// </summary>
		void loadSkillLearnConditionData(){
			m_Reader.open("SkillLearnConditionOut");
			int count = m_Reader.getInt();
			m_SkillLearnConditionData = new cSkillLearnConditionData[count];
			for(int i=0;i<count;i++){
				m_SkillLearnConditionData[i] = new cSkillLearnConditionData();
				// These rows take the int index as their ID, matching getSkillLearnConditionData's
				// int parameter.
				m_SkillLearnConditionData[i].load(i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [くのいちスキルテーブルデータを読み込む]
		/// </summary>
		void loadKunoichiSkillData(){
			m_Reader.open("KunoichiSkill");
			int count = m_Reader.getInt();
			m_KunoichiSkillData = new cKunoichiSkillData[count];
			for(int i=0;i<count;i++){
				m_KunoichiSkillData[i] = new cKunoichiSkillData();
				m_KunoichiSkillData[i].load((eKunoichiSkill)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [くのいちコマンドテーブルデータを読み込む]
		/// </summary>
		void loadKunoichiCommandData(){
			m_Reader.open("KunoichiCommand");
			int count = m_Reader.getInt();
			m_KunoichiCommandData = new cKunoichiCommandData[count];
			for(int i=0;i<count;i++){
				// Kunoichi command, grade and intimate rows are constructed with a null argument
				// before loading from the reader.
				m_KunoichiCommandData[i] = new cKunoichiCommandData(null);
				m_KunoichiCommandData[i].load((eKunoichiCommand)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [くのいちグレードテーブルデータを読み込む]
		/// </summary>
		void loadKunoichiGradeData(){
			m_Reader.open("KunoichiGrade");
			int count = m_Reader.getInt();
			m_KunoichiGradeData = new cKunoichiGradeData[count];
			for(int i=0;i<count;i++){
				m_KunoichiGradeData[i] = new cKunoichiGradeData(null);
				// Rows are tagged with their position as eKunoichiGrade, while
				// getKunoichiGradeData searches by kunoichi and grade fields instead of position.
				m_KunoichiGradeData[i].load((eKunoichiGrade)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [亲密度テーブルデータを読み込む]
		/// </summary>
		void loadIntimateData(){
			m_Reader.open("Intimate");
			int count = m_Reader.getInt();
			m_IntimateData = new cIntimateData[count];
			for(int i=0;i<count;i++){
				m_IntimateData[i] = new cIntimateData(null);
				// The row order here sets the ranges getIntimateDataFromNum scans, including the
				// last row used as its fallback.
				m_IntimateData[i].load((eIntimate)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [侍スキルテーブルを読み込む]
		/// </summary>
		void loadSamuraiSkillData(){
			// Skill, leader skill and enemy skill tables are read from names ending in "2"; the
			// rest of the loader is the usual count-then-rows pattern.
			m_Reader.open("SamuraiSkill2");
			int count = m_Reader.getInt();
			m_SamuraiSkillData = new cSamuraiSkillData[count];
			for(int i=0;i<count;i++){
				m_SamuraiSkillData[i] = new cSamuraiSkillData();
				m_SamuraiSkillData[i].load((eSamuraiSkill)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [リーダースキルテーブルを読み込む]
		/// </summary>
		void loadLeaderSkillData(){
			m_Reader.open("LeaderSkill2");
			int count = m_Reader.getInt();
			m_LeaderSkillData = new cLeaderSkillData[count];
			for(int i=0;i<count;i++){
				m_LeaderSkillData[i] = new cLeaderSkillData();
				m_LeaderSkillData[i].load((eLeaderSkill)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [敵テーブルを読み込む]
		/// </summary>
		void loadEnemyData(){
			m_Reader.open("Enemy");
			int count = m_Reader.getInt();
			// cEnemyData.Count is published before rows are created, the same way kunoichi and
			// samurai counts are.
			cEnemyData.Count = count;
			m_EnemyData = new cEnemyData[count];
			for(int i=0;i<count;i++){
				m_EnemyData[i] = new cEnemyData();
				m_EnemyData[i].load((eEnemy)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [敵アクションテーブルを読み込む]
		/// </summary>
		void loadEnemyActionData(){
			m_Reader.open("EnemyAction");
			int count = m_Reader.getInt();
			m_EnemyActionData = new cEnemyActionData[count];
			for(int i=0;i<count;i++){
				m_EnemyActionData[i] = new cEnemyActionData();
				m_EnemyActionData[i].load((eEnemyAction)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [敵スキルテーブルを読み込む]
		/// </summary>
		void loadEnemySkillData(){
			m_Reader.open("EnemySkill2");
			int count = m_Reader.getInt();
			m_EnemySkillData = new cEnemySkillData[count];
			for(int i=0;i<count;i++){
				m_EnemySkillData[i] = new cEnemySkillData();
				m_EnemySkillData[i].load((eEnemySkill)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [敵姿テーブルを読み込む]
		/// </summary>
		void loadEnemyFigureData(){
			m_Reader.open("EnemyFigure");
			int count = m_Reader.getInt();
			m_EnemyFigureData = new cEnemyFigureData[count];
			for(int i=0;i<count;i++){
				m_EnemyFigureData[i] = new cEnemyFigureData();
				m_EnemyFigureData[i].load((eEnemyFigure)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [バトル状態テーブルを読み込む]
		/// </summary>
		void loadBattleStatusData(){
			m_Reader.open("BattleStatus");
			int count = m_Reader.getInt();
			m_BattleStatusData = new cBattleStatusData[count];
			for(int i=0;i<count;i++){
				m_BattleStatusData[i] = new cBattleStatusData();
				m_BattleStatusData[i].load((eBattleStatus)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [スキル効果テーブルを読み込む]
		/// </summary>
		void loadSkillEffectData(){
			m_Reader.open("SkillEffect");
			int count = m_Reader.getInt();
			m_SkillEffectData = new cSkillEffectData[count];
			for(int i=0;i<count;i++){
				m_SkillEffectData[i] = new cSkillEffectData();
				m_SkillEffectData[i].load((eSkillEffect)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [敵思考テーブルを読み込む]
		/// </summary>
		void loadEnemyThinkData(){
			m_Reader.open("EnemyThinkOut");
			// This table's count is a 16-bit value, unlike the int counts elsewhere, so reading it
			// with getInt would misalign every row after it.
			int count = m_Reader.getUShort();
			// All 1000 pattern slots are created up front, so lookups of IDs with no rows return
			// an empty pattern; a row whose ID is 1000 or more would fall outside this table.
			m_EnemyThinkPatternData = new cEnemyThinkPatternData[1000];
			for(int j=0;j<m_EnemyThinkPatternData.Length;j++){
				m_EnemyThinkPatternData[j] = new cEnemyThinkPatternData();
			}
			m_EnemyThinkData = new cEnemyThinkData[count];
			for(int i=0;i<count;i++){
				cEnemyThinkData data = new cEnemyThinkData();
				// Each think row is loaded with its file position but grouped by its own ID field,
				// so several rows can share one pattern.
				data.load(i,m_Reader);
				m_EnemyThinkData[i] = data;
				if(data != null){
					// Adds the row to the pattern slot named by its ID; the flat table above keeps
					// the same object at its file position.
					m_EnemyThinkPatternData[(int)data.ID].add(data);
				}
			}
			m_Reader.close();		
		}
		
		/// <summary>
		/// [アイテムテーブルを読み込む]
		/// </summary>
		void loadItemData(){
			// One "Item" file holds fifteen sections read back to back, each starting with its own
			// count, so the section order below must match the file exactly.
			m_Reader.open("Item");
			//刀
			int count = m_Reader.getInt();
			// Each item class gets its static Count from its section before its rows are loaded.
			cWeaponData.Count = count;
			m_WeaponData = new cWeaponData[count];
			for(int i=0;i<count;i++){
				m_WeaponData[i] = new cWeaponData();
				m_WeaponData[i].load((eWeapon)i,m_Reader);
			}
			
			// 刀進化素材
			count = m_Reader.getInt();
			m_WeaponProgressItemData = new cWeaponProgressItemData[count];
			// Here the static count is set after the array is created, unlike the sections around
			// it; both happen before any row loads.
			cWeaponProgressItemData.Count = count;
			for(int i=0; i<count; ++i){
				m_WeaponProgressItemData[i] = new cWeaponProgressItemData();
				m_WeaponProgressItemData[i].load((eWeaponProgressItem)i, m_Reader);
			}

			//ブーストアイテム
			count = m_Reader.getInt();
			cBoostItemData.Count = count;
			m_BoostItemData = new cBoostItemData[count];
			for(int i=0;i<count;i++){
				m_BoostItemData[i] = new cBoostItemData();
				m_BoostItemData[i].load((eBoostItem)i,m_Reader);
			}
			
			//携帯アイテム
			count = m_Reader.getInt();
			cMobileItemData.Count = count;
			m_MobileItemData = new cMobileItemData[count];
			for(int i=0;i<count;i++){
				m_MobileItemData[i] = new cMobileItemData();
				m_MobileItemData[i].load((eMobileItem)i,m_Reader);
			}
			
			//服装備アイテム
			count = m_Reader.getInt();
			cEquipItemData.Count = count;
			m_EquipItemData = new cEquipItemData[count];
			for(int i=0;i<count;i++){
				m_EquipItemData[i] = new cEquipItemData();
				m_EquipItemData[i].load((eEquipItem)i,m_Reader);
			}
			
			//素材アイテム
			count = m_Reader.getInt();
			cMaterialItemData.Count = count;
			m_MaterialItemData = new cMaterialItemData[count];
			for(int i=0;i<count;i++){
				m_MaterialItemData[i] = new cMaterialItemData();
				m_MaterialItemData[i].load((eMaterialItem)i,m_Reader);
			}
			
			//侍パーツ
			count = m_Reader.getInt();
			cSamuraiPartsData.Count = count;
			m_SamuraiPartsData = new cSamuraiPartsData[count];
			for(int i=0;i<count;i++){
				m_SamuraiPartsData[i] = new cSamuraiPartsData();
				m_SamuraiPartsData[i].load((eSamuraiParts)i,m_Reader);
			}
			
			//ガチャ券
			count = m_Reader.getInt();
			cGachaTicketData.Count = count;
			m_GachaTicketData = new cGachaTicketData[count];
			for(int i=0;i<count;i++){
				m_GachaTicketData[i] = new cGachaTicketData();
				m_GachaTicketData[i].load((eGachaTicket)i,m_Reader);
			}
			
			//イベントアイテム
			count = m_Reader.getInt();
			cEventItemData.Count = count;
			m_EventItemData = new cEventItemData[count];
			for(int i=0;i<count;i++){
				m_EventItemData[i] = new cEventItemData();
				m_EventItemData[i].load((eEventItem)i,m_Reader);
			}
			
			//刻印
			count = m_Reader.getInt();
			cMarkItemData.Count = count;
			m_MarkItemData = new cMarkItemData[count];
			for(int i=0;i<count;i++){
				m_MarkItemData[i] = new cMarkItemData();
				m_MarkItemData[i].load((eMarkItem)i,m_Reader);
			}
			
			//鍵
			count = m_Reader.getInt();
			cKeyItemData.Count = count;
			m_KeyItemData = new cKeyItemData[count];
			for(int i=0;i<count;i++){
				m_KeyItemData[i] = new cKeyItemData();
				m_KeyItemData[i].load((eKeyItem)i,m_Reader);
			}
			
			//アイテムパック
			count = m_Reader.getInt();
			cItemPackItemData.Count = count;
			m_ItemPackItemData = new cItemPackItemData[count];
			for(int i=0;i<count;i++){
				m_ItemPackItemData[i] = new cItemPackItemData();
				// Item packs take the int index as ID, matching the uint lookup in
				// getItemPackItemData.
				m_ItemPackItemData[i].load(i, m_Reader);
			}
			
			//戦闘中回復アイテム
			count = m_Reader.getInt();
			cBattleCureItemData.Count = count;
			m_BattleCureItemData = new cBattleCureItemData[count];
			for(int i=0;i<count;i++){
				m_BattleCureItemData[i] = new cBattleCureItemData();
				m_BattleCureItemData[i].load((eBattleCure)i,m_Reader);
			}
			
			//スキップ券
			count = m_Reader.getInt();
			cSkipTicketData.Count = count;
			m_SkipTicketData = new cSkipTicketData[count];
			for(int i=0;i<count;i++){
				m_SkipTicketData[i] = new cSkipTicketData();
				m_SkipTicketData[i].load((eSkipTicket)i,m_Reader);
			}
			
			//くのいちスキンアイテム
			count = m_Reader.getInt();
			cKunoichiSkinItemData.Count = count;
			m_KunoichiSkinItemData = new cKunoichiSkinItemData[count];
			for(int i=0;i<count;i++){
				m_KunoichiSkinItemData[i] = new cKunoichiSkinItemData();
				m_KunoichiSkinItemData[i].load((eKunoichiSkinItem)i,m_Reader);
			}
			
			//侍パーツ変化率
			count = m_Reader.getInt();
			// Change-rate rows set no static count and are searched by type and rarity later, not
			// by position.
			m_SamuraiPartsChangeRate = new cSamuraiPartsChangeRate[count];
			for(int i=0;i<count;i++){
				m_SamuraiPartsChangeRate[i] = new cSamuraiPartsChangeRate();
				m_SamuraiPartsChangeRate[i].load(i,m_Reader);
			}

			// The item file is closed before the dummy items are built, since those are not read
			// from it.
			m_Reader.close();
			
			//まやかしデータ
			string path = "DummyItem";
			// Each dummy is built from the shared "DummyItem" path and its own name; they back the
			// currency-like getters such as getMoneyItemData.
			m_MoneyItemData				= new cDummyItemData(path,"money001");
			m_GemItemData				= new cDummyItemData(path,"gem001");
			m_PointItemData				= new cDummyItemData(path,"point001");
			m_MultiContinueItemData		= new cDummyItemData(path,"multicontinue_item");
			m_PlayerExpItemData			= new cDummyItemData(path,"player_exp");
			m_PlayerLifeItemData		= new cDummyItemData(path,"player_life");
			m_MedalItemData				= new cDummyItemData(path,"medal001");
			m_SoulCoinItemData			= new cDummyItemData(path,"soulcoin");
			m_SkillCoinItemData			= new cDummyItemData(path,"skillcoin");
			}

		/// <summary>
		/// [装備コンプテーブルを読み込む]
		/// </summary>
		void loadEquipCompData(){
			m_Reader.open("EquipComp");
			int count = m_Reader.getInt();
			m_EquipCompData = new cEquipCompData[count];
			for(int i=0;i<count;i++){
				m_EquipCompData[i] = new cEquipCompData();
				m_EquipCompData[i].load((eEquipComp)i,m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [定数データを読み込む]
		/// </summary>
		void loadConstantsData(){
			// Everything up to the matching close is read sequentially from one "Constants" file,
			// so the order of the load calls and loadTable calls below must match the file layout.
			m_Reader.open("Constants");
			
			m_ConstantsSamuraiData			= new	cConstantsSamuraiData();
			m_ConstantsSamuraiData.load(m_Reader);
			
			m_ConstantsSamuraiLevelupData	= new	cConstantsSamuraiLevelupData();
			m_ConstantsSamuraiLevelupData.load(m_Reader);
			
			m_ConstantsSamuraiSkillCoinData	= new	cConstantsSamuraiSkillCoinData();
			m_ConstantsSamuraiSkillCoinData.load(m_Reader);
			
			m_ConstantsSamuraiTypeMag	= new cConstantsSamuraiTypeMag();
			m_ConstantsSamuraiTypeMag.load(m_Reader);
			
			m_ConstantsEquipItemData		= new	cConstantsEquipItemData();
			m_ConstantsEquipItemData.load(m_Reader);

			m_BattleConstantsData			= new	cBattleConstantsData();
			m_BattleConstantsData.load(m_Reader);

			m_BattleConstantsTableData		= new cBattleConstantsTableData();
			m_BattleConstantsTableData.load(m_Reader);

			// The first raw table is stored whole; the tables after it are unpacked into fields
			// and static limits by position.
			m_ConstantsKunoichi		= loadTable(m_Reader);
			int[] temp = loadTable(m_Reader);
			// Slot table: positions 0 to 2 give how many samurai, weapon and item slots one gem
			// purchase adds.
			m_AddSamuraiSlotByGem	= temp[0];
			m_AddWeaponSlotByGem	= temp[1];
			m_AddItemSlotByGem		= temp[2];
			temp = loadTable(m_Reader);
			m_SamuraiSlotMax		= temp[0];
			m_WeaponSlotMax			= temp[1];
			m_ItemSlotMax			= temp[2];
			temp = loadTable(m_Reader);
			// Deck table: position 0 is the deck count and 1 the samurai per deck; positions 3 to
			// 6 are read below, so this table needs at least seven entries.
			m_DeckMax				= temp[0];
			m_DeckSamuraiMax		= temp[1];

			m_PvpAttackDeckMax		= temp[3]; // PVP攻撃側の持てるデッキ最大数
			m_PvpDefenceDeckMax		= temp[4]; // PVP防衛側の持てるデッキ最大数

			// Tower limits are written to static fields of cTowerDeck rather than kept on this
			// manager.
			cTowerDeck.MemberMax	= temp[5]; // タワー編成可能数
			cTowerDeck.DeckMax		= temp[6]; // タワーの持てるデッキ数

			temp = loadTable(m_Reader);
			// Item limits go to statics on cItem and cPlayer; position 4 of this table sets the
			// co-op continue item cap.
			cItem.CountMax			= temp[0];
			cItem.SaleRate			= temp[1];
			cPlayer.MultiPlayContinueItemMax = temp[4];
			temp = loadTable(m_Reader);
			cPlayer.MoneyMax		= temp[0];
			cPlayer.GachaPointMax	= temp[1];
			cPlayer.GemMax			= temp[2];
			// Position 3 is cast to eQuestDifficulty to give the hardest playable difficulty.
			m_DifficultyLimit		= (eQuestDifficulty)temp[3];
			m_MoneyExchangeRate		= temp[4];
			cPlayer.MedalMax		= temp[5];
			temp = loadTable(m_Reader);
			// Field constants start at position 7, so this table needs at least 21 entries.
			cFieldData.MoneyMax				= temp[7];
			cFieldData.SamuraiHPDec			= temp[8];
			// Percent values are scaled to fractions here. Example: a stored 150 becomes 1.5f.
			cFieldData.EnemyAppearAdd		= 0.01f * temp[9];
			cFieldData.EnemyAppearGaugeMax	= 0.01f * temp[10];
			cFieldData.EnemyAppearMax		= 0.01f * temp[11];
			cFieldData.PreemptParamA		= temp[12];
			cFieldData.PreemptParamB		= temp[13];
			cFieldData.PreemptParamC		= temp[14];
			// Positions 15 to 20 fill the three-entry CureMP and CureLife arrays, which must
			// already exist with at least three slots.
			cFieldData.CureMP[0]			= temp[15];
			cFieldData.CureMP[1]			= temp[16];
			cFieldData.CureMP[2]			= temp[17];
			cFieldData.CureLife[0]			= temp[18];
			cFieldData.CureLife[1]			= temp[19];
			cFieldData.CureLife[2]			= temp[20];
			temp = null;
			
			m_ConstantsSamuraiSell			= new	cConstantsSamuraiSell();
			m_ConstantsSamuraiSell.load(m_Reader);
			
			m_ConstantsSamuraiRarityUp		= new	cConstantsSamuraiRarityUp();
			m_ConstantsSamuraiRarityUp.load(m_Reader);

			m_ConstantsWeapon				= new	cConstantsWeapon();
			m_ConstantsWeapon.load(m_Reader);

			// The remaining small tables each supply one or two values by position; they still
			// have to be read in file order even where only one value is kept.
			temp = loadTable(m_Reader);
			//プレゼントボックスが持てるアイテムの最大数
			m_GiftBoxMax = temp[0];
			temp = loadTable(m_Reader);
			//PvPのBPが回復するのにかかる時間
			cPvPData.BP_RECOVERY_SECOND = temp[1];
			temp = loadTable(m_Reader);
			//APの自動回復の閾値と回復にかかる時間
			m_ApLimit = temp[0];
			m_ApRecoverSec = temp[1];
			//タワーのボスハンデ
			temp = loadTable(m_Reader);
			m_TowerHandiInterval = temp[0];
			m_TowerHandiLimit = temp[1];

			m_Reader.close();
		}

		/// <summary>
		/// Reads an int count, then that many ints. A count of zero gives an empty array, and
		/// callers that index it would then throw.
		/// </summary>
		int[] loadTable(cBinaryReader reader){
			int count = reader.getInt();
			int[] temp = new int[count];
			for(int i=0;i<count;i++){
				temp[i] = reader.getInt();	
			}
			return temp;
		}

		/// <summary>
		/// [設備テーブルを読み込む]
		/// </summary>
		void loadFacilityData(){
			m_Reader.open("Facility");
			// The facility file begins with nine opening-level bytes, read before any facility's
			// own data.
			byte[] facilityOpens = new byte[9];
			for(int i = 0; i < facilityOpens.Length; i++)
			{
				facilityOpens[i] = m_Reader.getByte();
			}

			m_FacilitySpa.load(m_Reader);
			// Each facility loads its own section in turn and takes its opening level from the
			// byte at its eFacility position.
			m_FacilitySpa.OpenLevel = facilityOpens[(int)eFacility.Spa];
			
			m_FacilityCasino.load(m_Reader);
			m_FacilityCasino.OpenLevel = facilityOpens[(int)eFacility.Casino];
			
			m_FacilityTraining.load(m_Reader);
			m_FacilityTraining.OpenLevel = facilityOpens[(int)eFacility.Training];
			
			m_FacilityPharmacy.load(m_Reader);
			m_FacilityPharmacy.OpenLevel = facilityOpens[(int)eFacility.Pharmacy];
			
			m_FacilitySmith.load(m_Reader);
			m_FacilitySmith.OpenLevel = facilityOpens[(int)eFacility.Smith];
			
			m_FacilityMarket.load(m_Reader);
			m_FacilityMarket.OpenLevel = facilityOpens[(int)eFacility.Market];
			
			m_FacilityStore.load(m_Reader);
			m_FacilityStore.OpenLevel = facilityOpens[(int)eFacility.Store];

			m_FacilityMedalStore.load(m_Reader);
			// The medal store uses the eFacility.MedalMarket position for its level.
			m_FacilityMedalStore.OpenLevel = facilityOpens[(int)eFacility.MedalMarket];
			facilityOpens = null;
			m_Reader.close();
		}

		/// <summary>
		/// [ミッションデータを読み込む]
		/// </summary>
		void loadMissionData(){
			m_Reader.open("Mission");
			m_Mission.Load(m_Reader);
			m_Reader.close();
		}
		
		/// <summary>
		/// [クエストテーブルの読み込み]
		/// </summary>
		void loadQuestTableData(){
			m_Reader.open("QuestTable");
			m_QuestTable.load(m_Reader);
			m_Reader.close();	

			m_Reader.open("ItemQuest");
			m_ItemDropQuestTable.load(m_Reader);
			m_Reader.close();	
			// Attached right after the drop table is filled, so the parts table works from loaded
			// data.
			m_PartsQuestTable.attach(m_ItemDropQuestTable);

			m_Reader.open("QuestEnvironment");
			m_QuestEnvironmentTable.load(m_Reader);
			m_Reader.close();	
		}

		/// <summary>
		/// [マルチプレイクエストを読み込む]
		/// </summary>
		void loadMultiplayQuestData(){
			m_Reader.open("MultiplayQuest");
			// The array length comes straight from the file's int count, replacing the empty array
			// set in the constructor.
			m_MultiplayQuestData = new cMultiplayQuestData[m_Reader.getInt()];
			for(int i = 0; i < m_MultiplayQuestData.Length; i++){
				m_MultiplayQuestData[i] = new cMultiplayQuestData();
				m_MultiplayQuestData[i].load(m_Reader);
			}
			m_Reader.close();
		}

		/// <summary>
		/// [UI環境テーブルを読み込む]
		/// </summary>
		void loadUITableData(){
			m_Reader.open("UIEnvironment");
			m_UIEnvironmentTable.load(m_Reader);
			m_Reader.close();
		}

		/// <summary>
		/// [塔テーブルを読み込む]
		/// </summary>
		private void loadTowerData()
		{
			m_Reader.open("TowerList");
			m_TowerListData.load(m_Reader);
			m_Reader.close();
		}

		/// <summary>
		/// [スキンテーブルを読み込む]
		/// </summary>
		private void loadSkinData()
		{
			m_Reader.open("skin");
			m_SkinData.load(m_Reader);
			m_Reader.close();
		}

		/// <summary>
		/// [ルーンを読み込む]
		/// </summary>
		void loadRuneData()
		{
			m_Reader.open("Rune");
			
			// Rune tables use the count to size the array and then let each row read its own ID,
			// which the rune getters search on.
			m_RuneData = new cRuneData[m_Reader.getInt()];
			for(int i = 0; i < m_RuneData.Length; i++)
			{
				m_RuneData[i] = new cRuneData();
				m_RuneData[i].load(m_Reader);
			}
			
			m_Reader.close();

			m_Reader.open("RuneEffect");
			
			m_RuneEffectData = new cRuneEffectData[m_Reader.getInt()];
			for(int i = 0; i < m_RuneEffectData.Length; i++)
			{
				m_RuneEffectData[i] = new cRuneEffectData();
				m_RuneEffectData[i].load(m_Reader);
			}

			m_Reader.close();

			
			m_Reader.open("RuneSubEffect");
			
			m_RuneSubEffectData = new cRuneSubEffectData[m_Reader.getInt()];
			for(int i = 0; i < m_RuneSubEffectData.Length; i++)
			{
				m_RuneSubEffectData[i] = new cRuneSubEffectData();
				m_RuneSubEffectData[i].load(m_Reader);
			}
			
			m_Reader.close();

			m_Reader.open("RuneSet");

			m_RuneSetData = new cRuneSetData[m_Reader.getInt()];
			for(int i = 0; i < m_RuneSetData.Length; i++)
			{
				m_RuneSetData[i] = new cRuneSetData();
				m_RuneSetData[i].load(m_Reader);
			}
			
			m_Reader.close();
				
			m_Reader.open("RuneEffectType");
			
			m_RuneEffectTypeData = new cRuneEffectTypeData[m_Reader.getInt()];
			for(int i = 0; i < m_RuneEffectTypeData.Length; i++)
			{
				m_RuneEffectTypeData[i] = new cRuneEffectTypeData();
				m_RuneEffectTypeData[i].load(m_Reader);
			}
			
			m_Reader.close();
		}
				
		/// <summary>
		/// [ガチャ種類テーブルを読み込む]
		/// </summary>
		void loadGachaTypeData()
		{
			m_Reader.open("GachaType");
			// This count is read as unsigned, and each cGachaTypeData reads itself inside its
			// constructor.
			m_GachaTypeData = new cGachaTypeData[m_Reader.getUInt()];
			for(uint i = 0; i < m_GachaTypeData.Length; ++i)
			{
				m_GachaTypeData[i] = new cGachaTypeData(m_Reader);
			}
			m_Reader.close();
		}
				
		/// <summary>
		/// [侍のアクターチェンジを読み込む]
		/// </summary>
		void loadSwitchActorData()
		{
			m_Reader.open("SwitchActor");

			// This table has no count; models are read until the end of the file.
			while(!m_Reader.IsEndOfFile)
			{
				var model = new cSwitchSamuraiActorData();
				model.load(m_Reader);
				// Models aimed at eSamurai.None are read and discarded, which keeps the reader
				// moving to the next record.
				if(model.TargetESamurai == eSamurai.None)
				{
					continue;
				}
				// The target samurai must exist in the loaded samurai table, since an out-of-range
				// enum would throw here.
				var samurai = getSamuraiData(model.TargetESamurai);
				samurai.addSwitchActorData(model);
			}

			m_Reader.close();
		}



		/// <summary>
		/// クエスト素材ドロップデータの読み込み
		/// </summary>
		void loadQuestMaterialDropData()
		{
			m_Reader.open("QuestMaterialDrop");
			m_QuestMaterialDropData.load(m_Reader);
			m_Reader.close();
		}
				
		/// <summary>
		/// [抵抗_ダメージテーブルを読み込む]
		/// </summary>
		void loadResistanceDamageData()
		{
			m_Reader.open("ResistanceDamage");
			int count = m_Reader.getInt();
			m_ResistanceDamageData = new cResistanceDamageData[count];
			for(int i=0; i < count; i++)
			{
				m_ResistanceDamageData[i] = new cResistanceDamageData();
				m_ResistanceDamageData[i].load(m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [抵抗_状態異常テーブルを読み込む]
		/// </summary>
		void loadResistanceConditionData()
		{
			m_Reader.open("ResistanceCondition");
			int count = m_Reader.getInt();
			m_ResistanceConditionData = new cResistanceConditionData[count];
			for(int i=0; i < count; i++)
			{
				m_ResistanceConditionData[i] = new cResistanceConditionData();
				m_ResistanceConditionData[i].load(m_Reader);
			}
			m_Reader.close();		
		}
		
		/// <summary>
		/// [抵抗_抵抗力低下テーブルを読み込む]
		/// </summary>
		void loadResistanceDownData()
		{
			m_Reader.open("ResistanceDown");
			int count = m_Reader.getInt();
			m_ResistanceDownData = new cResistanceDownData[count];
			for(int i=0; i < count; i++){
				m_ResistanceDownData[i] = new cResistanceDownData();
				m_ResistanceDownData[i].load(m_Reader);
			}
			m_Reader.close();		
		}

		/// <summary>
		/// [バトル式計算クラスのデータを読み込む]
		/// </summary>
		void loadBattleFormulaData()
		{
			// A new calculator is built on each load and reads from the current reader without
			// opening a named table.
			m_BattleFormulaCaluculator = new cBattleFormulaCalculator();
			m_BattleFormulaCaluculator.load(m_Reader);
		}

		/// <summary>
		/// [発動対象情報テーブルを読み込む]
		/// </summary>
		void loadBattleStatusTargetData()
		{
			m_Reader.open("BattleStatusTarget");
			int count = m_Reader.getInt();
			m_BattleStatusTargetData = new cBattleStatusTargetData[count];
			for(int i=0; i < count; i++)
			{
				m_BattleStatusTargetData[i] = new cBattleStatusTargetData();
				m_BattleStatusTargetData[i].load(m_Reader);
			}
			m_Reader.close();		
		}



		/// <summary>
		/// [デバッグプレイヤーを設定する]
		/// </summary>
		public void setupDebugPlayer(){
		}

		/// <summary>
		/// [プレイヤーを取得する]
		/// </summary>
		public cPlayer Player{
			get{return m_Player;}	
		}

		/// <summary>
		/// [プレイヤーオプションを取得する]
		/// </summary>
		public cPlayerOption Option{
			get{return m_Option;}	
		}


		/// <summary>
		/// [お知らせを取得する]
		/// </summary>
		public cOfficialInfomation Infomation{
			get{return m_Infomation;}	
		}

		/// <summary>
		/// [お知らせの最新IDを設定・取得する]
		/// </summary>
		public int InfomationNewestID
		{
			get;
			set;
		}

		/// <summary>
		/// [パスを取得する]
		/// </summary>
		public string Path{
			get{return m_Path;}	
		}

		/// <summary>
		/// [クエストパラメータパスを取得する]
		/// </summary>
		public string QuestPath{
			get{return m_QuestPath;}	
		}
		
		/// <summary>
		/// [デッキデータを取得、設定する]
		/// </summary>
		public  cDeck EnemyDeck{
			get{ return m_EnemyDeck;	}
			set{ m_EnemyDeck = value;	}
		}
		
		/// <summary>
		/// [敵ルーンプールを取得、設定する]
		/// </summary>
		public cGemPool EnemyGemPool{
			get{ return m_EnemyGemPool;	}
			set{ m_EnemyGemPool = value;	}
		}
		
		/// <summary>
		///  [フィールドIDを設定、取得する]
		/// </summary>
		public int FieldID{
			get{ return m_FieldID;}
			// Changing the ID drops the loaded field, so checkFieldData stays false until a field
			// with this ID is loaded or set.
			set{ 
				m_FieldID = value;
				m_FieldData = null;
			}
		}
		
		/// <summary>
		///  [クエスト難易度を設定、取得する]
		/// </summary>
		public eQuestDifficulty QuestDifficulty{
			get{ return m_Difficulty;}
			set{ m_Difficulty = value;}
		}

		/// <summary>
		/// [フィールドデータを取得する]
		/// </summary>
		public cFieldData FieldData{
			get{ return m_FieldData; }
		}
		
		/// <summary>
		/// [連続フィールド情報のバックアップを設定・取得する]
		/// </summary>
		public cContinuousFieldData ContinuousFieldData{
			get{ return m_ContinuousFieldData;}
			set{ m_ContinuousFieldData = value;}
		}

		/// <summary>
		/// [使用している効果ブーストアイテムを設定・取得する]
		/// </summary>
		public eBoostItem BoostItem{
			get{ return m_BoostItem;}
			set{ m_BoostItem = value; }
		}

		/// <summary>
		/// [画面遷移記録を取得する]
		/// </summary>
		public cUIRemembrance UIRemembrance{
			get{return m_UIRemembrance;}
		}

		/// <summary>
		///	[クエスト受注結果を取得する]
		/// </summary>
		public cQuestEntryResultParam QuestEntryResult{
			get{ return m_QuestEntryResult;	}
		}
		
		/// <summary>
		/// フィールドデータを読み込む
		/// </summary>
		public System.Collections.IEnumerator loadFieldData(int id){
			// A negative ID ends the coroutine at once and leaves the current field untouched.
			if(id < 0){ yield break; }

			m_FieldData  = new cFieldData();
			// The new field object is stored before its load finishes, so FieldData can show a
			// partly loaded field while this coroutine waits.
			yield return m_FieldData.load(id,false);
			// Only scenario quests take the difficulty chosen on this manager; other genres keep
			// what the field data loaded.
			if(this.QuestTable.get(id).Genre == eQuestGenre.Scenario){
				m_FieldData.Difficulty = this.QuestDifficulty;
			}
			// Assigns the field directly instead of using FieldID, because the setter would null
			// the field that was just loaded.
			m_FieldID = id;
		}


		/// <summary>
		/// Loads into the caller's object and changes none of this manager's state; use
		/// setFieldData to make it current.
		/// </summary>
		public System.Collections.IEnumerator loadFieldData(cFieldData fdata, int id){
			return fdata.load(id,false);
		}

		public void setFieldData(cFieldData fdata) {
			// Takes the ID from the field itself, so checkFieldData reports true right after this
			// call.
			m_FieldID = fdata.ID;
			m_FieldData = fdata;
		}

		/// <summary>
		/// フィールドデータが正常かどうか
		/// </summary>
		public bool checkFieldData(){
			// False when no field is loaded or when FieldID was changed after loading.
			if(m_FieldData == null){ return false; }
			if(m_FieldData.ID != m_FieldID){ return false; }
			return true;
		}

		/// <summary>
		/// 開けた塔のデータでm_TowerDataを更新する
		/// </summary>
		public System.Collections.IEnumerator loadOpenedTowerData()
		{
			// Finds the opened tower for the player's current tower ID; when none is found,
			// m_TowerData keeps its previous value.
			var list_data = TowerListData.getOpenedTower(this.Tower.ID);

			cBinaryReader reader = new cBinaryReader();
			if(list_data != null && reader != null)
			{
				// The file name is the tower reference padded to four digits. Example: reference
				// 12 opens "Tower/Tower0012".
				reader.loadAndOpen(string.Format("Tower/Tower{0:0000}", list_data.Reference));
				while(reader.IsLoading){ yield return null; }

				// A new object replaces any earlier tower data only after the file has finished
				// loading.
				m_TowerData = new cTowerData();
				m_TowerData.load(reader);
				reader.close();		
				reader.unload();
				reader = null;
			}
		}
		#region 設備
		/// <summary>
		/// [スパ設備を取得する]
		/// </summary>
		public cFacilitySpa Spa{
			get{ return m_FacilitySpa; }	
		}
		
		/// <summary>
		/// [カジノ設備を取得する]
		/// </summary>
		public cFacilityCasino Casino{
			get{ return m_FacilityCasino; }	
		}
		
		/// <summary>
		/// [鍛錬部屋設備を取得する]
		/// </summary>
		public cFacilityTraining Training{
			get{ return m_FacilityTraining; }	
		}
		
		/// <summary>
		/// [調薬部屋設備を取得する]
		/// </summary>
		public cFacilityPharmacy Pharmacy{
			get{ return m_FacilityPharmacy; }	
		}
		
		/// <summary>
		///  [鍛冶師ルーム設備を取得する]
		/// </summary>
		public cFacilitySmith Smith{
			get{ return m_FacilitySmith; }	
		}
		
		/// <summary>
		/// [市場設備を取得する]
		/// </summary>
		public cFacilityMarket Market{
			get{ return m_FacilityMarket; }	
		}
		
		/// <summary>
		/// [商店設備を取得する]
		/// </summary>
		public cFacilityMarket Store{
			get{ return m_FacilityStore; }	
		}

		/// <summary>
		/// [メダル交換所設備を取得する]
		/// </summary>
		public cFacilityMedalStore MedalStore{
			get{ return m_FacilityMedalStore; }	
		}

		/// <summary>
		/// [設備を取得する]
		/// </summary>
		/// <param name="id">設備ID</param>
		public cFacilityBase getFacility(eFacility id)
		{
			// Maps seven facility IDs to their objects through the shared cFacilityBase type.
			switch(id)
			{
				case eFacility.Spa:		return m_FacilitySpa;
				case eFacility.Casino:	return m_FacilityCasino;
				case eFacility.Training:return m_FacilityTraining;
				case eFacility.Pharmacy:return m_FacilityPharmacy;
				case eFacility.Smith:	return m_FacilitySmith;
				case eFacility.Market:	return m_FacilityMarket;
				case eFacility.Store:	return m_FacilityStore;
			}
			
			// Any ID without a case above, eFacility.MedalMarket included, returns null.
			return null;
		}
		#endregion


		/// <summary>
		/// [クエストテーブルを取得する]
		/// </summary>
		public cQuestTable QuestTable{
			get{ return m_QuestTable; }	
		}

		/// <summary>
		/// [クエストオープンリストを取得する]
		/// </summary>
		public cQuestOpenList QuestOpenList{
			get{ return m_QuestOpenList; }	
		}
		
		/// <summary>
		/// [クエスト素材ドロップテーブルを取得する]
		/// </summary>
		public cItemDropQuestTable ItemDropQuestTable{
			get{ return m_ItemDropQuestTable; }	
		}

		/// <summary>
		/// [クエスト環境テーブルを取得する]
		/// </summary>
		public cQuestEnvironmentTable QuestEnvironmentTable{
			get{ return m_QuestEnvironmentTable; }	
		}	
		
		/// <summary>
		/// [UI環境テーブルを取得する]
		/// </summary>
		public cUIEnvironmentTable UIEnvironmentTable{
			get{ return m_UIEnvironmentTable; }	
		}
		
		/// <summary>
		/// [PvPデータを取得する]
		/// </summary>
		public cPvPData PvPData
		{
			get{ return m_PvPData; }	
		}

		/// <summary>
		/// [塔データリストを取得する]
		/// </summary>
		public cTowerListData TowerListData
		{
			get{ return m_TowerListData; }	
		}

		/// <summary>
		/// [プレイヤーが開けた塔データを取得する]
		/// </summary>
		public cTowerData TowerData
		{
			get{ return m_TowerData; }	
		}

		/// <summary>
		/// [プレイヤーの塔データを取得する]
		/// </summary>
		public cTower Tower
		{
			get{ return m_Tower; }	
		}
		
		/// <summary>
		/// [くのいち回復量ライフを取得する]
		/// </summary>
		public int KunoichiLifeRecover	{
			// The kunoichi properties read fixed positions of the first Constants table: 0 life
			// recovery, 1 tiredness recovery, 2 level cap, 4, 5 and 7 the intimacy caps.
			get{ return m_ConstantsKunoichi[0]; }
		}
		/// <summary>
		/// [くのいち回復量疲労度を取得する]
		/// </summary>
		public int KunoichiTiredRecover{
			get{ return m_ConstantsKunoichi[1]; }
		}
		/// <summary>
		/// くのいち最大レベルを取得する]
		/// </summary>
		public int KunoichiLevelMax{
			get{ return m_ConstantsKunoichi[2]; }
		}

		/// <summary>
		/// くのいち最大親密度レベルを取得する]
		/// </summary>
		public int KunoichiIntimacyLevelMax{
			get{ return m_ConstantsKunoichi[4]; }
		}

		/// <summary>
		/// 協力プレイのくのいち最大親密度レベルを取得する]
		/// </summary>
		public int KunoichiIntimacyLevelMax_Cooperate{
			get{ return m_ConstantsKunoichi[5]; }
		}

		/// <summary>
		/// くのいち最大親密度レベルの追加を取得する]
		/// </summary>
		public int KunoichiIntimacyLevelLimitMax{
			get{ return m_ConstantsKunoichi[7]; }
		}
		
		/// <summary>
		/// [ジェムで追加できる侍枠数を取得する]
		/// </summary>
		public int AddSamuraiSlotByGem{
			get{ return m_AddSamuraiSlotByGem; }	
		}
		
		/// <summary>
		/// [ジェムで追加できる刀枠数を取得する]
		/// </summary>
		public int AddWeaponSlotByGem{
			get{ return m_AddWeaponSlotByGem; }	
		}
		
		/// <summary>
		/// [ジェムで追加できるアイテム枠数を取得する]
		/// </summary>
		public int AddItemSlotByGem{
			get{ return m_AddItemSlotByGem; }	
		}
		
		/// <summary>
		///  [最大で持てる侍枠数を取得する]
		/// </summary>
		public int SamuraiSlotMax{
			get{ return m_SamuraiSlotMax; }	
		}
		
		/// <summary>
		/// [最大で持てる刀枠数を取得する]
		/// </summary>
		public int WeaponSlotMax{
			get{ return m_WeaponSlotMax; }	
		}
		
		/// <summary>
		/// [最大で持てるアイテム枠数を取得する]
		/// </summary>
		public int ItemSlotMax{
			get{ return m_ItemSlotMax; }	
		}
		
		/// <summary>
		/// [ランダムでヒントを取得する]
		/// </summary>
		public string getTipsAtRandom(){
			// Combines the two calls below, so the result is a tip from 1 to TipsCount, or null
			// when no tips exist.
			return this.getTips(this.getTipsIdAtRandom());
		
		
		}

		/// <summary>
		/// [ランダムでヒントの番号を取得する]
		/// </summary>
		public int getTipsIdAtRandom(){
			// UnityEngine.Random.Range with int bounds excludes the maximum, so this yields 0 to
			// TipsCount-1, and the +1 turns it into the 1-based range getTips accepts.
			return UnityEngine.Random.Range(0, this.TipsCount) + 1;
		}
		
		/// <summary>
		/// [番号のヒントを取得する]
		/// </summary>
		/// <param name="index">ヒントの番号</param>
		public string getTips(int index){
			// Tip numbers are 1-based; anything outside 1..TipsCount returns null instead of
			// looking up text.
			if(index >= 1 && index <= TipsCount)
			{
				// The key uses a three-digit number. Example: tip 7 reads "CommonTips007".
				return Text.Get(String.Format("CommonTips{0:000}", index));
			}
			
			return null;
		}
		

		/// <summary>
		/// [番号のヒントタイトルを取得する]
		/// </summary>
		/// <param name="index">ヒントの番号</param>
		public string getTipsTitle(int index){
			if(index >= 1 && index <= TipsCount)
			{
				// Titles use the same numbering as the tips, so a tip and its title share one
				// index.
				return Text.Get(String.Format("CommonTipsTitle{0:000}", index));
			}
			
			return null;
		}
		
		/// <summary>
		/// [Tipsの総数]
		/// </summary>
		public int TipsCount{
			get{
				// Parsed once and cached; if the text holds 0, the cache stays empty and the text
				// is parsed again on every call. Text that is not a number makes Int32.Parse
				// throw.
				if(m_TipsCount == 0){
				       m_TipsCount = Int32.Parse(Text.Get("CommonTipsCount"));        
				}
				
				return m_TipsCount;
			}	
		}   


		/// <summary>
		/// [デッキ最大数を取得する]
		/// </summary>
		public int DeckMax{
			get{ return m_DeckMax;	}
		}

		/// <summary>
		/// PVPのプレイヤーが持てるデッキ最大数
		/// </summary>
		/// <value>The pvp player deck max.</value>
		public int PvPAttackDeckMax{
			get{ return m_PvpAttackDeckMax;	}
		}

		/// <summary>
		/// PVP防衛側のプレイヤーが持てるデッキ最大数
		/// </summary>
		/// <value>The pvp defence deck max.</value>
		public int PvpDefenceDeckMax{
			get{ return m_PvpDefenceDeckMax;	}
		}
		
		/// <summary>
		/// [デッキに入る侍の最大数を取得する]
		/// </summary>
		public int DeckSamuraiMax{
			get{ return m_DeckSamuraiMax;}
		}

		/// <summary>
		/// [プレゼントボックスが持てるアイテムの最大数取得]
		/// </summary>
		public int GiftBoxMax{
			get{ return m_GiftBoxMax; }
		}

		/// <summary>
		/// [ミッションを取得する]
		/// </summary>
		public cMission Mission{
			get{ return m_Mission; }	
		}

		/// <summary>
		/// Created in the constructor; this class never loads it from the parameter files.
		/// </summary>
		public cDailyMission DailyMission{
			get{ return m_DailyMission; }
		}

		public cGameMission GameMission{
			get{ return m_GameMission; }
		}

		/// <summary>
		/// Settable, so callers can replace the multiplayer field object that the constructor
		/// created.
		/// </summary>
		public cMultiplayFieldData MultiplayFieldData{
			get{ return m_MultiplayFieldData; }
			set{ m_MultiplayFieldData = value; }
		}

		/// <summary>
		/// [マルチプレイクエストを取得する] null for an index outside the table.
		/// </summary>
		public cMultiplayQuestData getMultiplayQuestData(int index){
			if(index < 0 || index >= m_MultiplayQuestData.Length) return null;
			return m_MultiplayQuestData[index];
		}

		public int getMultiplayQuestDataCount(){
			// Returns 0 before load, because the constructor starts with an empty array.
			return m_MultiplayQuestData.Length;
		}

		/// <summary>
		/// [管理テーブルを取得する]
		/// </summary>
		public cManagementData ManagementData{
			get{ return m_ManagementData; }	
		}

		/// <summary>
		/// [チュートリアルテーブルを取得する]
		/// </summary>
		public cTutorialTable TutorialTable{
			get{ return m_TutorialTable; }
		}
		
		/// <summary>
		/// [スキンテーブルを取得する]
		/// </summary>
		public cSkinData SkinData{
			get{ return m_SkinData; }
		}
		
		/// <summary>
		/// [パーツクエストテーブルを取得する]
		/// </summary>
		public cPartsQuestTable PartsQuestTable{
			get{ return m_PartsQuestTable; }
		}

		/// <summary>
		/// クエストのシーケンスをセットアップする。
		/// </summary>
		public void setQuestSequence(int id,bool wave){
			// Set and resume differ only in the final flag passed to the quest table: false starts
			// a sequence, true resumes one.
			m_QuestTable.setSequence(id,wave,false);
		}

		/// <summary>
		/// クエストのシーケンスを復帰する。
		/// </summary>
		public void resumeQuestSequence(int id,bool wave){
			m_QuestTable.setSequence(id,wave,true);
		}

		/// <summary>
		/// クエストのシーケンスを変更する。
		/// </summary>
		/// <returns><c>true</c>, if quest sequence was changed, <c>false</c> otherwise.</returns>
		public bool changeQuestSequence(){
			// Hands the game manager's scene manager to the quest table, which decides whether the
			// sequence changed.
			return m_QuestTable.changeSequence(cGameManager.GetInstance().SceneManager);
		}
		
		/// <summary>
		/// クエストのシーケンスをクリアする。
		/// </summary>
		public void clearQuestSequence(){
			m_QuestTable.clearSequence();
		}

		/// <summary>
		/// シーケンスデータの有無をチェックする
		/// </summary>
		public bool checkQuestDemoSequence(int id){
			// True when the quest table holds at least one demo sequence entry for this ID.
			return (m_QuestTable.getDemoSequenceCount(id) > 0);
		}

		/// <summary>
		/// クエストデモのシーケンスをセットアップする。
		/// </summary>
		public void setQuestDemoSequence(int id){
			m_QuestTable.setDemoSequence(id);
		}
		
		public System.Collections.IEnumerator predownloadQuestDemo(){
			// Runs the quest table's predownload through the game manager's coroutine host and
			// waits for it to end.
			yield return cGameManager.StartCoroutine(m_QuestTable.predownload());
		}	
		/// <summary>
		/// [プレイ可能な難易度を取得する]
		/// </summary>
		public eQuestDifficulty DifficultyLimit{
			get{	return m_DifficultyLimit;	}	
		}
		
		/// <summary>
		/// [ルーン交換に必要なお金の倍率を取得する]
		/// </summary>
		public int MoneyExchangeRate{
			get{	return m_MoneyExchangeRate;	}	
		}

		/// <summary>
		/// [乱数を取得]
		/// </summary>
		/// <returns>乱数</returns>
		public System.Random Random
		{
			get{ return m_Random; }
		}

		/// <summary>
		/// [自動回復が起こるAP量を取得]
		/// </summary>
		/// <returns>APの閾値</returns>
		public int ApLimit
		{
			get{ return m_ApLimit; }
		}

		/// <summary>
		/// [1AP回復にかかる時間を取得]
		/// </summary>
		/// <returns>APの回復時間(秒)</returns>
		public int ApRecoverSec
		{
			get{ return m_ApRecoverSec; }
		}

		/// <summary>
		/// タワーのボスハンデの間隔
		/// </summary>
		/// <value>The tower handicap interval.</value>
		public int TowerHandiInterval
		{
			get{ return m_TowerHandiInterval; }
		}

		/// <summary>
		/// タワーのハンデの緩和回数
		/// </summary>
		/// <value>The tower handicap limit.</value>
		public int TowerHandiLimit
		{
			get{ return m_TowerHandiLimit; }
		}

		/// <summary>
		/// クエストのオープンの演出を実行する必要があるかどうかを取得する
		/// </summary>
		/// <returns>The quest open exec.</returns>
		public bool CheckNeedQuestOpenExec
		{
			get{
				// True while at least one quest opening is queued and waiting to be shown.
				return !m_QuestOpenList.Empty;
			}
		}

		/// <summary>
		/// クエストのオープンを引数のシーンで実行する
		/// </summary>
		/// <returns>処理</returns>
		/// <param name="scene">演出を行いたいシーンのSceneController</param>
		public System.Collections.IEnumerator QuestOpenExec(aSceneController scene)
		{
			// Ends at once with nothing queued, so no dialog or asset is loaded.
			if(m_QuestOpenList.Empty){ yield break; }

			// UIRoot_Overがない場合は生成
			if(cUtility.GetRoot(eLayer.UI_Over, true) == null)
			{
				// The dialog is placed on the UI_Over layer, so that root is created first if it
				// does not exist.
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			}

            cResourceManager resourceManager = cResourceManager.GetInstance();

            // The dialog prefab is loaded from an asset bundle and polled each frame until loading
            // ends.
            cAssetBundle ab = resourceManager.Load("UI/Common/UIQuestOpenDialog", false);
            while (ab.IsLoading) { yield return null; }

            cPrefabControllerCommonUIQuestOpenDialog qqd = new cPrefabControllerCommonUIQuestOpenDialog(scene);

            // The dialog controller is created for the caller's scene and the prefab is
            // instantiated with it on UI_Over before the bundle is unloaded.
            resourceManager.InstantiatePrefabUI(ab.Object, qqd, eLayer.UI_Over, string.Empty);
    
			// アセットバンドル解放
            ab.Unload(false);

			// 更新してリストを再取得
			m_QuestOpenList.Update();

			// The list is refreshed before its Infos are read, so create and execute both see the
			// same updated entries.
			yield return cGameManager.StartCoroutine(qqd.create(m_QuestOpenList.Infos));

			// 演出を実行
			yield return cGameManager.StartCoroutine(qqd.execute(m_QuestOpenList.Infos));

			// The dialog is destroyed before the list is cleared, so entries added while it was
			// showing are cleared too.
			qqd.Destroy(true);
			// 現在のリストをクリア
			m_QuestOpenList.Clear();
		}

		/// <summary>
		/// [ブーストアイテムの詳細を取得する]
		/// </summary>
		/// <returns>詳細文字列</returns>
		public string GetBoostItemDetail()
		{
			// With no boost item in use, this returns an empty string instead of reading the boost
			// table.
			if(m_BoostItem == eBoostItem.None){ return string.Empty; }
			var boostItem = this.getBoostItemData(m_BoostItem);
			if( boostItem.Effect == eBoostItemEffect.No001 )
			{
				// Param is divided by 100 before formatting. Example: Param 150 is shown as 1.5 in
				// the effect text.
				return string.Format(Text.Get("BoostItemExp"), boostItem.Param / 100.0f);
			}
			if( boostItem.Effect == eBoostItemEffect.No002 )
			{
				return string.Format(Text.Get("BoostItemItem"), boostItem.Param / 100.0f);
			}
			if( boostItem.Effect == eBoostItemEffect.No003 )
			{
				return string.Format(Text.Get("BoostItemMoney"), boostItem.Param / 100.0f);
			}
			// Effects other than the three handled types also give an empty string.
			return string.Empty;
		}

		/// <summary>
		/// [通知用コールバックを登録する]
		/// </summary>
		/// <param name="callback">コールバック</param>
		public void AddNoticeCallback(System.Action<cNoticeParam[]> callback)
		{
			// Forwards to the static dispatcher in cNetworkRequest, so every handler registered
			// here runs for all incoming notice batches.
			cNetworkRequest.AddNoticeCallback(callback);
		}

		/// <summary>
		/// [通知用コールバックを解除する]
		/// </summary>
		/// <param name="callback">コールバック</param>
		public void RemoveNoticeCallback(System.Action<cNoticeParam[]> callback)
		{
			cNetworkRequest.RemoveNoticeCallback(callback);
		}

		/// <summary>
		/// [疑似通知用コールバックを登録する]
		/// </summary>
		/// <param name="callback">コールバック</param>
		public void AddBeforeNoticeCallback(System.Action callback)
		{
			// These callbacks take no notice array; they are stored and removed through their own
			// list in cNetworkRequest.
			cNetworkRequest.AddBeforeNoticeCallback(callback);
		}

		/// <summary>
		/// [疑似通知用コールバックを解除する]
		/// </summary>
		/// <param name="callback">コールバック</param>
		public void RemoveBeforeNoticeCallback(System.Action callback)
		{
			cNetworkRequest.RemoveBeforeNoticeCallback(callback);
		}
		
		/// <summary>
		/// [キャンペーン終了通知用コールバックを登録する]
		/// </summary>
		/// <param name="callback">コールバック</param>
		public void AddCampaignOffNoticeCallback(System.Action callback)
		{
			// A plain assignment, so only one campaign-off callback exists at a time and each call
			// replaces the previous one.
			cNetworkRequest.CampaignOffNoticeCallback = callback;
		}

		/// <summary>
		/// Noticeを利用してミッションをクリア出来るかチェックする。
		/// ミッションのクリアが可能かどうかをクエリに投げる
		/// </summary>
		/// <param name="noticeParams"></param>
		void CheckMissionClear( cNoticeParam[] noticeParams )
		{
			// The notices are handled in order. A MissionClear notice carries six values: ID, count, clear flag,
			// acquisition flag, category and mission type, so ValuesA must have at least six
			// entries.
			foreach( cNoticeParam noticeParam in noticeParams )
			{
				// ミッションのNoticeか
				if( noticeParam.NoticeType == (uint)eNoticeType.MissionClear )
				{
					// ミッションの達成条件が満たされたか
					bool isAchieved = false;
					cMissionParam missionParam = new cMissionParam();
					// Positions 0 to 5 of ValuesA map onto the mission parameter fields; flags
					// count as true for any non-zero value.
					missionParam.ID = (uint)noticeParam.ValuesA[0];
					missionParam.Count = noticeParam.ValuesA[1];
					missionParam.Clear = (0 != noticeParam.ValuesA[2]);
					missionParam.Acquisition = (0 != noticeParam.ValuesA[3]);
					missionParam.Category = noticeParam.ValuesA[4];
					// The mission type is not stored on the parameter object but passed to
					// UpdateClearMission beside it.
					int nMassionType = noticeParam.ValuesA[5];
					
					// ミッションをクリア可能かどうかチェックして、クリア可能なら稼働中のミッション一覧に加える
					isAchieved = m_Mission.UpdateClearMission( missionParam, nMassionType );

					// クリアしたならノーティスからミッションを削除
					if(isAchieved)
					{
						// A mission notice that later succeeds is removed from the retry list, and
						// one that fails is kept in it once. During ReCheckMissionClear the same
						// instance is iterated from a copy, so the list can be changed safely
						// here.
						if(m_MissionClearNoticeList.Contains(noticeParam))
						{
							m_MissionClearNoticeList.Remove(noticeParam);
						}
					}
					else
					{
						// クリアしなかったならリストに保持
						if(!m_MissionClearNoticeList.Contains(noticeParam))
						{
							// Contains keeps a notice retried many times from being queued twice,
							// because the same instance comes back through ReCheckMissionClear.
							m_MissionClearNoticeList.Add(noticeParam);
						}
					}
				}
			}
		}

		/// <summary>
		/// ミッションのリストをチェックし直す
		/// </summary>
		public void ReCheckMissionClear()
		{
			// Nothing to retry when the list is empty.
			if(m_MissionClearNoticeList.Count <= 0){ return; }

			// ToArray hands CheckMissionClear a copy, so it can add to or remove from the list
			// while walking the copy.
			CheckMissionClear(m_MissionClearNoticeList.ToArray());
		}


		/// <summary>
		/// [Noticeトリガーで親密度を更新]
		/// </summary>
		/// <param name="noticeParams"></param>
		void CheckIntimate( cNoticeParam[] noticeParams )
		{
			foreach( var noticeParam in noticeParams)
			{
				// An Intimate notice carries the kunoichi ID, the samurai ID and the new intimacy value.
				if(noticeParam == null){ continue; }
				// 亲密度のNoticeか
				if( noticeParam.NoticeType == (uint)eNoticeType.Intimate )
				{
					// ValuesA positions: 0 the kunoichi ID, 1 the samurai ID, 2 the new intimacy
					// value.
					int kunoichiID = noticeParam.ValuesA[0];
					int uniqueID = noticeParam.ValuesA[1];
					int intimate = noticeParam.ValuesA[2];
					
					cKunoichi kuno = m_Player.findKunoichi((eKunoichi)kunoichiID);
					cSamuraiData samuraiData = getSamuraiData((eSamurai)uniqueID);
					
					// Notices for a kunoichi the player does not own are skipped.
					if(kuno == null || samuraiData == null){ continue; }
					
					// -1 means no earlier intimacy is recorded for this pair; the value is then
					// stored at once with no level-up check.
					int fromIntimate = kuno.GetIntimacy((eSamurai)uniqueID);
					if(fromIntimate == -1){
						kuno.UpdateIntimacy((eSamurai)uniqueID, intimate);
					}else{
						// Both values are turned into levels through the intimate table's ranges,
						// so a level is raised only when the value crosses into a higher range.
						int fromLevel = this.getIntimateDataFromNum((uint)fromIntimate).Level;
						int toLevel = this.getIntimateDataFromNum((uint)intimate).Level;
					
						bool isLevelUP = (fromLevel < toLevel);
						
						if(isLevelUP){
							// A level-up is not applied here; the notice is parked so
							// CheckIntimateLvUP can show the dialog first and then store the
							// value.
							m_IntimateNoticeList.Add(noticeParam);
						}else{
							// Same-level or lower changes are stored immediately and produce no
							// dialog.
							kuno.UpdateIntimacy((eSamurai)uniqueID, intimate);
						}
					}
				}
			}
			
		}

		/// <summary>
		/// 親密度レベルアップ演出の実行
		/// </summary>
		/// <param name="scene">[scene 演出を行うシーン]</param>
		public System.Collections.IEnumerator CheckIntimateLvUP( aSceneController scene, int fromIntimate = -1)
		{
			// Ends at once when no level-up notices are waiting.
			if(m_IntimateNoticeList.Count <= 0){ yield break; }
			
			cResourceManager resourceManager = cResourceManager.GetInstance();
			
			cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog dialog = null;
			
			// A caller-supplied starting value is reused for every notice; -1 means each notice
			// reads the kunoichi's current intimacy instead.
			int callerFromIntimate = fromIntimate;
			foreach(var noticeParam in m_IntimateNoticeList){
				fromIntimate = callerFromIntimate;
				int kunoichiID = noticeParam.ValuesA[0];
				int uniqueID = noticeParam.ValuesA[1];
				int intimate = noticeParam.ValuesA[2];
				
				cKunoichi kuno = m_Player.findKunoichi((eKunoichi)kunoichiID);
				
				// A level-0 samurai is built from the table data only to hand to the dialog.
				cSamurai samurai = new cSamurai(getSamuraiData((eSamurai)uniqueID), 0);
				
				if(fromIntimate == -1){
					fromIntimate = kuno.GetIntimacy((eSamurai)uniqueID);
				}
				
				if(kuno == null || fromIntimate == -1){ continue; }
				
				// Levels come from the same range lookup used in CheckIntimate. Example: values 80
				// and 130 in ranges 0-99 and 100-199 give two different levels.
				int fromLevel = this.getIntimateDataFromNum((uint)fromIntimate).Level;
				int toLevel = this.getIntimateDataFromNum((uint)intimate).Level;
				
				int levelMax = kuno.GetIntimacyLevelMax((eSamurai)uniqueID);
				
				// The dialog runs only when the new level is within the pair's cap; above the cap
				// the value is still stored, silently.
				if(toLevel <= levelMax){
					// ダイアログ生成
					if(dialog == null){
						// UIRoot_Overがない場合は生成
						if(cUtility.GetRoot(eLayer.UI_Over, true) == null){
							yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
						}
						// The dialog is created on the first notice that needs it and reused for
						// the rest, so its bundle loads at most once per call.
						cAssetBundle ab = resourceManager.Load("UI/Common/UIKunoichiIntimacyLvUpDialog", false);
						
						while(ab.IsLoading){  yield return null; }
					   
						dialog = new cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog(scene);
						
						resourceManager.InstantiatePrefabUI(ab.Object, dialog, eLayer.UI_Over, string.Empty);
						
						// アセットバンドル解放
						ab.Unload(false);
						
						yield return cGameManager.StartCoroutine(dialog.Load());
					}
					
					// Each qualifying notice sets the dialog up again with its own levels and
					// characters before it runs.
					yield return cGameManager.StartCoroutine(dialog.Initialize(fromLevel,toLevel,kuno,samurai));
					
					yield return cGameManager.StartCoroutine(dialog.execute());
				}
				
				// Stored after the dialog, so the dialog can show the old level first.
				kuno.UpdateIntimacy((eSamurai)uniqueID, intimate);
			}
			
			// The whole list is cleared after the loop, including notices skipped by the continue
			// above.
			m_IntimateNoticeList.Clear();
			
			if(dialog != null){
				// The shared dialog is destroyed once, after every notice has been shown.
				dialog.Destroy(true);
			}
		}

		/// <summary>
		/// ジェムキャンペーンのフラグを初期化する
		/// </summary>
		void InitCampaignFlag()
		{
			// Registered as the campaign-off callback in the constructor, so a campaign end signal
			// turns the flag off.
			m_GemBuyCampain = false;
		}

		/// <summary>
		/// ジェムキャンペーンのフラグを更新する
		/// </summary>
		/// <param name="noticeParams"> キャンペーンフラグ </param>
		void CheckCampainFlagUpdate( cNoticeParam[] noticeParams )
		{
			foreach( var noticeParam in noticeParams )
			{
				if (noticeParam.NoticeType == (uint)eNoticeType.CampaignFlagUpdate)
				{
					// A CampaignFlagUpdate notice turns the campaign on when its first value is non-zero. A later
					// notice in the same batch overrides an earlier one, and the campaign-off
					// callback resets the flag to false.
					m_GemBuyCampain = (noticeParam.ValuesA[0] != 0);
				}
			}
		}

		/// <summary>
		/// ガチャボタン更新の通知時の情報更新
		/// </summary>
		/// <param name="noticeParams"> ガチャボタンパラメータ</param>
		void CheckGachaButtonUpdate( cNoticeParam[] noticeParams )
		{
			foreach( var noticeParam in noticeParams )
			{
				if (noticeParam.NoticeType == (uint)eNoticeType.GachaButtonUpdate)
				{
					if(noticeParam.ValuesA[0] != 0){
						// A non-zero value names an image with a four-digit padded number.
						// Example: 3 gives "gachabutton0003.png"; zero clears the name to an empty
						// string.
						m_GachaButtonImage = "gachabutton" + string.Format("{0:D4}",noticeParam.ValuesA[0]) + ".png";
                    }
					else{
						m_GachaButtonImage = string.Empty;
                    }
				}
			}
		}
		
		/// <summary>
		/// ガチャ吹き出し更新の通知時の情報更新
		/// </summary>
		/// <param name="noticeParams"> ガチャ吹き出しパラメータ</param>
		void CheckGachaBalloonUpdate( cNoticeParam[] noticeParams )
		{
			foreach( var noticeParam in noticeParams )
			{
				if (noticeParam.NoticeType == (uint)eNoticeType.GachaBalloonUpdate)
				{
					if(noticeParam.ValuesA[0] != 0){
						// Same naming rule as the button image. Example: 12 gives
						// "gachaballoon0012.png".
						m_GachaBalloonImage = "gachaballoon" + string.Format("{0:D4}",noticeParam.ValuesA[0]) + ".png";
                    }
					else{
						m_GachaBalloonImage = string.Empty;
                    }
				}
			}
		}

		/// <summary>
		/// スキンイベント可能リストを取得
		/// </summary>
		public cSkinData.cSkinEventData[] GetEnableSkinEvents()
		{
			// The skin getters below all pass the game server's current time, so what they return
			// depends on that clock.
			return m_SkinData.GetEnableSkinEvents(GameServer.Time);
		}
		
		/// <summary>
		/// くのいちスキンテーブルを時間から指定
		/// </summary>
		public iKunoichiSkin GetKunoichiSkinDataFromTime(eKunoichi kunoichi, eKunoichiSkinUsed used, bool skinItemOnly)
		{
			// 期間限定のスキン
			var timeSkin = skinItemOnly ? null : m_SkinData.GetKunoichiSkinDataFromTime(GameServer.Time, kunoichi, used);
			// With no owned kunoichi of this kind the result is null, even when a time-limited
			// skin exists.
			var playerKunoichi = this.Player.findKunoichi(kunoichi);
			if(playerKunoichi == null)
			{
				return null;
			}
			
			// くのいちアイテムで使用しているスキン
			iKunoichiSkin itemSkin = null;
			if(playerKunoichi.Skin != eKunoichiSkinItem.None)
			{
				// Only a skin item the kunoichi has set is looked up; None means no item skin.
				itemSkin = getKunoichiSkinItemData(playerKunoichi.Skin);
			}

			if(itemSkin == null)
			{
				// When only one of the two skins exists, that one is returned as is.
				return timeSkin;
			}
			if(timeSkin == null)
			{
				return itemSkin;
			}
			
			// 優先度が高い方を設定
			if(timeSkin.Priority > itemSkin.Priority)
			{
				// The time-limited skin wins only with a strictly higher priority.
				return timeSkin;
			}
			
			// Equal priorities fall to the item skin.
			return itemSkin;
		}

		/// <summary>
		/// 狛犬スキンテーブルを時間から指定
		/// </summary>
		public cSkinData.cKomainuSkinData GetKomainuSkinDataFromTime()
		{
			return m_SkinData.GetKomainuSkinDataFromTime(GameServer.Time);
		}

		/// <summary>
		/// UIスキンテーブルを時間から指定
		/// </summary>
		public cSkinData.cUISkinData GetUISkinDataFromTime(string Identifier)
		{
			return m_SkinData.GetUISkinDataFromTime(GameServer.Time, Identifier);
		}
		
		/// <summary>
		/// BGMスキンテーブルを時間から指定
		/// </summary>
		public cSkinData.cBGMSkinData GetBGMSkinDataFromTime(string Identifier)
		{
			return m_SkinData.GetBGMSkinDataFromTime(GameServer.Time, Identifier);
		}
		
		/// <summary>
		/// くのいちボイススキンテーブルを時間から指定
		/// </summary>
		public cSkinData.cKunoichiVoiceSkinData GetKunoichiVoiceSkinDataFromTime(string Identifier, eKunoichi kunoichi)
		{
			return m_SkinData.GetKunoichiVoiceSkinDataFromTime(GameServer.Time, Identifier, kunoichi);
		}
		/// <summary>
		/// ホーム画面スキンテーブルを時間から指定する
		/// </summary>
		public cSkinData.cHomeMainActorSkinData GetHomeMainActorSkinDataFromTime()
		{
			return m_SkinData.GetHomeMainActorSkinDataFromTime(GameServer.Time);
		}


		/// <summary>
		/// Reused scratch list for getKunoichiSkinItemDataArray, so that method does not build a
		/// new list on every call.
		/// </summary>
		private readonly List<cKunoichiSkinItemData> m_getKunoichiSkinItemDataList = new List<cKunoichiSkinItemData>();

		/// <summary>
		/// くのいちのスキンアイテムのデータリストを取得する
		/// </summary>
		/// <param name="kunoichi">くのいち</param>
		/// <returns>くのいちのスキンアイテムのデータリスト</returns>
		public cKunoichiSkinItemData[] getKunoichiSkinItemDataArray(eKunoichi kunoichi)
		{
			// Cleared on every call, so results from an earlier call never leak into this one.
			m_getKunoichiSkinItemDataList.Clear();

			m_KunoichiSkinItemData.ForEach(x => 
			{
				if(x.Kunoichi == kunoichi)
				{
					m_getKunoichiSkinItemDataList.Add(x);
				}
			});

			// Returns a new array copied from the scratch list, so later calls do not change
			// arrays already handed out.
			return m_getKunoichiSkinItemDataList.ToArray();
		}

		/// <summary>
		/// 亲密度のレベルの最大を取得
		/// </summary>
		/// <param name="id">くのいちID</param>
		/// <param name="uniqueId">侍ID</param>
		/// <returns>最大数</returns>
		public int getIntimacyLevelMax(eKunoichi id, eSamurai uniqueId)
		{
			var kunoi = m_Player.findKunoichi(id);
			// Assumes the player owns this kunoichi; findKunoichi's result is used without a null
			// check.
			bool isOpenIntimacyLimit = kunoi.GetIntimacyLimit(uniqueId);
			
			// Limit開放されてない
			if(!isOpenIntimacyLimit)
			{
				// A pair whose limit has not been opened returns the value from position 7 of the
				// kunoichi constants.
				return KunoichiIntimacyLevelLimitMax;
			}
			
			foreach(cSamuraiData samuraiData in m_SamuraiData)
			{
				if(samuraiData.UniqueId == uniqueId)
				{
					cSamuraiQuestData questData = samuraiData.QuestData;
					
					if(questData != null)
					{
						if(questData.CollaboCommand != eCommandAction.None &&
						   questData.CollaboQuestKunoichi == id)
						{
							// When a samurai's quest names a collaboration command and this
							// kunoichi as its collaboration partner, the co-op cap from position 5
							// applies.
							return KunoichiIntimacyLevelMax_Cooperate;
						}
					}
				}
			}
			
			// Any other opened pair gets the standard cap from position 4 of the kunoichi
			// constants.
			return KunoichiIntimacyLevelMax;
		}

		/// <summary>
		/// クエスト素材ドロップ情報取得
		/// </summary>
		public cQuestMaterialDrop GetQuestMaterialDrop()
		{
			// Created in the constructor and filled during load from the "QuestMaterialDrop"
			// table.
			return m_QuestMaterialDropData;
		}

		/// <summary>
		/// [属性相性テーブルを読み込む]
		/// </summary>
		void loadMatrixElementTableData(){
			// The five matrix loaders read a count and then rows without passing an ID, so the
			// getters' enum values must follow the file's row order.
			m_Reader.open("MatrixElementTable");
			int count = m_Reader.getInt();
			m_MatrixElementTableData = new cMatrixElementTableData[count];
			for(int i=0;i<count;i++){
				m_MatrixElementTableData[i] = new cMatrixElementTableData();
				m_MatrixElementTableData[i].load(m_Reader);
			}
			m_Reader.close();
		}
		
		/// <summary>
		/// [属性8ランク相性テーブルを読み込む]
		/// </summary>
		void loadMatrixElement8TableData(){
			m_Reader.open("MatrixElement8Table");
			int count = m_Reader.getInt();
			m_MatrixElement8TableData = new cMatrixElement8TableData[count];
			for(int i=0;i<count;i++){
				m_MatrixElement8TableData[i] = new cMatrixElement8TableData();
				m_MatrixElement8TableData[i].load(m_Reader);
			}
			m_Reader.close();
		}

		/// <summary>
		/// [刀種類相性テーブルを読み込む]
		/// </summary>
		void loadMatrixWeaponTypeTableData(){
			// Weapon-type affinity rows, read by getMatrixWeaponTypeTableData through the
			// eMatrixWeaponType position.
			m_Reader.open("MatrixWeaponTypeTable");
			int count = m_Reader.getInt();
			m_MatrixWeaponTypeTableData = new cMatrixWeaponTypeTableData[count];
			for(int i=0;i<count;i++){
				m_MatrixWeaponTypeTableData[i] = new cMatrixWeaponTypeTableData();
				m_MatrixWeaponTypeTableData[i].load(m_Reader);
			}
			m_Reader.close();
		}
		
		/// <summary>
		/// [タイプ相性テーブルを読み込む]
		/// </summary>
		void loadMatrixDispSamuraiTypeTableData(){
			m_Reader.open("MatrixDispSamuraiTypeTable");
			int count = m_Reader.getInt();
			m_MatrixDispSamuraiTypeTableData = new cMatrixDispSamuraiTypeTableData[count];
			for(int i=0;i<count;i++){
				m_MatrixDispSamuraiTypeTableData[i] = new cMatrixDispSamuraiTypeTableData();
				m_MatrixDispSamuraiTypeTableData[i].load(m_Reader);
			}
			m_Reader.close();
		}
		
		/// <summary>
		/// [バッドステータス相性テーブルを読み込む]
		/// </summary>
		void loadMatrixBadStatusTableData(){
			// Last loader in the block; its table is read and closed before the coroutine unloads
			// the reader.
			m_Reader.open("MatrixBadStatusTable");
			int count = m_Reader.getInt();
			m_MatrixBadStatusTableData = new cMatrixBadStatusTableData[count];
			for(int i=0;i<count;i++){
				m_MatrixBadStatusTableData[i] = new cMatrixBadStatusTableData();
				m_MatrixBadStatusTableData[i].load(m_Reader);
			}
			m_Reader.close();
		}
	}

}
