/*
 * Plain data classes that the battle controller fills by copying from the battle server's RPC
 * types. A MultiplayBattleQueue describes one action: its actor, the chosen samurai, weapon and
 * skill, one result per target in Condition, and the actor's own result in ConditionExecutor. Each
 * result carries MultiplayBattleStatus id/param pairs. MultiplayBattlePlayerLogin holds a player's
 * profile, HP and statuses. None of these classes has logic; every field is public.
 */
namespace Samurai.App.Battle
{
#region クライアントから送信

public class MultiplayBattleQueue
{
	public bool									isPlayer;
	public bool									isCounter;
	public short								actionId;
	public short								samuraiIndex;
	public short								weaponIndex;
	public short								skillIndex;
	public int									actorIndexInt;
	public long									waitTime;
	public MultiplayBattleActionCondition[]		Condition;
	public MultiplayBattleExecutorCondition		ConditionExecutor;
};

public class MultiplayBattleActionCondition
{
	public int									targetIndex;
	public int									AfterHP;
	public ushort								SkillSamurai;
	public ushort								SkillID;
	public bool									Hit;
	public bool									SupportHit;
	public bool									Critical;
	public bool									ElementCritical;
	public MultiplayBattleStatus[]				BattleStatus;
};

public class MultiplayBattleExecutorCondition
{
	// 自分が毒ダメージを食らうかどうか
	public bool									Poison;
	public int									AfterHP;
	public MultiplayBattleStatus[]				BattleStatus;
};

#endregion クライアントに送信

#region クライアントから受信

// ログイン
public class MultiplayBattlePlayerLogin
{
	public string								questToken;
	public short								Kunoichi;
	public string								Id;
	public int									PlayerIntId;
	public int									Hp;
	public int									HpMax;
	public int									TotalPower;
	public string								Name;
	public MultiplayBattleStatus[]				BattleStatus;
};

public class MultiplayBattleStatus
{
	public ushort								id;
	public int									param;
};

#endregion クライアントから受信
}
