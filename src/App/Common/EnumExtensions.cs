using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// Every enum here takes implicit sequential values after its first member, so inserting a
	/// member in the middle shifts every later value; stored or transmitted integers would then map
	/// to a different name, and new members belong just before Max.
	/// </summary>
	public enum eSamuraiSkillEnableForAll{
		None = 0,
		Enable,
		Disable,
		Max,

		Empty = None,
	}

	/// <summary>
	/// Max works as the count of sort keys and can bound a loop over them or a cycling sort-order
	/// index.
	/// </summary>
	public enum eSamuraiSort
	{
		None = 0,
		Rare,
		Level,
		Rank,
		Grade,
		Element,
		SLuck,
		Cost,
		WeaponType,
		HP,
		Power,
		Atk,
		Def,
		MAtk,
		MDef,
		Agi,
		Luck,
		Faith,
		Care,
		AtkCrt,
		DefCrt,
		MAtkCrt,
		MDefCrt,
		Favorite,
		Serial,
		Material,
		Type,
		Count,
		SamuraiType,
		Max,

		Default = None,
	}

	public enum eSamuraiSpecialType
	{
		None,
		Attack1,	//単体攻撃1
		Heal1,		//単体回復1
		Effect1,	//エフェクト発動効果1
		Max
	}

	public enum eSamuraiThumbType
	{
		None,
		/// <summary>
		/// None is implicitly 0 and Simple is pinned to 1, so the pin has no effect on the
		/// numbering; there is no Max member here to bound the range.
		/// </summary>
		Simple = 1,
		Normal,
		Full,
		ElementOnly
	}

	public enum eSamuraiType
	{
		None = 0,
		Attack,
		Defence,
		Balance,
		Physical,
		Agile,
		Lucky,
		Max,

		/// <summary>
		/// Not types of a samurai's own: a friend's placeholder, and a samurai lent by a quest.
		/// </summary>
		Dummy = Max + 1,
		QUEST,
	}

	public enum eScrollKind
	{
		None = 0,
		SmithBase,					//武器錬成選択武器スクロールリスト
		SmithMaterial,					//武器錬成素材選択素材リスト
		WeaponList,						//武器一覧選択武器スクロールリスト
		UnitList,						//戦士一覧選択戦士スクロールリスト
		UnitMaterial,					//戦士合成選択素材スクロールリスト
		PartyOrganization,				//編成（部隊選択）
		UnitChangeBaseList,				//戦士交換選択戦士スクロールリスト（ベース）
		WeaponChangeBaseList,			//武器交換スクロールリスト
		WeaponSmithDrillStandby1,		//武器錬成戦士ドリル待機中進捗（火時計）
		WeaponSmithDrillStandby2,		//武器錬成戦士ドリル待機中進捗（錬成石）
		UnitStrengtheningMaterial,		//戦士強化スクロールリスト
		Max
	}

	public enum eSearchFriendError
	{
		/// <summary>
		/// OK is 0, so a default or zero value means the search succeeded; every nonzero member is
		/// a reason for failure.
		/// </summary>
		OK = 0,
		MyID,
		AlreadyFriend,
		AlreadyRequest,
		NotFound
	}

	public enum eSelectTarget
	{
		/// <summary>
		/// None (value 0) is used as the self target, not as "no target", so a zero-initialised
		/// field selects the acting unit itself.
		/// </summary>
		None = 0,				// 自分
		Random,					// ランダム
		EnemyAll,				// 敵全体
		HighestHP,				// HP最大
		HighestHate,			// ヘイト最大
		WeakEnemy,				// 弱点属性
		WeakElement,			// 弱属性
		SamuraiType,			// 職業タイプ
		WeaponType,				// 武器タイプ
		HighestParameter,		// 能力値最大
		LowestParameter,		// 能力値最小
		PartyBoss,				// 部隊長
		EnemyID,				// 敵ID
		Max
	}

	public enum eSell
	{
		None = 0,
		WeaponComposite,	// 武器錬成
		WeaponProgress,		// 武器の進化
		SamuraiComposite,	// 戦士の強化合成
		SamuraiRarityComposite,	// 戦士の強化合成（ランク合成）
		/// <summary>
		/// This member keeps its position even though the sale rule it names changed, because
		/// dropping it would renumber Casino, Training, Spa, Market and Store.
		/// </summary>
		SamuraiEquip,		// 戦士が武器を装備しているときに限り、武器売却可能だったが毎回選択する仕様に変更になった
		CasinoDrumUp,
		CasinoSlotPlay,
		Training,
		Spa,
		Market,
		Store,
		Max
	}


	public enum eSex
	{
		None = 0,
		Male,
		Female,
		Max,

		Non = None,
		EvsNull = None,
	}

	public enum eSkillEffect
	{
		None = 0,
		ShowChakra,				// チャクラ表示
		BoostChakra,			// チャクラ獲得量上昇
		QuickAction,			// 味方のターン開始
		BoostAtk,				// 力上昇
		BoostMAtk,				// スピリット上昇
		BoostDef,				// 体力上昇
		BoostMDef,				// 精神上昇
		BoostAgi,				// 速度上昇
		BoostLuck,				// 運上昇
		BoostCare,				// 愛情上昇
		HealHp,					// 回復上昇
		MpEconomy,				// 戦闘BP消費節約
		BoostSword,				// 剣の与ダメージ上昇
		BoostAxe,				// 斧の与ダメージ上昇
		BoostSpear,				// 槍の与ダメージ上昇
		BoostBow,				// 弓の与ダメージ上昇
		BoostGun,				// 砲の与ダメージ上昇
		BoostStaff,				// 杖の与ダメージ上昇
		BoostMen,				// 男性データの与ダメージ上昇
		BoostWomen,				// 女性データの与ダメージ上昇
		BoostPhysical,			// 物理攻撃の与ダメージ上昇
		BoostMagic,				// スキルやお札の与ダメージ上昇
		BoostSamuraiSkillRate,	// スキル発動率上昇
		BattleRewardNumber,		// 戦闘報酬の魚の数
		BattleRewardBoostExp,	// 経験値アップ
		CureConfuse,			// 行動してもカードを引かない（混乱の解除）
		QuickActionMyself,		// 自分のターン開始
		ClearNegativeStatus,	// 不利な状態異常の解除
		SuccessHit,				// 命中上昇
		SuccessCritical,		// 必殺上昇
		SuccessNegativeStatus,	// 状態異常成功率上昇
		AvoidPhysical,			// 物理回避上昇
		AvoidMagic,				// 魔法回避上昇
		AvoidNegativeStatus,	// 状態異常回避上昇
		BoostHealHP,			// 回復上昇
		AddAllAttackCount,		// 攻撃回数増加（全員）
		KunoichiPursuit,		// くノ一の追撃
		LastmanStanding,		// 孤軍奮闘
		UnderPhysicalDamage,	// 物理受ダメージ上昇
		UnderMagicDamage,		// 魔法受ダメージ上昇
		RecoveryDown,			// 回復効果低下
		BoostFaith,				// 信仰上昇
		BoostSpAtk,				// 特殊力上昇
		BoostSpDef,				// 特殊体力上昇
		BoostSpMAtk,			// 特殊スピリット上昇
		BoostSpMDef,			// 特殊精神上昇
		BoostDamage,			// ダメージ上昇
		UnderFireDamage,		// 火属性の受ダメージアップ
		UnderWaterDamage,		// 水属性の受ダメージアップ
		UnderThunderDamage,		// 雷属性の受ダメージアップ
		UnderWindDamage,		// 風属性の受ダメージアップ
		UnderLightDamage,		// 光属性の受ダメージアップ
		UnderDarkDamage,		// 闇属性の受ダメージアップ
		AvoidDown,				// 回避低下
		BoostFireDamage,		// 火属性の敵に与ダメージアップ
		BoostWaterDamage,		// 水属性の敵に与ダメージアップ
		BoostThunderDamage,		// 雷属性の敵に与ダメージアップ
		BoostWindDamage,		// 風属性の敵に与ダメージアップ
		BoostLightDamage,		// 光属性の敵に与ダメージアップ
		BoostDarkDamage,		// 闇属性の敵に与ダメージアップ
		AvoidPhysicalAndMagic,	// 物理魔法回避上昇
		AvoidAgainstAction,		// 迎撃行動効果
		UnderDamage,			// 受けダメージ上昇
		ReduceCP,				// CP減少
		MicroDamage,			// 微ダメージ
		MicroDamageElement,		// 属性微ダメージ
		MicroDamageAttackType,	// 種別攻撃微ダメージ
		ReflexPhysical,			// 物理反射
		ReflexElement,			// 属性反射
		WallPhysical,			// 物理軽減壁
		WallElement,			// 属性軽減壁
		ClearReflexPhysical,	// 物理反射解除
		ClearReflexElement,		// 属性反射解除
		ClearWallPhysical,		// 物理壁解除
		ClearWallElement,		// 属性壁解除
		Anti_Physical,			// 物理完全反射
		Anti_Magic,				// 魔法完全反射
		Incapacitate,			// 麻痺
		Confuse,				// 混乱
		Ban_Physical,			// 封刃
		Ban_Magic,				// 封力
		Poison,					// 毒
		HeavyPoison,			// 猛毒
		BoostAllParam,			// 能力値上昇（全て）
		ClearNegativeParameter,	// 能力値変動の解除（下降）
		ClearNegativeAll,		// 不利な状態異常の解除（全て）
		ClearPositiveParameter,	// 能力値変動の解除（上昇）
		ClearPositiveStatus,	// 有利な状態異常の解除
		ClearPositiveAll,		// 状態異常の解除（有利状態）
		GainHate,				// ヘイト獲得量上昇
		InvalidDamage,			// ダメージ無効化
		InvalidPhysical,		// 物理ダメージ無効化
		InvalidMagic,			// 魔法ダメージ無効化
		Fear,					// ビビリ
		Debility,				// 衰弱
		Age,					// 老人
		Angry,					// 怒り
		ResistanceDmg_ENone,	// 属性無し耐性
		ResistanceDmg_Fire,		// 火属性耐性
		ResistanceDmg_Water,	// 水属性耐性
		ResistanceDmg_Thunder,	// 雷属性耐性
		ResistanceDmg_Wind,		// 風属性耐性
		ResistanceDmg_Light,	// 光属性耐性
		ResistanceDmg_Dark,		// 闇属性耐性
		ResistanceDmg_Almighty,	// 万能属性耐性
		ResistanceDmg_WNone,	// 武器無し耐性
		ResistanceDmg_Sword,	// 剣属性耐性
		ResistanceDmg_Axe,		// 斧属性耐性
		ResistanceDmg_Spear,	// 槍属性耐性
		ResistanceDmg_Bow,		// 弓属性耐性
		ResistanceDmg_Gun,		// 銃属性耐性
		ResistanceDmg_Staff,	// 杖属性耐性
		RAbsDmg_ENone,			// 属性無し相性属性吸収
		RAbsDmg_Fire,			// 火属性相性属性吸収
		RAbsDmg_Water,			// 水属性相性属性吸収
		RAbsDmg_Thunder,		// 雷属性相性属性吸収
		RAbsDmg_Wind,			// 風属性相性属性吸収
		RAbsDmg_Light,			// 光属性相性属性吸収
		RAbsDmg_Dark,			// 闇属性相性属性吸収
		RAbsDmg_Almighty,		// 万能属性相性属性吸収
		RAbsDmg_WNone,			// 武器無し相性属性吸収
		RAbsDmg_Sword,			// 剣属性相性属性吸収
		RAbsDmg_Axe,			// 斧属性相性属性吸収
		RAbsDmg_Spear,			// 槍属性相性属性吸収
		RAbsDmg_Bow,			// 弓属性相性属性吸収
		RAbsDmg_Gun,			// 銃属性相性属性吸収
		RAbsDmg_Staff,			// 杖属性相性属性吸収
		RRefDmg_ENone,			// 属性無し相性属性反射
		RRefDmg_Fire,			// 火属性相性属性反射
		RRefDmg_Water,			// 水属性相性属性反射
		RRefDmg_Thunder,		// 雷属性相性属性反射
		RRefDmg_Wind,			// 風属性相性属性反射
		RRefDmg_Light,			// 光属性相性属性反射
		RRefDmg_Dark,			// 闇属性相性属性反射
		RRefDmg_Almighty,		// 万能属性相性属性反射
		RRefDmg_WNone,			// 武器無し相性属性反射
		RRefDmg_Sword,			// 剣属性相性属性反射
		RRefDmg_Axe,			// 斧属性相性属性反射
		RRefDmg_Spear,			// 槍属性相性属性反射
		RRefDmg_Bow,			// 弓属性相性属性反射
		RRefDmg_Gun,			// 銃属性相性属性反射
		RRefDmg_Staff,			// 杖属性相性属性反射
		RDwn_ENone,				// 属性無し弱点
		RDwn_Fire,				// 火属性弱点
		RDwn_Water,				// 水属性弱点
		RDwn_Thunder,			// 雷属性弱点
		RDwn_Wind,				// 風属性弱点
		RDwn_Light,				// 光属性弱点
		RDwn_Dark,				// 闇属性弱点
		RDwn_Almighty,			// 万能属性弱点
		RDwn_WNone,				// 武器無し弱点
		RDwn_Sword,				// 剣属性弱点
		RDwn_Axe,				// 斧属性弱点
		RDwn_Spear,				// 槍属性弱点
		RDwn_Bow,				// 弓属性弱点
		RDwn_Gun,				// 銃属性弱点
		RDwn_Staff,				// 杖属性弱点
		RCond_Incapacitate,		// 状態異常麻痺耐性
		RCond_Confuse,			// 状態異常混乱耐性
		RCond_Ban_Physical,		// 状態異常封刃耐性
		RCond_Ban_Magic,		// 状態異常封力耐性
		RCond_Poison,			// 状態異常毒耐性
		RCond_HeavyPoison,		// 状態異常猛毒耐性
		RCond_Fear,				// 状態異常ビビリ耐性
		RCond_Debility,			// 状態異常衰弱耐性
		RCond_Age,				// 状態異常老人耐性
		RCond_Angry,			// 状態異常怒り耐性
		AddWeakENone,			// 属性無し弱点付加
		AddWeakFire,			// 火属性弱点付加
		AddWeakWater,			// 水属性弱点付加
		AddWeakThunder,			// 雷属性弱点付加
		AddWeakWind,			// 風属性弱点付加
		AddWeakLight,			// 光属性弱点付加
		AddWeakDark,			// 闇属性弱点付加
		AddWeakAlmighty,		// 万能属性弱点付加
		AddWeakWNone,			// 武器無し弱点付加
		AddWeakSword,			// 剣属性弱点付加
		AddWeakAxe,				// 斧属性弱点付加
		AddWeakSpear,			// 槍属性弱点付加
		AddWeakBow,				// 弓属性弱点付加
		AddWeakGun,				// 銃属性弱点付加
		AddWeakStaff,			// 杖属性弱点付加
		GuardKillENone,			// 場に出ている味方全員の属性無し即死攻撃を防ぐ
		GuardKillFire,			// 場に出ている味方全員の火属性即死攻撃を防ぐ 
		GuardKillWater,			// 場に出ている味方全員の水属性即死攻撃を防ぐ 
		GuardKillThunder,		// 場に出ている味方全員の雷属性即死攻撃を防ぐ 
		GuardKillWind,			// 場に出ている味方全員の風属性即死攻撃を防ぐ 
		GuardKillLight,			// 場に出ている味方全員の光属性即死攻撃を防ぐ 
		GuardKillDark,			// 場に出ている味方全員の闇属性即死攻撃を防ぐ 
		GuardKillAlmighty,		// 場に出ている味方全員の万能属性即死攻撃を防ぐ  
		GuardKillWNone,			// 場に出ている味方全員の武器無し即死攻撃を防ぐ 
		GuardKillSword,			// 場に出ている味方全員の剣属性即死攻撃を防ぐ 
		GuardKillAxe,			// 場に出ている味方全員の斧属性即死攻撃を防ぐ 
		GuardKillSpear,			// 場に出ている味方全員の槍属性即死攻撃を防ぐ 
		GuardKillBow,			// 場に出ている味方全員の弓属性即死攻撃を防ぐ 
		GuardKillGun,			// 場に出ている味方全員の銃属性即死攻撃を防ぐ 
		GuardKillStaff,			// 場に出ている味方全員の杖属性即死攻撃を防ぐ 
		/// <summary>
		/// Reserve198 through Reserve300 hold places in the numbering so later effects can take a
		/// Reserve slot by renaming it; removing any of them would shift Max and every value after
		/// it.
		/// </summary>
		Reserve198,
		Reserve199,
		Reserve200,
		Reserve201,
		Reserve202,
		Reserve203,
		Reserve204,
		Reserve205,
		Reserve206,
		Reserve207,
		Reserve208,
		Reserve209,
		Reserve210,
		Reserve211,
		Reserve212,
		Reserve213,
		Reserve214,
		Reserve215,
		Reserve216,
		Reserve217,
		Reserve218,
		Reserve219,
		Reserve220,
		Reserve221,
		Reserve222,
		Reserve223,
		Reserve224,
		Reserve225,
		Reserve226,
		Reserve227,
		Reserve228,
		Reserve229,
		Reserve230,
		Reserve231,
		Reserve232,
		Reserve233,
		Reserve234,
		Reserve235,
		Reserve236,
		Reserve237,
		Reserve238,
		Reserve239,
		Reserve240,
		Reserve241,
		Reserve242,
		Reserve243,
		Reserve244,
		Reserve245,
		Reserve246,
		Reserve247,
		Reserve248,
		Reserve249,
		Reserve250,
		Reserve251,
		Reserve252,
		Reserve253,
		Reserve254,
		Reserve255,
		Reserve256,
		Reserve257,
		Reserve258,
		Reserve259,
		Reserve260,
		Reserve261,
		Reserve262,
		Reserve263,
		Reserve264,
		Reserve265,
		Reserve266,
		Reserve267,
		Reserve268,
		Reserve269,
		Reserve270,
		Reserve271,
		Reserve272,
		Reserve273,
		Reserve274,
		Reserve275,
		Reserve276,
		Reserve277,
		Reserve278,
		Reserve279,
		Reserve280,
		Reserve281,
		Reserve282,
		Reserve283,
		Reserve284,
		Reserve285,
		Reserve286,
		Reserve287,
		Reserve288,
		Reserve289,
		Reserve290,
		Reserve291,
		Reserve292,
		Reserve293,
		Reserve294,
		Reserve295,
		Reserve296,
		Reserve297,
		Reserve298,
		Reserve299,
		Reserve300,
		/// <summary>
		/// Max follows Reserve300 and sits one past the last real value, so it can bound a loop or
		/// size an array indexed by effect; it is not itself an effect.
		/// </summary>
		Max
	}

	public enum eSkillTerm
	{
		None = 0,
		/// <summary>
		/// The No001 to No042 members match their ordinal numbers, so No001 is 1 and No042 is 42,
		/// the value just below Max (43); renumbering would break that match.
		/// </summary>
		No001,		// 1
		No002,
		No003,
		No004,
		No005,
		No006,
		No007,
		No008,
		No009,
		No010,	//10
		No011,
		No012,
		No013,	// 城ピット内（経営事務所）で武具職人との会話	
		No014,
		No015,
		No016,
		No017,	// 住居でアバター選択時
		No018,
		No019,
		No020,	// 20
		No021,
		No022,
		No023,
		No024,
		No025,
		No026,
		No027,	//市場ハウスでの会話
		No028,	//冒険譚ホール会話
		No029,	// インタビュー動画再生
		No030,	// 30
		No031,	// 温泉会話
		No032,	// 忍者村会話
		No033,	// コテージ/ログハウス会話
		No034,	// 飲食店会話
		No035,	// 化粧品売り場会話
		No036,	// 家事ハウス会話
		No037,	// レストラン会話
		No038,	// ショッピングモール会話
		No039,	// 神社会話
		No040,
		No041,
		No042,
		Max
	}

	/// <summary>
	/// These timings are listed in the order the comments describe a quest and battle unfolding,
	/// but the enum values alone do not enforce that order; any code that compares timings
	/// numerically relies on it.
	/// </summary>
	public enum eSkillTiming
	{
		None,
		GemAppear,		// ジェム出現タイミング
		StartQuest,		// クエスト開始
		StartBattle,	// 戦闘開始
		EndBattle,		// 戦闘終了
		StartAction,	// 行動開始
		HalfAction,		// 行動中間
		EndAction,		// 行動終了
		StartTurn,		// ターン開始
		BattleResult,	// 戦闘結果
		CheckStatus,	// 状態確認
		CalcAction,		// 魚示し確定演算
		ShowDirection,	// 魚演出
		EndTurn,		// ターン終了
		Max
	}

	public enum eSkillType
	{
		/// <summary>
		/// Quest is value 0 and there is no None member, so a default or uninitialised field reads
		/// as a Quest skill rather than an empty one.
		/// </summary>
		Quest = 0,
		Support,
		Battle,
		Base,
		Max
	}

	/// <summary>
	/// No001 to No010 take the values 1 to 10 and Max is 11, so a valid ticket lies in the range 1
	/// to Max - 1.
	/// </summary>
	public enum eSkipTicket
	{
		None = 0,
		No001,
		No002,
		No003,
		No004,
		No005,
		No006,
		No007,
		No008,
		No009,
		No010,
		Max
	}


	public enum eSpa
	{
		None = 0,
		No001,
		Max,

		/// <summary>
		/// The three spa places.
		/// </summary>
		No1 = No001,
		No2,
		No3,
	}
	
	/// <summary>
	/// Positive and Negative mark a raised or lowered stat, while None marks a stat with no trend.
	/// </summary>
	public enum eStatusTrend
	{
		None = 0,
		Positive,	// プラス
		Negative,	// マイナス
		Max
	}


	/// <summary>
	/// OneShot means the effect fires once, and the later members name the point at which a lasting
	/// effect ends or ticks.
	/// </summary>
	public enum eTimingSkillEffectEnd
	{
		None,
		OneShot,			//効果1回のみ
		EndAction,			//暗殺（行動終了時）
		EndActorTurn,		//行動者のターン毎
		EndEffectSamuraiTurn,	//効果侍のターン毎
		EndTurn,				//ターン終了時
		Max
	}

	public enum eTraining
	{
		None = 0,
		Beginner,
		Middle,
		Senior,
		Master,
		Max,

		/// <summary>
		/// The trainings by what they raise, Beginner to Master in order.
		/// </summary>
		eNone = None,
		Guard = Beginner,
		Agility = Middle,
		Stupid = Senior,
		Wisdom = Master,
	}

	public enum eTutorialItem{
		None = 0,
		Image,
		Text,
		Both,
		Max
	}
	

	/// <summary>
	/// There is no Max member, so code cannot take the member count from this enum the way it can
	/// from the others.
	/// </summary>
	public enum eUseMobileItemSituation
	{
		None = 0,
		Field,
		Battle,
	}


	/// <summary>
	/// Values start at 0 with the first screen and there is no None or Max member, so a default
	/// field reads as the story-mode screen.
	/// </summary>
	public enum eUIEnvironment{
		P00_Common_StoryMode = 0,
		P00_Common_UnitDetail,
		P01_MyPage,
		P01_MyPage_HeroDetail,
		P04_Unit_DeckEdit,
		P04_Unit_UnitGrowthDetailStatus,
		P06_Gacha_RareUnitGacha,
		P20_City_Top,
		P21_Healing_Top,
		Demo3D,
	}
}
