/*
 * Holds the running state of one battle calculation: the turn, which side and slot acts, the
 * target, the command in play, and per-enemy arrays of hit, damage, critical, absorption,
 * reflection, barrier and down results. The first constructor allocates every array, links the
 * scene controller and the player, marks empty or dead deck slots as dead and, outside the PvP
 * standard mode, seeds the bonus rate from the leader's and the friend samurai's luck. The copy
 * constructor builds its own arrays and lists and copies values into them element by element,
 * while the controllers, player and command data are assigned across unchanged. resetActionParam
 * clears the per-action results between actions and refreshes which enemies count as dead at the
 * start and whether all enemies are already down. The command setters clear or switch related
 * fields as they are assigned, and checkApprovedAttackSeries reads the stored actor, target and
 * damage to decide whether an approved attack series goes on.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトル計算
	/// </summary>
	public partial class cBattleCalc: Samurai.ThreeD.aBattleCalcBase
	{
		// 中心ノード名
		private const string CenterNodeName		= "Bip001 Pelvis";

		// 戦闘優位性
		private enum eAdvantage
		{
			None = 0,		// なし
			Player,			// 自軍優位
			Enemy,			// 敵軍優位
			/// <summary>
			/// Max follows the last real value, so it equals the count of the values above it (None
			/// 0, Player 1, Enemy 2, Max 3).
			/// </summary>
			Max,
		};

		/// <summary>
		/// Written only by setAdvantage and clearAdvantage; it starts as None by default, and the
		/// copy constructor takes the source's value.
		/// </summary>
		eAdvantage			m_Advantage;			// 優位性

		cSceneControllerBattleMain	m_BattleMain;		// ゲームのメインコントローラ
		cPrefabControllerBattleUIMain	m_UIMain;		// メインUIコントローラ
		cBattleEffectBuffer				m_BattleEffectBuffer;	//バフエフェクト表示補助
		cBattleDemo							m_BattleDemo;	// バトルデモ制御クラス

		cBattleCalcSamuraiSkill		m_BattleCalcSamuraiSkill;	// 侍スキル制御クラス
		cBattleCalcEnemySkill		m_BattleCalcEnemySkill;	// 敵スキル制御クラス

		/// <summary>
		/// Starts at 0 in the main constructor and is never advanced in this class; it is only
		/// changed through the Turn property.
		/// </summary>
		int					m_Turn;					// ターン
		eActorSide			m_ActorSide;			// 行動者勢力
		/// <summary>
		/// After resetActionParam without keepActor this is -1, meaning no actor; otherwise it
		/// indexes the deck when the side is Samurai and m_Enemy for the other side.
		/// </summary>
		int					m_ActorIndex;			// 行動者インデックス
		/// <summary>
		/// Set to -1 on every reset; checkApprovedAttackSeries uses it to index both the target
		/// list (enemies or deck) and m_Damage.
		/// </summary>
		int					m_TargetIndex;			// 対象インデックス
		int					m_Performer;			// 演出者インデックス

		int					m_QuickActorIndex;		// 速攻対象のインデックス(-1なら未発動)
		bool				m_ExemptMP;				// MP減少免除
		bool				m_ExemptChakra;			// チャクラ減少免除
		bool				m_CutIn;				// カットインフラグ

		/// <summary>
		/// Sized c_ActorMax; cleared through resetPerformedFlag at construction and whenever
		/// setAdvantage accepts a new advantage.
		/// </summary>
		bool[]				m_Performed;			// 行動済みフラグ
		bool				m_LastActionHero;		// 最後の行動が連れ頭のスキルかどうか

		/// <summary>
		/// Sized c_ActorMax like m_Performed; the copy constructor copies it element by element
		/// rather than sharing the array.
		/// </summary>
		int[]				m_ActorTurnArray;		// 行動順
		int					m_ActorTurn;			// 行動順
		bool				m_GuardSetActorTurnArray;			// 味方の行動終了時に行動順を決める場合が有る為フラグ

		cGameParamManager	m_GameParamManager;		// ゲームパラメータマネージャ
		cPlayer				m_Player;				// プレイヤー

		bool				m_FirstAction;			// 最初の行動か？
		bool				m_EscapeFailedFlag;		// 逃げるの失敗
		bool				m_AllAttack;			// 全体攻撃のダメージを出したか？

		eElement			m_MPElement;			// MP回復属性
		int					m_MPGain;				// MP回復量

		/// <summary>
		/// Slot-indexed, ENEMY_MAX long; null slots count as dead in resetActionParam and are
		/// skipped by checkApprovedAttackSeries.
		/// </summary>
		cEnemy[]			m_Enemy;				// 敵
		uint[]				m_EnemyResult;			// 敵の演出結果

		bool				m_isApprovedAttackSeries;	// 連撃が申請されたかどうか
		int					m_AttackSeriesCount;	// 現在の連撃カウント

		cCommandActionData	m_CommandActionData;	// 味方のコマンドアクションデータ
		cEnemyActionData	m_EnemyActionData;		// 敵のコマンドアクションデータ
		cKunoichiCommandData	m_KunoichiCommandData;	// くのいちのコマンドデータ

		/// <summary>
		/// Written by the CommandActionData setter (true for EnemySingle or EnemyAll ranges) and by
		/// the EnemyActionData setter (false for those same ranges); assigning null to either keeps
		/// the previous value.
		/// </summary>
		bool				m_isEnemySideTotalDamage;	// 敵単体攻撃から敵全体を攻撃するかどうか

		/// <summary>
		/// This and the other per-target arrays below are ENEMY_MAX long, indexed by target slot
		/// and reset to neutral values by resetActionParam.
		/// </summary>
		bool[]				m_Hit;					// 命中
		eDamageType[]		m_DamageType;			// ダメージタイプ
		eDamageType			m_ReflexDamageType;		// 実際に跳ね返ったダメージタイプ
		ArrayList			m_SupportHitArray;		// 演出のみ被弾したキャラリスト
		/// <summary>
		/// In checkApprovedAttackSeries this is compared with a target's HP by slot, so when an
		/// enemy acts it is read by deck slot instead of enemy slot.
		/// </summary>
		int[]				m_Damage;				// ダメージ
		int[]				m_DamageAbsorption;		// ダメージ(被弾分吸収)
		int[]				m_DamageReflex;			// ダメージ(反射後)
		int[]				m_DamageReflexAbs;		// ダメージ(反射後被弾分吸収)
		int[]				m_DamageReflexRef;		// ダメージ(反射後反射)
		int[]				m_TotalDamage;			// ダメージ合計
		bool[]				m_Critical;				// クリティカル
		bool[]				m_ElementCritical;		// 属性クリティカル
		/// <summary>
		/// Reset to 1 per target, a neutral multiplier, while the absorption and reflection rates
		/// beside it reset to 0.
		/// </summary>
		float[]				m_ResistElementRate;	// 属性耐性倍率
		float[]				m_AbsorptionRate;		// 被弾吸収発動率
		int[]				m_Absorption;			// 被弾吸収量
		float[]				m_ReflexRate;			// 反射発動率
		int					m_ReflexDamage;			// 反射ダメージ

		float[]				m_WallRate;				// バリア発動率

		/// <summary>
		/// Together with m_ReflexToAbsorption and m_ReflexToInvalid, reset to 0 or false per action
		/// and exposed read-only through properties.
		/// </summary>
		float				m_ReflexToAbsorptionRate;	// 反射吸収発動率
		int					m_ReflexToAbsorption;	// 反射をHPに吸収する量
		bool				m_ReflexToInvalid;		// 反射の無効化
		bool				m_SlipDown;				// すっころんだか
		bool				m_LastActionIsDown;		// 最後の行動のダウンロジックをすでに発動したか？

		bool[]				m_Down;					// ダウンさせるかどうか
		bool[]				m_DownTotal;			// 倒すかどうか
		bool[]				m_Stun;					// スタン状態になったかどうか

		int					m_Heal;					// 回復値

		int					m_InterruptDamage;		// 割り込みによる追加ダメージ
		bool				m_InterruptElementCritical;	// 割り込みによる属性クリティカル
		/// <summary>
		/// Set to 1.0 by both constructors; resetActionParam leaves it as it is.
		/// </summary>
		float				m_ResistInterruptElementRate;	// 割り込みによる属性耐性倍率
		bool				m_InterruptHit;			// 割り込みによる命中したか
		bool				m_InterruptExecute;		// 割り込みを行ったか

		bool				m_StatusAction;			// ステータス変化が起きたか

		ArrayList			m_BattleStatus;			// 戦闘系ステータス変化リスト

		/// <summary>
		/// Starts at 1; resetActionParam puts it back to 1 and m_ActCycleNum to 0 unless keepActor
		/// is passed.
		/// </summary>
		int					m_ActCycle;				// 行動サイクルの見る回数
		int					m_ActCycleNum;			// 行動サイクルの行動ネーム回数

		int[]				m_AllAttackDamage;			// 追加全体攻撃の与ダメージ値
		eDamageType[]		m_AllAttackDamageType;		// 追加全体攻撃のダメージ属性
		bool				m_AllAttackFinish;			// 追加全体攻撃でダメージを取得したかどうか
		ArrayList							m_KunoichiCommandArray;		// チャクラによって可能になったくのいちコマンドインデックス
		/// <summary>
		/// DECK_MAX_MAIN long; true both for dead samurai and for empty deck slots, so an empty
		/// slot is handled like a dead one.
		/// </summary>
		bool[]				m_SamuraiDead;			// 侍をアイテムで蘇生させた場合に対処するために用意
		/// <summary>
		/// Zeroed for every deck slot in the main constructor.
		/// </summary>
		int[]				m_SamuraiHate;			// 侍の味方敵感知レベル

		eKunoichi			m_ChakraKunoichiMulti;	// チャクラによる追加全体攻撃を実行するくのいち

		/// <summary>
		/// Recomputed from m_Enemy on every resetActionParam; a null slot counts as dead.
		/// </summary>
		bool[]				m_isEnemyDeadOnStart;	// 戦闘開始時に死んでいたかどうか

		cBattleCalcSpecialAction	m_SpecialAction;	// 特殊行動制御

		/// <summary>
		/// Recomputed by checkDownAllEnemy at the end of each resetActionParam.
		/// </summary>
		bool				m_AlreadyDownAllEnemy;	// 敵が総崩れ状態か

		/// <summary>
		/// Unsigned sum of luck values; stays 0 in PvP standard mode.
		/// </summary>
		private uint m_BonusRate;						// ボーナス率上昇

		// 【ブシドーラッシュ】対応
		bool m_isWeakBonusAdded;						// 自属性でボーナス率がすでに付与されているかどうか
		bool m_isCriticalBonusAdded;					// クリティカルでボーナス率がすでに付与されているかどうか
		bool m_isAllAttackBonusAdded;					// 追加全体攻撃でボーナス率がすでに付与されているかどうか(※くのいち全体攻撃は連撃にカウントされないので別途に管理ここから)

		/// <summary>
		/// -1 means no actor is marked to be skipped.
		/// </summary>
		int					m_actorSkipIndex;		// 行動飛ばし用アクターインデックス

		cKunoichiPursuit					m_KunoichiPursuit;		// 追撃用

		Samurai.App.Field.cPointQuest		m_PointQuest;			//ポイントクエスト時に渡される情報

		cTempList<int> m_enemyCommandSelectDict;		// 敵コマンドで選択された候補

		ArrayList			m_getAutoAttackTarget_candidate;	// 自動攻撃対象の候補

		/// <summary>
		/// Cooperation results; the three lists below are allocated in each constructor and
		/// initCooperation is called on every reset.
		/// </summary>
		cCooperationResult			m_CooperationAResult;
		cCooperationResult			m_CooperationCResult;
		cCooperationResult			m_CooperationDResult;
		eCooperationResultBarrier	m_CooperationBarrierResult;
		ArrayList			m_CooperationHPResult;
		ArrayList			m_CooperationCPResult;
		ArrayList			m_CooperationBuffResult;
		int					m_feedbackCooperationBeforeEndCounter;
		int					m_feedbackCooperationTurnStartCounter;
		int					m_feedbackCooperationBarrierCounter;

		/// <summary>
		/// Feedback counters; resetActionParam zeroes all four counters, and the copy constructor
		/// copies them with the return flag.
		/// </summary>
		int					m_actionFeedbackCounter;
		bool				m_actionFeedbackReturn;
		int					m_actionFeedbackCounter2;
		int					m_FeedbackAbsorptionAndReflexCounter;
		int					m_actionFeedbackTotalDamageCounter;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cBattleCalc( cSceneControllerBattleMain parent )
		{
			// プレイヤーの演出結果を管理するフィールドを初期化
			m_CooperationHPResult = new ArrayList();
			m_CooperationCPResult = new ArrayList();
			m_CooperationBuffResult = new ArrayList();

			// 速攻対象を初期化
			m_QuickActorIndex	 = -1;				// 未発動状態にしておく
			// 行動済みフラグ初期化
			m_Performed			 = new bool[Constants.c_ActorMax];		// 最大9人分
			// 行動者行動順配列初期化
			m_ActorTurnArray	 = new int[Constants.c_ActorMax];

			m_FirstAction		 = true;
			m_Enemy				 = new cEnemy[Constants.ENEMY_MAX];
			m_EnemyResult		 = new uint[Constants.ENEMY_MAX];		// 敵の演出結果

			m_Hit				 = new bool[Constants.ENEMY_MAX];
			m_DamageType		 = new eDamageType[Constants.ENEMY_MAX];
			m_SupportHitArray	 = new ArrayList();
			m_Damage			 = new int[Constants.ENEMY_MAX];
			m_DamageAbsorption	 = new int[Constants.ENEMY_MAX];
			m_DamageReflex		 = new int[Constants.ENEMY_MAX];
			m_DamageReflexAbs	 = new int[Constants.ENEMY_MAX];
			m_DamageReflexRef	 = new int[Constants.ENEMY_MAX];
			m_TotalDamage		 = new int[Constants.ENEMY_MAX];
			m_Critical			 = new bool[Constants.ENEMY_MAX];
			m_ElementCritical	 = new bool[Constants.ENEMY_MAX];
			m_ResistElementRate	 = new float[Constants.ENEMY_MAX];
			m_AbsorptionRate	 = new float[Constants.ENEMY_MAX];
			m_Absorption		 = new int[Constants.ENEMY_MAX];
			m_ReflexRate		 = new float[Constants.ENEMY_MAX];

			m_WallRate			 = new float[Constants.ENEMY_MAX];

			m_Down				 = new bool[Constants.ENEMY_MAX];
			m_DownTotal			 = new bool[Constants.ENEMY_MAX];
			m_Stun				 = new bool[Constants.ENEMY_MAX];

			m_ResistInterruptElementRate	= 1.0f;

			m_BattleStatus		 = new ArrayList();
			m_ActCycle			 = 1;
			m_AllAttackDamage	 = new int[Constants.ENEMY_MAX];
			m_AllAttackDamageType= new eDamageType[Constants.ENEMY_MAX];
			m_KunoichiCommandArray	= new ArrayList();
			m_SamuraiDead		 = new bool[Constants.DECK_MAX_MAIN];
			m_SamuraiHate		 = new int[Constants.DECK_MAX_MAIN];

			m_isEnemyDeadOnStart = new bool[Constants.ENEMY_MAX];

			m_actorSkipIndex	 = -1;

			m_enemyCommandSelectDict = new cTempList<int>();
			m_getAutoAttackTarget_candidate = new ArrayList();

			m_BattleMain		= parent;
			m_GameParamManager	= cGameManager.GetInstance().ParamManager;
			m_Player			= m_GameParamManager.Player;
			m_Turn = 0;
			// Runs only after every array is allocated, since it writes into them; with m_Enemy
			// still all null here, every enemy slot is marked dead at start.
			resetActionParam();
			resetPerformedFlag();
			m_FirstAction		= true;
			m_EscapeFailedFlag	= false;

			// Example: a deck with samurai only in slots 0 and 1, both alive, leaves m_SamuraiDead
			// false for 0 and 1 and true for every later slot.
			for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );

				// レベルを見て、居なかったものとしてフラグを立てる
				if( samurai != null ){
					if( samurai.IsDead ){
						m_SamuraiDead[i] = true;
					} else {
						m_SamuraiDead[i] = false;
					}
				} else {
					m_SamuraiDead[i] = true;	// nullでも死亡フラグとして状態を持っておく
				}

				m_SamuraiHate[i] = 0;		// 現在の敵感知レベルも初期化
			}

			m_SpecialAction = new cBattleCalcSpecialAction();
			m_SpecialAction.BattleCalc = this;

			m_BonusRate = 0;

			m_isWeakBonusAdded = false;
			m_isCriticalBonusAdded = false;
			m_isAllAttackBonusAdded = false;

			// PvpFlag reads m_BattleMain.Mode, so m_BattleMain must be linked first; e.g. leader
			// luck 5 and friend luck 3 give a bonus rate of 8, while PvP keeps it at 0.
			if(false == PvpFlag){
				// 隊長侍のボーナス率補正
				{
					cSamurai leaderSamurai = m_Player.Deck.getLeaderSamurai();
					if(null != leaderSamurai){
						m_BonusRate += (uint)leaderSamurai.SamuraiLuck;
					}
				}
				// 共鳴侍のボーナス率補正
				{
					// The friend samurai is taken through getFriendSamuraiNoGuest; when it returns
					// null only the leader's luck counts.
					cSamurai friendSamurai = m_Player.Deck.getFriendSamuraiNoGuest();
					if(null != friendSamurai){
						m_BonusRate += (uint)friendSamurai.SamuraiLuck;
					}
				}
			}
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		public cBattleCalc( cBattleCalc src )
		{
			// プレイヤーの演出結果を管理するフィールドを初期化
			m_CooperationHPResult = new ArrayList();
			m_CooperationCPResult = new ArrayList();
			m_CooperationBuffResult = new ArrayList();

			// 速攻対象を初期化
			m_QuickActorIndex	 = -1;				// 未発動状態にしておく
			// 行動済みフラグ初期化
			m_Performed			 = new bool[Constants.c_ActorMax];		// 最大9人分
			// 行動者行動順配列初期化
			m_ActorTurnArray	 = new int[Constants.c_ActorMax];

			m_FirstAction		 = true;
			m_Enemy				 = new cEnemy[Constants.ENEMY_MAX];
			m_EnemyResult		 = new uint[Constants.ENEMY_MAX];		// 敵の演出結果

			m_Hit				 = new bool[Constants.ENEMY_MAX];
			m_DamageType		 = new eDamageType[Constants.ENEMY_MAX];
			m_SupportHitArray	 = new ArrayList();
			m_Damage			 = new int[Constants.ENEMY_MAX];
			m_DamageAbsorption	 = new int[Constants.ENEMY_MAX];
			m_DamageReflex		 = new int[Constants.ENEMY_MAX];
			m_DamageReflexAbs	 = new int[Constants.ENEMY_MAX];
			m_DamageReflexRef	 = new int[Constants.ENEMY_MAX];
			m_TotalDamage		 = new int[Constants.ENEMY_MAX];
			m_Critical			 = new bool[Constants.ENEMY_MAX];
			m_ElementCritical	 = new bool[Constants.ENEMY_MAX];
			m_ResistElementRate	 = new float[Constants.ENEMY_MAX];
			m_AbsorptionRate	 = new float[Constants.ENEMY_MAX];
			m_Absorption		 = new int[Constants.ENEMY_MAX];
			m_ReflexRate		 = new float[Constants.ENEMY_MAX];

			m_WallRate			 = new float[Constants.ENEMY_MAX];

			m_Down				 = new bool[Constants.ENEMY_MAX];
			m_DownTotal			 = new bool[Constants.ENEMY_MAX];
			m_Stun				 = new bool[Constants.ENEMY_MAX];

			m_ResistInterruptElementRate	= 1.0f;

			m_BattleStatus		 = new ArrayList();
			m_ActCycle			 = 1;
			m_AllAttackDamage	 = new int[Constants.ENEMY_MAX];
			m_AllAttackDamageType= new eDamageType[Constants.ENEMY_MAX];
			m_KunoichiCommandArray	= new ArrayList();
			m_SamuraiDead		 = new bool[Constants.DECK_MAX_MAIN];
			m_SamuraiHate		 = new int[Constants.DECK_MAX_MAIN];

			m_isEnemyDeadOnStart  = new bool[Constants.ENEMY_MAX];

			m_actorSkipIndex	 = -1;

			m_enemyCommandSelectDict = new cTempList<int>();
			m_getAutoAttackTarget_candidate = new ArrayList();

			m_Advantage				= src.m_Advantage;
			m_BattleMain			= src.m_BattleMain;
			// Assigned through the UIMain property, not the field, so this copy creates its own
			// battle effect buffer from the source's UI controller, as m_BattleEffectBuffer is
			// still null here.
			UIMain					= src.m_UIMain;
			m_BattleDemo			= src.m_BattleDemo;
			m_BattleCalcSamuraiSkill= src.m_BattleCalcSamuraiSkill;
			m_BattleCalcEnemySkill	= src.m_BattleCalcEnemySkill;
			m_Turn					= src.m_Turn;
			m_ActorSide				= src.m_ActorSide;
			m_ActorIndex			= src.m_ActorIndex;
			m_TargetIndex			= src.m_TargetIndex;
			m_Performer				= src.m_Performer;

			m_QuickActorIndex		= src.m_QuickActorIndex;
			m_ExemptMP				= src.m_ExemptMP;
			m_ExemptChakra			= src.m_ExemptChakra;
			m_CutIn					= src.m_CutIn;

			m_LastActionHero		= src.m_LastActionHero;

			m_ActorTurn				= src.m_ActorTurn;
			m_MPElement				= src.m_MPElement;
			m_MPGain				= src.m_MPGain;

			// Both loops are bounded by the source arrays, which are also allocated with
			// c_ActorMax entries.
			for( int i = 0; i < src.m_Performed.Length; i++ )
			{
				m_Performed[i]		= src.m_Performed[i];
			}
			for( int i = 0; i < src.m_ActorTurnArray.Length; i++ )
			{
				m_ActorTurnArray[i]		= src.m_ActorTurnArray[i];
			}

			m_GameParamManager		= src.m_GameParamManager;

			m_Player				= src.m_Player;
			m_FirstAction			= src.m_FirstAction;
			m_EscapeFailedFlag		= src.m_EscapeFailedFlag;

			for( int i = 0; i < Constants.ENEMY_MAX; i++ )
			{
				// Enemy entries are copied slot by slot into this instance's own array, so
				// replacing a slot in one instance leaves the other's array unchanged.
				m_Enemy[i]			= src.m_Enemy[i];
				m_EnemyResult[i]	= src.m_EnemyResult[i];
			}

			m_CommandActionData		= src.m_CommandActionData;
			m_EnemyActionData		= src.m_EnemyActionData;
			m_KunoichiCommandData	= src.m_KunoichiCommandData;

			for( int i = 0; i < Constants.ENEMY_MAX; i++ )
				{
				m_Hit[i]				= src.m_Hit[i];
				m_DamageType[i]			= src.m_DamageType[i];
				m_Damage[i]				= src.m_Damage[i];
				m_TotalDamage[i]		= src.m_TotalDamage[i];
				m_AllAttackDamage[i]	= src.m_AllAttackDamage[i];
				m_AllAttackDamageType[i]	= src.m_AllAttackDamageType[i];
				m_Critical[i]			= src.m_Critical[i];

				m_ElementCritical[i]	= src.m_ElementCritical[i];
				m_ResistElementRate[i]	= src.m_ResistElementRate[i];
				m_AbsorptionRate[i]		= src.m_AbsorptionRate[i];
				m_Absorption[i]			= src.m_Absorption[i];

				m_ReflexRate[i]			= src.m_ReflexRate[i];

				m_WallRate[i]			= src.m_WallRate[i];

				m_Down[i]				= src.m_Down[i];
				m_DownTotal[i]			= src.m_DownTotal[i];
				m_Stun[i]				= src.m_Stun[i];

				// m_SamuraiDead and m_SamuraiHate have DECK_MAX_MAIN entries, so this guard copies
				// only that many inside a loop that runs to ENEMY_MAX.
				if( i < m_SamuraiDead.Length )
				{
					m_SamuraiDead[i]		= src.m_SamuraiDead[i];
					m_SamuraiHate[i]		= src.m_SamuraiHate[i];
				}
			}

			m_Heal						= src.m_Heal;
			m_InterruptDamage			= src.m_InterruptDamage;

			m_ReflexDamage				= src.m_ReflexDamage;
			m_ReflexToAbsorptionRate	= src.m_ReflexToAbsorptionRate;
			m_ReflexToAbsorption		= src.m_ReflexToAbsorption;
			m_ReflexToInvalid			= src.m_ReflexToInvalid;

			m_SlipDown					= src.m_SlipDown;
			m_LastActionIsDown			= src.m_LastActionIsDown;

			m_InterruptElementCritical	= src.m_InterruptElementCritical;
			m_InterruptHit				= src.m_InterruptHit;
			m_InterruptExecute			= src.m_InterruptExecute;

			m_ActCycle					= src.m_ActCycle;
			m_ActCycleNum				= src.m_ActCycleNum;

			// New list with the same items added one by one; adding or removing entries later
			// affects only this instance's list.
			for( int i = 0; i < src.m_BattleStatus.Count; i++ )
			{
				m_BattleStatus.Add( src.m_BattleStatus[i] );
			}

			for( int i = 0; i < src.m_SupportHitArray.Count; i++ )
			{
				m_SupportHitArray.Add( src.m_SupportHitArray[i] );
			}

			m_actionFeedbackCounter		= src.m_actionFeedbackCounter;
			m_actionFeedbackCounter2	= src.m_actionFeedbackCounter2;
			m_FeedbackAbsorptionAndReflexCounter		= src.m_FeedbackAbsorptionAndReflexCounter;
			m_actionFeedbackTotalDamageCounter		= src.m_actionFeedbackTotalDamageCounter;
			m_actionFeedbackReturn		= src.m_actionFeedbackReturn;

			m_StatusAction				= src.m_StatusAction;

			for( int i = 0; i < src.m_KunoichiCommandArray.Count; i++ )
			{
				m_KunoichiCommandArray.Add( src.m_KunoichiCommandArray[i] );
			}

			m_ChakraKunoichiMulti		= src.m_ChakraKunoichiMulti;

			for( int i = 0; i < m_isEnemyDeadOnStart.Length; i++ )
			{
				m_isEnemyDeadOnStart[i]		= src.m_isEnemyDeadOnStart[i];
			}

			m_SpecialAction				= src.m_SpecialAction;

			m_AlreadyDownAllEnemy		= src.m_AlreadyDownAllEnemy;

			m_BonusRate				= src.m_BonusRate;

			m_KunoichiPursuit		= src.m_KunoichiPursuit;

			m_isApprovedAttackSeries				= src.m_isApprovedAttackSeries;
			m_AttackSeriesCount						= src.m_AttackSeriesCount;

			// Starts false in the copy whatever the source holds.
			m_AllAttackFinish						= false;
		}


#region プロパティ定義

		public cSceneControllerBattleMain MainController
		{
			get { return m_BattleMain;   }
			set{ m_BattleMain = value;  }
		}
		public cPrefabControllerBattleUIMain UIMain
		{
			get { return m_UIMain;   }
			set{
				// The buffer is created only when none exists yet; a later assignment keeps the
				// buffer built for the earlier UI controller.
				m_UIMain = value;
				if(null == m_BattleEffectBuffer){
					//バフエフェクト表示管轄のGOの生成
					m_BattleEffectBuffer = new cBattleEffectBuffer(m_UIMain);
				}
			}
		}
		public cBattleEffectBuffer BattleEffectBuffer
		{
			get { return m_BattleEffectBuffer;   }
			set{ m_BattleEffectBuffer = value;  }
		}
		public cBattleDemo BattleDemo
		{
			get { return m_BattleDemo;   }
			set{
				m_BattleDemo = value;
			}
		}
		public cBattleCalcSamuraiSkill BattleCalcSamuraiSkill
		{
			get { return m_BattleCalcSamuraiSkill;   }
			set{ m_BattleCalcSamuraiSkill = value;  }
		}
		public cBattleCalcEnemySkill BattleCalcEnemySkill
		{
			get { return m_BattleCalcEnemySkill;   }
			set{ m_BattleCalcEnemySkill = value;  }
		}
		public bool[] Performed
		{
			get { return m_Performed; }
		}
		public int Turn
		{
			get { return m_Turn;   }
			set{ m_Turn = value;  }
		}
		public eActorSide ActorSide
		{
			get { return m_ActorSide;   }
			set{ m_ActorSide = value;  }
		}
		public int ActorIndex
		{
			get { return m_ActorIndex;   }
			set{ m_ActorIndex = value;  }
		}
		public int TargetIndex
		{
			get { return m_TargetIndex;   }
			set{ m_TargetIndex = value;  }
		}
		public int Performer		// 演出実行側
		{
			get { return m_Performer;        }
			set{ m_Performer = value;   }
		}
		public int QuickActorIndex // 速攻対象のインデックス(-1なら未発動)
		{
			get { return m_QuickActorIndex;}
			set { m_QuickActorIndex = value; }
		}
		public bool ExemptMP		// MP減少免除
		{
			get { return m_ExemptMP;        }
			set{ m_ExemptMP = value;   }
		}
		public bool ExemptChakra		// チャクラ減少免除
		{
			get { return m_ExemptChakra;        }
			set{ m_ExemptChakra = value;   }
		}
		public bool CutIn				// カットインフラグ
		{
			get { return m_CutIn;        }
			set{ m_CutIn = value;   }
		}
		public bool LastActionHero		// 最後の行動が連れ頭のスキルかどうか
		{
			get { return m_LastActionHero;}
			set { m_LastActionHero = value;}
		}
		public cCommandActionData CommandActionData
		{
			get { return m_CommandActionData; }
			set
			{
				m_CommandActionData		= value;
				// Any kunoichi command is cleared on every assignment, including null, so at most
				// one of these two commands stays set.
				m_KunoichiCommandData	= null;
				if( value != null )
				{
					// Example: a command with range EnemySingle sets the flag true; any other
					// range sets it false; null leaves it unchanged.
					switch( value.Range )
					{
					case eAttackRange.EnemySingle:
					case eAttackRange.EnemyAll:
						m_isEnemySideTotalDamage	= true;
						break;

					default:
						m_isEnemySideTotalDamage	= false;
						break;
					}
				}
			}
		}

		public cEnemyActionData EnemyActionData
		{
			get { return m_EnemyActionData; }
			set
			{
				m_EnemyActionData = value;
				// The opposite mapping of the samurai command setter; this setter does not clear
				// m_CommandActionData, so both can be set at once.
				if( value != null )
				{
					switch( value.Range )
					{
					case eAttackRange.EnemySingle:
					case eAttackRange.EnemyAll:
						m_isEnemySideTotalDamage	= false;
						break;

					default:
						m_isEnemySideTotalDamage	= true;
						break;
					}
				}
			}
		}
		public cKunoichiCommandData KunoichiCommandData
		{
			get { return m_KunoichiCommandData; }
			set
			{
				// Only the samurai command is cleared; m_EnemyActionData is left in place.
				m_CommandActionData	= null;		// くのいちコマンドと時は侍の通常攻撃をクリアしておく
				m_KunoichiCommandData = value;
			}
		}

		public cActionCommonData ActionCommonData
		{
			get
			{
				// Samurai command data wins over enemy action data when both are set; kunoichi
				// command data is never returned here.
				if( m_CommandActionData != null )	return	m_CommandActionData;
				if( m_EnemyActionData != null )		return	m_EnemyActionData;
				return	null;
			}
		}

		public int Heal
		{
			set { m_Heal = value; }
			get { return m_Heal; }
		}

		public int InterruptDamage
		{
			set { m_InterruptDamage = value; }
			get { return m_InterruptDamage; }
		}

		public bool InterruptElementCritical
		{
			set { m_InterruptElementCritical = value; }
			get { return m_InterruptElementCritical; }
		}
		public bool InterruptHit
		{
			set { m_InterruptHit = value; }
			get { return m_InterruptHit; }
		}
		public bool InterruptExecute
		{
			set { m_InterruptExecute = value; }
			get { return m_InterruptExecute; }
		}

		public bool FirstAction
		{
			get { return m_FirstAction;   }
			set{ m_FirstAction = value;  }
		}

		public bool EscapeFailedFlag
		{
			get { return m_EscapeFailedFlag;   }
			set{ m_EscapeFailedFlag = value;  }
		}

		public int ActCycle
		{
			get { return m_ActCycle;   }
			set{ m_ActCycle = value;  }
		}
		public int ActCycleNum
		{
			get { return m_ActCycleNum;   }
			set{ m_ActCycleNum = value;  }
		}

		public eKunoichi ChakraKunoichiMulti
		{
			// Write-only; the value is cleared back to None by resetActionParam.
			set { m_ChakraKunoichiMulti = value; }
		}

		public cEnemy[] Enemy
		{
			get { return m_Enemy; }
		}

		public bool[] Hit
		{
			get { return m_Hit; }
		}
		public eDamageType[] DamageType
		{
			get { return m_DamageType; }
		}
		public ArrayList SupportHitArray
		{
			get { return m_SupportHitArray; }
		}
		public int[] Damage
		{
			get { return m_Damage; }
		}

		public int[] TotalDamage
		{
			get { return m_TotalDamage; }
		}
		public int[] AllAttackDamage
		{
			get { return m_AllAttackDamage; }
		}
		public bool AllAttackFinish
		{
			get { return m_AllAttackFinish; }
		}
		public bool[] Critical
		{
			get { return m_Critical; }
		}
		public bool[] ElementCritical
		{
			get { return m_ElementCritical; }
		}
		public float[] ResistElementRate
		{
			get { return m_ResistElementRate; }
		}

		public float[] AbsorptionRate
		{
			get { return m_AbsorptionRate; }
		}
		public int[] Absorption
		{
			get { return m_Absorption; }
		}
		public float[] ReflexRate
		{
			get { return m_ReflexRate; }
		}
		public int ReflexDamage
		{
			get { return m_ReflexDamage; }
		}
		public float ReflexToAbsorptionRate
		{
			get { return m_ReflexToAbsorptionRate; }
		}
		public int ReflexToAbsorption
		{
			get { return m_ReflexToAbsorption; }
		}
		public bool ReflexToInvalid
		{
			get { return m_ReflexToInvalid; }
		}

		public float[] WallRate
		{
			get { return m_WallRate; }
		}

		public bool SlipDown
		{
			get { return m_SlipDown; }
		}
		public bool[] Down
		{
			get { return m_Down; }
		}
		public bool[] Stun
		{
			get { return m_Stun; }
		}
		public bool[] isEnemyDeadOnStart
		{
			get{ return m_isEnemyDeadOnStart; }
		}
		/// <summary>
		/// バランス調整用パラメータ
		/// </summary>
		public cBattleConstantsData BC{
			// Read from the parameter manager on every access rather than cached.
			get{ return m_GameParamManager.BattleConstantsData; }
		}
		public ArrayList KunoichiCommandArray{
			get{ return m_KunoichiCommandArray; }
		}
		public ArrayList BattleStatus{
			get{ return m_BattleStatus; }
		}
		public uint BonusRate
		{
			get{ return m_BonusRate;	}
		}
		public cKunoichiPursuit Pursuit
		{
			get { return m_KunoichiPursuit; }
		}
		public bool BossFlag{
			// Forwards to the scene controller, so m_BattleMain must be set before reading it.
			get{ return m_BattleMain.BossFlag; }
		}
		public bool PvpFlag{
			get{ return m_BattleMain.Mode == cSceneControllerBattleMain.eMode.PVPStandard; }
		}

		public override bool isApprovedAttackSeries
		{
			get{return m_isApprovedAttackSeries;}
		}

		public override int AttackSeriesCount
		{
			get{return m_AttackSeriesCount;}
		}

		// オーバーキル攻撃フラグがあれば連撃が途切れてもコマンド生成不可にならないように
		public bool isOverkill
		{
			get
			{
				// When samurai command data exists its flag decides alone, even if false; enemy
				// action data is consulted only when there is no samurai command.
				if(null != CommandActionData){
					return CommandActionData.AttackSeriesOverKill;
				}
				return (null != EnemyActionData)&&(EnemyActionData.AttackSeriesOverKill);
			}
		}

		public Samurai.App.Field.cPointQuest PointQuest
		{
			get{
				return m_PointQuest;
			}
			set{
				m_PointQuest = value;
			}
		}

		public bool GuardSetActorTurnArray
		{
			get{ return m_GuardSetActorTurnArray;}
			set{ m_GuardSetActorTurnArray = value;}
		}
#endregion
		/// <summary>
		/// 遭遇時のバトルパーティに対する戦闘優位設定
		/// </summary>
		public void setAdvantage( cEnemyParty.eAdvantage advantage )
		{
			// Only Player and Enemy are accepted; any other value returns early, keeping the
			// previous advantage and leaving the performed flags untouched.
			switch( advantage )
			{
				case cEnemyParty.eAdvantage.Player:		// 自軍優位

					m_Advantage = eAdvantage.Player;
					break;

				case cEnemyParty.eAdvantage.Enemy:		// 敵優位

					m_Advantage = eAdvantage.Enemy;
					break;

				default:

					return;
			}

			// 優位性が変わったのでここでリセット
			resetPerformedFlag();
		}

		/// <summary>
		/// 遭遇時のバトルパーティに対する戦闘優位クリア
		/// </summary>
		public void clearAdvantage()
		{
			// Unlike setAdvantage, this does not reset the performed flags.
			m_Advantage	= eAdvantage.None;
		}


		/// <summary>
		/// 隊長侍かどうか
		/// </summary>
		public bool isLeaderSamurai()
		{
			// The leader is deck slot 0 on the samurai side; an enemy in slot 0 returns false.
			if( m_ActorSide == eActorSide.Samurai && m_ActorIndex == 0 )	return true;
			return false;
		}

		/// <summary>
		/// 共鳴侍かどうか
		/// </summary>
		public bool isFriendSamurai()
		{
			if( m_ActorSide == eActorSide.Samurai )
			{
				// Looks up the acting slot in the deck and reports its Friend flag; for an enemy
				// actor the result is false.
				cSamurai samurai = m_Player.Deck.getSamurai( m_ActorIndex );
				if( samurai.Friend )							return true;
			}
			return false;
		}

		/// <summary>
		/// 行動関連情報のリセット
		/// チャクラによりくのいちの行動順が変わってしまうためパラメータで調整する
		/// </summary>
		public void resetActionParam( bool keepActor = false )
		{
			// keepActor true keeps the actor index and action cycle counters so the same actor can
			// continue; everything else below is per-action and is always cleared.
			if( !keepActor )
			{
				m_ActorIndex	= -1;
				m_ActCycle		= 1;
				m_ActCycleNum	= 0;
			}
			m_TargetIndex	= -1;
			m_ExemptMP		= false;
			m_ExemptChakra	= false;
			m_CutIn			= false;
			m_Heal			= 0;
			m_InterruptDamage			= 0;
			m_InterruptElementCritical	= false;
			m_InterruptHit				= false;
			m_InterruptExecute			= false;

			m_CommandActionData	= null;
			m_EnemyActionData	= null;
			m_KunoichiCommandData	= null;
			m_LastActionHero	= false;

			// Every target slot returns to no hit, normal damage type, zero damage, a rate
			// multiplier of 1 and zero absorption, reflection and barrier rates.
			for( int i = 0; i < Constants.ENEMY_MAX; i++ )
			{
				m_Hit[i]			=	false;
				m_DamageType[i]		=	eDamageType.Normal;
				m_Damage[i]			=	0;
				m_TotalDamage[i]	=	0;
				m_AllAttackDamage[i]	=	0;
				m_AllAttackDamageType[i]	=	eDamageType.Normal;
				m_Critical[i]		=	false;

				m_ElementCritical[i]=	false;
				m_ResistElementRate[i]=	1f;
				m_AbsorptionRate[i]	=	0f;
				m_Absorption[i]		=	0;
				m_ReflexRate[i]		=	0f;

				m_WallRate[i]		=	0.0f;

				m_Down[i]			=	false;
				m_DownTotal[i]		=	false;
				m_Stun[i]			=	false;
			}

			m_ReflexDamage				=	0;
			m_ReflexToAbsorptionRate	=	0f;
			m_ReflexToAbsorption		=	0;
			m_ReflexToInvalid			=	false;
			m_SlipDown					=	false;
			m_LastActionIsDown			=	false;
			m_ChakraKunoichiMulti		= 	eKunoichi.None;

			m_BattleStatus.Clear();
			m_SupportHitArray.Clear();
			m_actionFeedbackCounter				= 0;
			m_actionFeedbackCounter2			= 0;
			m_FeedbackAbsorptionAndReflexCounter= 0;
			m_actionFeedbackTotalDamageCounter	= 0;
			m_AllAttack					= false;
			m_StatusAction				= false;

			// m_isEnemyDeadOnStart and m_Enemy are both ENEMY_MAX long, so each slot is checked
			// once.
			for( int i = 0; i < m_isEnemyDeadOnStart.Length; i++ )
			{
				if( m_Enemy[i] != null ){
					m_isEnemyDeadOnStart[i]	= m_Enemy[i].IsDead;
				} else {
					m_isEnemyDeadOnStart[i]	= true;
				}
			}

			// Evaluated after the per-slot dead flags are refreshed.
			m_AlreadyDownAllEnemy			= checkDownAllEnemy();

			initCooperation();
			m_KunoichiPursuit				= null;

			// Series approval and count are cleared here, so a series must be approved again for
			// each new action.
			m_isApprovedAttackSeries		= false;
			m_AttackSeriesCount				= 0;
			m_AllAttackFinish				= false;
		}

		/// <summary>
		/// 行動者側で続行する連撃が有るかどうか
		/// 連撃申請されている事が前提
		/// </summary>
		public bool checkApprovedAttackSeries()
		{
			// Without approval the answer is false before any actor or target is examined.
			if( !isApprovedAttackSeries)	return	false;

			if( m_ActorSide == eActorSide.Samurai )
			{
				// An empty or dead acting samurai ends the series at once.
				cSamurai samurai	= m_Player.Deck.getSamurai( m_ActorIndex );
				if( samurai == null || samurai.IsDead )	return	false;

				cEnemy enemy		= null;

				switch( m_CommandActionData.AttackSeriesType )
				{
				case eAttackSeriesType.Focus:		// 特定の敵を集中して撃破する
					enemy	= Enemy[TargetIndex];
					// Example: target HP 100 with 80 recorded damage continues; HP 80 with 80
					// damage stops unless the target is flagged as overkill.
					return	( enemy != null && !enemy.IsDead && ( enemy.HP > Damage[TargetIndex] || enemy.IsOverKill) );

				case eAttackSeriesType.Loose:		// ばらけている
				case eAttackSeriesType.Series:		// ～連突き
					// Continues as soon as any living enemy would survive its recorded damage or
					// is flagged as overkill; returns false when none is left.
					for( int i = 0; i < Enemy.Length; i++ )
					{
						enemy	= Enemy[i];
						if( enemy == null )					continue;
						if( enemy.IsDead )					continue;
						if( enemy.HP <= Damage[i] && !enemy.IsOverKill )		continue;

						// 一人でも残っていれば続ける
						return	true;
					}

					return	false;

				// Other series types leave the switch and reach the final false.
				default:
					break;
				}
			}
			else
			{
				// Mirrors the samurai branch with the enemy as actor, checking the acting enemy
				// slot first.
				cEnemy enemy		= Enemy[m_ActorIndex];
				if( enemy == null || enemy.IsDead )			return	false;

				cSamurai samurai	= null;

				switch( m_EnemyActionData.AttackSeriesType )
				{
				case eAttackSeriesType.Focus:		// 特定の敵を集中して撃破する
					samurai				= m_Player.Deck.getSamurai( TargetIndex );
					return	( samurai != null && !samurai.IsDead && ( samurai.HP > Damage[TargetIndex] || samurai.IsOverKill) );

				case eAttackSeriesType.Loose:		// ばらけている
				case eAttackSeriesType.Series:		// ～連突き
					// Damage is indexed by deck slot here, matching samurai targets.
					for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
					{
						samurai			= m_Player.Deck.getSamurai( i );
						if( samurai == null )				continue;
						if( samurai.IsDead )				continue;
						if( samurai.HP <= Damage[i] && !samurai.IsOverKill )		continue;

						// 一人でも残っていれば続ける
						return	true;
					}

					return	false;
				}
			}

			// Reached for series types without a case in either branch, which end the series.
			return	false;
		}
	}
}
