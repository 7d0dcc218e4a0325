/*
 * Holds the battle scene's fixed numbers and sound cue names in one static class: party and enemy
 * slot counts, reward and skill limits, hate gains, timings, camera and sizing rates, and voice
 * cue identifiers. Most values are const and are compiled into the code that reads them; the hate
 * values and voice names are static readonly and are read at run time. Several counts are aliases
 * of one another or of cDeck, so changing a source value changes every alias.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	static class Constants
	{
		public const int c_SamuraiMax = 4;

		/// <summary>
		/// Taken from cDeck so battle and deck code share one limit; for this line to compile, that
		/// value must itself be a const.
		/// </summary>
		public const int DECK_MAX = Samurai.App.Common.cDeck.SamuraiMax;

		public const int DECK_MAX_MAIN = Samurai.App.Common.cDeck.RegularMax;

		public const int SAMURAI_NUM = c_SamuraiMax;

		/// <summary>
		/// ENEMY_NUM and ENEMY_MAX both alias c_EnemyMax; C# allows a const to refer to one
		/// declared further down the class.
		/// </summary>
		public const int ENEMY_NUM = c_EnemyMax;

		public const int ENEMY_MAX = c_EnemyMax;

		public const int c_SamuraiActiveMax = 4;

		public const int c_EnemyMax = 5;

		/// <summary>
		/// Written as a literal: it equals c_SamuraiMax plus c_EnemyMax (4 + 5 = 9) but does not
		/// follow either of them if one changes.
		/// </summary>
		public const int c_ActorMax = 9;

		public const int c_KunoichiSkillMax = 5;

		public const int c_LeaderSkillMax = 1;

		public const int c_GetChakraMax = 6;

		public const int c_EnemyRewardMax = 10;

		public const int c_BattleRewardMax = 5;

		public const float c_WaitTime = 1.0f;

		public const float c_WaitTimeGuard = 0.01f;

		public const float c_TargetSizeRate = 1.0f;

		public const float c_ActorHeight = 0.2f;

		public const int c_RewardRarelityBorder = 6;

		/// <summary>
		/// These are static readonly rather than const, so they cannot be used where C# needs a
		/// constant expression, such as a case label or an attribute argument.
		/// </summary>
		public static readonly int c_HateSingleAttack = 10;

		public static readonly int c_HateAllAttack = 20;

		public static readonly int c_HateDown = 10;

		public static readonly int c_HateFatal = 20;

		public static readonly int c_HateProvocation = 50;

		public static readonly int c_HateGainMax = 99;

		public const int c_GetChakra = 10;

		public const int c_TurnMax = 99;

		public const int c_CommandIndexDefence = 0;
		public const int c_CommandIndexAttack = 1;

		public const int c_PvpSamuraiMax = 4;

		public const int c_PvpEnemyMax = 4;

		/// <summary>
		/// Derived, unlike c_ActorMax: 4 + 4 gives 8, and the value follows any change to either
		/// side.
		/// </summary>
		public const int c_PvpActorMax = c_PvpSamuraiMax + c_PvpEnemyMax;

		public const float c_PvpJudgementTime = 3.0f;

		public const int c_CalcMax = 5;

		// 侍集合（全体攻撃準備）時のカメラのタイプ
		//		0：7人を全て表示する（奥のアン子の位置から），
		//		1：3人を全て表示する（侍専用の位置から），
		//		2：3人を全て表示し，アン子ズームインエフェクトも行う，
		//		3：7人を全て表示する(奥のアン子の位置から),enemyをSideに特化した処理
		//		4：3人を全て表示し，敵が吹っ飛ぶ処理が終了した状態から開始
		//		5：3人を全て表示する(侍専用の位置から),enemyをSideに特化した処理
		//		6:  7人を全て表示する(奥のアン子の位置から) ※カメラのposとrot固定
		public const int c_SamuraiEntireCamera = 6;

		// 侍集合時、グローバルカメラの通常カメラへの補間時間（秒）
		public const float c_MoveGlobalCameraToEntireSec = 0.0f;
		public const float c_MoveGlobalCameraToLastEntireSec = 0.25f;
		// LastStatus時の侍集合時間
		public const float c_MoveGlobalCameraToLastSamuraiEntireSec = 0.25f;

		// 侍集合時、グローバルカメラを通常カメラよりどれだけ引くか
		public const float c_MoveGlobalCameraBackDistanceRate = 1.0f;
		
		public const float c_KunoichiSizeRate = 0.9f;

		//敵、侍を挟んだ攻撃等での配置に使用するサイズ。個々のモデル比率からSideジャンプに必要な配置間隔を調整する
		public const float c_EnemySideSizeRate = 1.0f;

		//武器破壊で攻撃を行うサイズ。個々のモデル比率から、武器破壊モーションに必要な配置間隔を調整する
		public const float c_WeaponBreakRate = 0.5f;

		/// <summary>
		/// Also static readonly, so these cue names are read at run time rather than copied into
		/// callers at compile time.
		/// </summary>
		public static readonly string SAMURAI_VOICE_ALLATTACK_DIALOG = "samurai_battle_0018";
		public static readonly string SAMURAI_VOICE_ALLATTACK_GO = "samurai_battle_0019";
		public static readonly string SAMURAI_VOICE_ALLATTACK_CANCEL = "samurai_battle_0020";
		public static readonly string SAMURAI_VOICE_VICTORY = "samurai_battle_0021";
		public static readonly string SAMURAI_VOICE_DEAD = "samurai_battle_0022";

		//開始
		public static readonly string SAMURAI_VOICE_START = "samurai_battle_0001_R";

		//敵を全て倒したら
		public static readonly string KUNOICHI_VOICE_ENEMYDOWN = "kunoichi_battle_0005";
		//1 人戦闘不能になったら
		public static readonly string KUNOICHI_VOICE_SAMURAIDOWN_R = "kunoichi_battle_0021_R";
		public static readonly string KUNOICHI_VOICE_SAMURAIERR = "kunoichi_battle_0024";
		//アイテム使用後
		public static readonly string KUNOICHI_VOICE_USEITEM = "kunoichi_battle_0019";
		//開始（継続チャレンジ時）
		public static readonly string KUNOICHI_VOICE_START_R = "kunoichi_battle_0002_R";
		//継続確認ダイアログ（勝利時）
		public static readonly string KUNOICHI_VOICE_REQUEST_CONTINUE = "kunoichi_battle_0027";
		//継続実行後
		public static readonly string KUNOICHI_VOICE_EXEC_CONTINUE = "kunoichi_battle_0028";
		//勝利時
		public static readonly string KUNOICHI_VOICE_WIN = "kunoichi_battle_0029_R";
		//敗北時
		public static readonly string KUNOICHI_VOICE_LOSE = "kunoichi_battle_0037_R";
		public static readonly string KUNOICHI_VOICE_PURSUIT = "kunoichi_battle_0056";
		public static readonly string KUNOICHI_VOICE_FINISH = "kunoichi_battle_0057";
	}

}
