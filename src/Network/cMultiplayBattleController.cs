/*
 * Turns battle RPC server callbacks into cBattleRemote commands on a queue exposed through
 * CommandQueue. auth connects and logs in, pumping the client each frame until login or failure.
 * After that, a DontDestroyOnLoad monitor object calls Update every frame while the client runs,
 * and its quit event triggers logout and cleanup. The shared instance comes from Generate, which
 * tears down any previous one first. Bots get separate instances with their own monitor names. The
 * request methods send player commands through the client's Rpc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Battle;
using Common = Samurai.App.Common;

namespace Samurai.Network
{
public class cMultiplayBattleController : iMultiplayClientListener
{
#region 変数

/// <summary>
/// Set only by Generate; bot controllers are never stored here. Destroy clears it only when it
/// points to the same instance.
/// </summary>
static private cMultiplayBattleController					g_instance;

/// <summary>
/// Filled by the RPC callbacks in the order server events arrive, and emptied by Retire.
/// </summary>
private Queue<Samurai.App.Battle.cBattleRemote.cCommand>	m_CommandQueue = new Queue<Samurai.App.Battle.cBattleRemote.cCommand>();

/// <summary>
/// -1 marks the shared controller. A bot index gives each bot its own monitor name.
/// </summary>
private int													m_botIndex = -1;

private cMultiplayClientMonitor								m_Monitor = null;

private BattleRpcClient										m_Client = null;
#endregion 変数

#region 生成/破棄
public cMultiplayBattleController( int _botIndex = -1 )
{
	m_botIndex = _botIndex;
}
static public cMultiplayBattleController GetInstance()
{
	return g_instance;
}
static public cMultiplayBattleController Generate()
{
	// バトル側でマルチの習得を待たずに倒れてタイトルに戻した際、 MultiPlayState から地上に復帰してしまうことを回避しているリソースが解放されていない問題を解消する
	if (cMultiplayBattleController.g_instance != null)
	{
		// logout closes the old connection, and Destroy removes its monitor and clears g_instance.
		// The replacement's monitor is therefore a new object bound to the new instance.
		cMultiplayBattleController.g_instance.logout();
		cMultiplayBattleController.g_instance.Destroy();
		cMultiplayBattleController.g_instance = null;
	}

	cMultiplayBattleController.g_instance = new cMultiplayBattleController();
	cMultiplayBattleController.g_instance.createMonitor();

	return g_instance;
}
static public cMultiplayBattleController GenerateBot( int botIndex )
{
	// Bots are not kept in g_instance, so the caller holds the only reference to this controller.
	cMultiplayBattleController controller = new cMultiplayBattleController( botIndex );
	controller.createMonitor();

	return controller;
}

public Queue<Samurai.App.Battle.cBattleRemote.cCommand> CommandQueue { get { return m_CommandQueue; } }
#endregion 生成/破棄

#region Monitor
private string MonitorName
{
	get
	{
		// For example, bot 2 gives "Multiplay:BattleControllerMonitor(bot2)", while the shared
		// controller has no suffix.
		return string.Format( "Multiplay:BattleControllerMonitor{0}", (m_botIndex < 0) ? string.Empty : string.Format( "(bot{0})", m_botIndex ) );
	}
}
private void createMonitor()
{
	// An existing object with the same name is reused together with its monitor component, so
	// repeated calls don't stack objects. The listener is then pointed at this controller.
	GameObject rootObject = GameObject.Find( this.MonitorName );
	if( rootObject == null )
	{
		rootObject = new GameObject( this.MonitorName );
		GameObject.DontDestroyOnLoad( rootObject );
	}

	this.m_Monitor = rootObject.GetComponent<cMultiplayClientMonitor>();
	if( this.m_Monitor == null )
	{
		this.m_Monitor = rootObject.AddComponent<cMultiplayClientMonitor>();
	}

	this.m_Monitor.Listener = this;
}

private void deleteMonitor()
{
	GameObject rootObject = GameObject.Find( this.MonitorName );
	if( rootObject != null )
	{
		// The object is renamed before Destroy because Unity destroys it only at the end of the
		// frame. Without the rename, a createMonitor call in the same frame, as in Generate, would
		// find and reuse the dying object.
		rootObject.name = string.Empty;
		GameObject.Destroy( rootObject );
	}
}
#endregion Monitor

#region パブリックメソッド
public void Initialize()
{
}

// 遭遇した敵パーティ
public Common.cEnemyParty party { get; set; }

// バトルサーバにログイン中か
public bool isLogin { get { return m_Client != null && m_Client.Logined; } }

// バトルサーバに接続してログインし、遭遇した敵の情報を受け取る
public IEnumerator auth( string host, int port, int enemyId, int kunoichiHp, string json, System.Action<global::Battle.BattleRpc.MultiplayFieldEnemyUnit> encountCallback )
{
	// Callbacks are bound before Begin, so the login response and later events are handled by this
	// controller.
	m_Client = new BattleRpcClient( host, port, enemyId, kunoichiHp, json, cRevision.AppVersion, cNetworkManager.GetInstance().DlcVersion );
	m_Client.OnMultiplayReauthFailure = this.OnMultiplayReauthFailure;
	m_Client.OnLogin = this.OnMultiplayBattleStartResponse;
	m_Client.OnAssign = this.OnMultiplayBattleAssign;
	// Queue entries arrive as RPC types and are copied into the app's own MultiplayBattleQueue
	// classes before processing.
	m_Client.OnQueue = x => this.OnMultiplayBattleQueue( System.Array.ConvertAll( x, battleQueue ) );
	m_Client.OnExitBattle = this.OnMultiplayBattleExitBattle;
	m_Client.OnExitBattleEscape = this.OnMultiplayBattleExitBattleEscape;
	m_Client.OnExitBattleLose = this.OnMultiplayBattleExitBattleLose;
	m_Client.Begin();
	// The coroutine pumps the client itself each frame until login. It ends early on reauth
	// failure or abort, in which case encountCallback is never called.
	while( !m_Client.Logined )
	{
		if( m_Client.ReauthFailure || m_Client.Abort )
		{
			yield break;
		}
		m_Client.Update();
		yield return null;
	}
	if( m_Client.StartInfo != null && m_Client.StartInfo.FieldEnemyUnit != null )
	{
		// Called only when the start info carries a field enemy unit.
		encountCallback( m_Client.StartInfo.FieldEnemyUnit );
	}
}

public void logout()
{
	if( m_Client != null )
	{
		m_Client.Close( "logout" );
	}
}

public void Destroy()
{
	this.deleteMonitor();

	// シングルトンを除去する
	if (cMultiplayBattleController.g_instance == this)
	{
		cMultiplayBattleController.g_instance = null;
	}
}
public void Update()
{
	// Called each frame by the monitor; the client is pumped only while it reports Running.
	if( m_Client != null && m_Client.Running )
	{
		m_Client.Update();
	}
}

// 味方サムライのコマンド実行
public void RequestMultiplayBattleExecSamuraiCommandSimpleForAlly( ushort command, int target, ushort samurai, ushort weapon, ushort skill )
{
	// Each request method dereferences m_Client, so it needs a prior auth call.
	m_Client.Rpc.MultiplayBattleExecSamuraiCommandSimpleForAlly( command, target, actionInfo( samurai, weapon, skill ) );
}
public void RequestMultiplayBattleExecSamuraiCommandOverallForAlly( ushort command, ushort samurai, ushort weapon, ushort skill )
{
	m_Client.Rpc.MultiplayBattleExecSamuraiCommandOverallForAlly( command, actionInfo( samurai, weapon, skill ) );
}

// 敵に対してのサムライコマンド実行
public void RequestMultiplayBattleExecSamuraiCommandSimpleForEnemy( ushort command, byte target, ushort samurai, ushort weapon, ushort skill )
{
	m_Client.Rpc.MultiplayBattleExecSamuraiCommandSimpleForEnemy( command, target, actionInfo( samurai, weapon, skill ) );
}
public void RequestMultiplayBattleExecSamuraiCommandOverallForEnemy( ushort command, ushort samurai, ushort weapon, ushort skill )
{
	m_Client.Rpc.MultiplayBattleExecSamuraiCommandOverallForEnemy( command, actionInfo( samurai, weapon, skill ) );
}
public void RequestMultiplayBattleEscape()
{
	m_Client.Escape();
}

public void RequestMultiplayBattleContinue( bool is_continue )
{
	m_Client.Rpc.MultiplayContinue( is_continue );
}
public void RequestMultiplayBattleAssignTarget( byte target )
{
	m_Client.Rpc.MultiplayBattleAssignTarget( target );
}

// バトル開始時にアイテムアイテムを使用したことをサーバーに通知する
public void RequestBattleItemUse( int itemCategory, uint itemId )
{
	m_Client.Rpc.MultiplayBattleItemUse( itemCategory, itemId );
}

public Chat.ChatClientLogic ChatLogic()
{
	return m_Client != null ? m_Client.Chat : null;
}

private static global::Battle.BattleRpc.MultiplayBattleActionInfo actionInfo( ushort samurai, ushort weapon, ushort skill )
{
	return new global::Battle.BattleRpc.MultiplayBattleActionInfo { samurai = samurai, weapon = weapon, skill = skill };
}
#endregion パブリックメソッド

#region コマンド処理
private static ArrayList battleStatus( global::Battle.BattleRpc.MultiplayBattleStatus[] statuses )
{
	ArrayList list = new ArrayList();
	foreach( global::Battle.BattleRpc.MultiplayBattleStatus status in statuses )
	{
		// Only the id and param come from the server. Every other constructor argument is a fixed
		// default, including 999 and an empty text.
		list.Add( new Common.cBattleStatus( (Common.eBattleStatus)status.id, status.param, 999, string.Empty, false, Common.eElement.None, Common.eSex.None, Common.eDispSamuraiType.None, false, false, false, Common.eTimingSkillEffectEnd.None, null, Common.eAttackType.None, Common.eElement.None, null, 0, 0 ) );
	}
	return list;
}

private static cBattleRemote.cCommand.cPlayerInfo playerInfo( global::Battle.BattleRpc.MultiplayBattlePlayerLogin login )
{
	return new cBattleRemote.cCommand.cPlayerInfo( (Common.eKunoichi)login.Kunoichi, login.PlayerIntId, login.Name, login.Hp, login.HpMax, login.TotalPower, battleStatus( login.BattleStatus ) );
}

private static MultiplayBattleStatus[] battleStatusOf( global::Battle.BattleRpc.MultiplayBattleStatus[] statuses )
{
	return System.Array.ConvertAll( statuses, x => new MultiplayBattleStatus { id = x.id, param = x.param } );
}

private static MultiplayBattleQueue battleQueue( global::Battle.BattleRpc.MultiplayBattleQueue queue )
{
	return new MultiplayBattleQueue {
		isPlayer = queue.isPlayer, isCounter = queue.isCounter, actionId = queue.actionId, samuraiIndex = queue.samuraiIndex,
		weaponIndex = queue.weaponIndex, skillIndex = queue.skillIndex, actorIndexInt = queue.actorIndexInt, waitTime = queue.waitTime,
		Condition = System.Array.ConvertAll( queue.Condition, x => new MultiplayBattleActionCondition {
			targetIndex = x.targetIndex, AfterHP = x.AfterHP, SkillSamurai = x.SkillSamurai, SkillID = x.SkillID, Hit = x.Hit,
			SupportHit = x.SupportHit, Critical = x.Critical, ElementCritical = x.ElementCritical, BattleStatus = battleStatusOf( x.BattleStatus ) } ),
		ConditionExecutor = new MultiplayBattleExecutorCondition { Poison = queue.ConditionExecutor.Poison, AfterHP = queue.ConditionExecutor.AfterHP,
			BattleStatus = battleStatusOf( queue.ConditionExecutor.BattleStatus ) } };
}

// バトル開始情報から戦闘準備のコマンドを作る
private void OnMultiplayBattleStartResponse( global::Battle.BattleRpc.MultiplayBattleStartInfo info )
{
	cBattleRemote.cCommand.cSetupInfo setup = new cBattleRemote.cCommand.cSetupInfo();
	setup.m_Players = System.Array.ConvertAll( info.logins, playerInfo );
	setup.m_Enemys = new cBattleRemote.cCommand.cEnemyInfo[ info.EnemyCondition.Length ];
	for( int i = 0 ; i < info.EnemyCondition.Length ; i++ )
	{
		global::Battle.BattleRpc.MultiplayBattleStartCondition enemy = info.EnemyCondition[ i ];
		setup.m_Enemys[ i ] = new cBattleRemote.cCommand.cEnemyInfo( enemy.point, enemy.HP, enemy.isDown, battleStatus( enemy.BattleStatus ) );
		// Each enemy position sets one bit, so enemies at points 0 and 2 give 1 | 4 = 5.
		setup.m_ExistEnemy |= 1u << enemy.point;
	}
	this.CommandQueue.Enqueue( cBattleRemote.cCommand.createSetupBattle( setup ) );
}

// 参加と離脱
private void OnMultiplayBattleAssign( global::Battle.BattleRpc.MultiplayBattlePlayerLogin[] logins, int[] logouts )
{
	// Within one assignment event, joins are enqueued before leaves.
	foreach( global::Battle.BattleRpc.MultiplayBattlePlayerLogin login in logins )
	{
		this.CommandQueue.Enqueue( cBattleRemote.cCommand.createAddKunoichi( playerInfo( login ) ) );
	}
	foreach( int logout in logouts )
	{
		this.CommandQueue.Enqueue( cBattleRemote.cCommand.createDeleteKunoichi( logout ) );
	}
}

private void OnMultiplayBattleExitBattle( global::Battle.BattleRpc.MultiplayBattleRewardList reward )
{
	// The server's reward list is stored on the field data, while the exit command itself carries
	// an empty reward list.
	cGameManager.GetInstance().ParamManager.MultiplayFieldData.AddBattleResult( reward );
	this.CommandQueue.Enqueue( cBattleRemote.cCommand.createExitBattle( Samurai.App.Field.eBattleResult.Win, new Samurai.App.Field.cRewardList( 0 ) ) );
}

public void OnMultiplayBattleExitBattleEscape( int val )
{
	Samurai.App.Field.cRewardList itemlist = new Samurai.App.Field.cRewardList( 0 );

	this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createExitBattle( Samurai.App.Field.eBattleResult.Escape, itemlist ) );
}
private void OnMultiplayBattleQueue( MultiplayBattleQueue[] queues )
{
	Debug.Log( "OnMultiplayBattleQueue" );

	foreach( MultiplayBattleQueue queue in queues )
	{
	#region 味方プレイヤーのアクションはクライアントがリクエストしているので何もしない
		#region プレイヤーのターンの行動、OH、くのいちの場合は処理しない → うしみつくのいち実装
		if( queue.actionId == 0 )
		{
			continue;
		}

		if( queue.isPlayer == true )
		{
			Samurai.App.Common.eCommandAction action = (Samurai.App.Common.eCommandAction)queue.actionId;
			// The range check is inclusive at both ends, so both No667 and No699 are skipped.
			// No666 is not skipped; it becomes a kunoichi attack below.
			if( action >= Common.eCommandAction.No667 && action <= Common.eCommandAction.No699 )
			{
				continue;
			}
		}
		#endregion プレイヤーのターンの行動、OH、くのいちの場合は処理しない → うしみつくのいち実装
	#endregion 味方プレイヤーのアクションはクライアントがリクエストしているので何もしない

		#region コマンド処理
		Debug.Log( "queue : " + queue.ToString() );

		for( int i = 0 ; i < queue.Condition.Length ; i++ )
		{
			Debug.Log( "queue.condition[" + i + "] : " + queue.Condition[ i ].ToString() );
		}

		// 発動条件
		bool[] Enable = new bool[ 4 ];

		// 攻撃ヒットするかどうか
		bool[] Hit = new bool[ 4 ];

		// 攻撃クリティカルかどうか
		bool[] Critical = new bool[ 4 ];
		// The per-target arrays have four slots, and condition i fills slot i, so Condition may
		// hold at most four entries. Unused slots keep Enable false, zero damage and target 0.
		bool[] ElementCritical = new bool[ 4 ];

		// ダメージ 回復技なら回復量
		int[] Damage = new int[ 4 ];

		// 対象者 Mulのみ
		int[] Target = new int[ 4 ];

		// サポート攻撃が成功したかしていないか
		bool[] SupportHit = new bool[ 4 ];

		// スキルパネル演出を実行するサムライとスキルIDをサーバーから受け取り、演出を流す際に使用する。キャラクターの素早さで決まる順番と演出順がおかしくなってしまうケースが存在した為に用意した。
		Common.eSamurai[] SkillSamurai = new Common.eSamurai[ 4 ];
		Common.eSamuraiSkill[] SkillID = new Common.eSamuraiSkill[ 4 ];


		for( int i = 0 ; i < queue.Condition.Length ; i++ )
		{
			Enable[ i ] = true;
			// The slot receives AfterHP, the target's HP after the action as sent by the server.
			Damage[ i ] = queue.Condition[ i ].AfterHP;
			Critical[ i ] = queue.Condition[ i ].Critical;
			ElementCritical[ i ] = queue.Condition[ i ].ElementCritical;
			Target[ i ] = queue.Condition[ i ].targetIndex;
			SupportHit[ i ] = queue.Condition[ i ].SupportHit;
			SkillSamurai[ i ] = (Common.eSamurai)queue.Condition[ i ].SkillSamurai;
			SkillID[ i ] = (Common.eSamuraiSkill)queue.Condition[ i ].SkillID;

			if( queue.isCounter == true )
			{
				// 反撃の場合はヒットで上書きする
				Hit[ i ] = true;
			}
			else
			{
				Hit[ i ] = queue.Condition[ i ].Hit;
			}
		}

		// 実行者のBattleStatus
		string Text = string.Empty;
		// This local Text is string.Empty and becomes each status's text; it hides the Text lookup
		// class within this loop body.
		ArrayList ExecutorBattleStatus = new ArrayList();

		for( int i = 0 ; i < queue.ConditionExecutor.BattleStatus.Length ; i++ )
		{
		#pragma warning disable 0219
			Common.cBattleStatus status = new Common.cBattleStatus( (Common.eBattleStatus)queue.ConditionExecutor.BattleStatus[ i ].id, queue.ConditionExecutor.BattleStatus[ i ].param, 999, Text, false, Common.eElement.None, Common.eSex.None, Common.eDispSamuraiType.None, false, false, false, Common.eTimingSkillEffectEnd.None, null, Common.eAttackType.None, Common.eElement.None, null, 0, 0 );
		#pragma warning restore 0219
			ExecutorBattleStatus.Add( status );
		}

		// 対象者のBattleStatus
		ArrayList BattleStatus = new ArrayList();

		// BattleStatus becomes a list of lists: entry i is the status list for condition i, in the
		// same order as the per-target arrays.
		for( int i = 0 ; i < queue.Condition.Length ; i++ )
		{
			ArrayList _Status = new ArrayList();
			for( int j = 0 ; j < queue.Condition[ i ].BattleStatus.Length ; j++ )
			{
			#pragma warning disable 0219
				Common.cBattleStatus status = new Common.cBattleStatus( (Common.eBattleStatus)queue.Condition[ i ].BattleStatus[ j ].id, queue.Condition[ i ].BattleStatus[ j ].param, 999, Text, false, Common.eElement.None, Common.eSex.None, Common.eDispSamuraiType.None, false, false, false, Common.eTimingSkillEffectEnd.None, null, Common.eAttackType.None, Common.eElement.None, null, 0, 0 );
			#pragma warning restore 0219
				_Status.Add( status );
			}
			BattleStatus.Add( _Status );
		}

		Samurai.App.Battle.cBattleRemote.cCommand.cFeedback Feedback = new Samurai.App.Battle.cBattleRemote.cCommand.cFeedback();
		Feedback.m_Counter = queue.isCounter;
		Feedback.m_Enable = Enable;
		Feedback.m_Hit = Hit;
		Feedback.m_ElementCritical = ElementCritical;
		Feedback.m_Critical = Critical;
		Feedback.m_Damage = Damage;
		Feedback.m_Target = Target;
		Feedback.m_SupportHit = SupportHit;

		Feedback.m_SkillSamurai = SkillSamurai;
		Feedback.m_SkillID = SkillID;

		Feedback.m_AfterHPExecutor = queue.ConditionExecutor.AfterHP;
		Feedback.m_Poison = queue.ConditionExecutor.Poison;

		Feedback.m_ExecutorBattleStatus = ExecutorBattleStatus;
		Feedback.m_BattleStatus = BattleStatus;

		// Every command uses Condition[0].targetIndex as its main target, so each processed entry
		// needs at least one condition.
		if( queue.isPlayer == true )
		{
			Common.eCommandAction action = (Common.eCommandAction)queue.actionId;

			if( action == Common.eCommandAction.No666 )
			{
				// Player action No666 is a kunoichi attack. Other player actions keep their
				// samurai, weapon and skill indexes, and non-player actions become enemy commands.
				this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createPlayKunoichiAttack( queue.actorIndexInt, queue.Condition[ 0 ].targetIndex, Feedback ) );
			}
			else
			{
				this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createPlaySamuraiCommand( (Common.eCommandAction)queue.actionId, queue.actorIndexInt, queue.Condition[ 0 ].targetIndex, (Common.eSamurai)queue.samuraiIndex, (Common.eWeapon)queue.weaponIndex, (Common.eSamuraiSkill)queue.skillIndex, Feedback ) );
			}
		}
		else
		{
			this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createPlayEnemyCommand( (Common.eEnemyAction)queue.actionId, queue.actorIndexInt, queue.Condition[ 0 ].targetIndex, Feedback ) );
		}
		#endregion コマンド処理
	}
}

// 自殺攻撃、逃走判定のため、敗北している
private void OnMultiplayBattleExitBattleLose( int code )
{
	this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createExitBattle( Samurai.App.Field.eBattleResult.Lose, new Samurai.App.Field.cRewardList( 0 ) ) );
}

public void Retire()
{
	// Drops every pending command without running it.
	this.CommandQueue.Clear();
}

private void OnMultiplayBattleShowContinue( int val )
{
	this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createShowContinue() );
}
#endregion コマンド処理

#region オーバーライドOnMultiplayRequestKiving ( iMultiplayClientListener )
private void OnMultiplayReauthFailure()
{
	// A failed reauth ends the battle as a loss with an empty reward list.
	Samurai.App.Field.cRewardList dummyItemList = new Samurai.App.Field.cRewardList( 0 );
	this.CommandQueue.Enqueue( Samurai.App.Battle.cBattleRemote.cCommand.createExitBattle( Samurai.App.Field.eBattleResult.Lose, dummyItemList ) );
}
#endregion オーバーライドOnMultiplayRequestKiving ( iMultiplayClientListener )

#region オーバーライドプロパティ(iMultiplayClientListener)
// マルチバトルでは、戦闘画面のクエストカウントを取得する必要がないので、0を返却する
public int questTimeCount{ get{ return (0); } }
#endregion オーバーライドプロパティ(iMultiplayClientListener)

#region オーバーライドOnMultiplayApplicationPause(iMultiplayClientListener)
public IEnumerator ApplicationPause( bool pauseStatus )
{
	// Pause needs no handling here; the monitor still starts this as a coroutine.
	yield break;
}
#endregion オーバーライドOnMultiplayApplicationPause(iMultiplayClientListener)

#region unused
public void RequestChatList( long index ){}
#endregion unused


public void ApplicationQuit()
{
	// logout runs first, so the connection closes before the monitor object and the shared
	// reference are removed.
	logout();
	this.Destroy();
}

#region Abort の後にマルチ関係の Destroy を呼び出していないために、戦闘中に終止マルチバトルが取りこぼされて終了処理がされないという問題を解消する
private void Abort()
{
	// Multiplay cleanup runs before the game manager's abort.
	ApplicationQuit();
	cGameManager.Abort(null);
}
#endregion Abort の後にマルチ関係の Destroy を呼び出していないために、戦闘中に終止マルチバトルが取りこぼされて終了処理がされないという問題を解消する
}
}
