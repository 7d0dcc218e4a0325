/*
 * Drives a bot player on a multiplayer field from a per-frame Update. About every two seconds it
 * sends move requests along a path traced toward the real player's position. On other frames it
 * starts a battle coroutine when it stands on an enemy that has not disappeared. The bot's
 * identity is derived once from the real player's login data. m_encountProcess blocks Update for
 * the whole battle, and a battle that started but was not won logs the bot out of the field.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Field;
using Field.FieldRpc;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Samurai.Network
{
  public class cFieldControllerBot : iMultiplayFieldControlListener
  {
    const float CounterMax = 2.0f;
    private Samurai.App.Field.aFieldController m_FieldController;
    private cFieldTraceMultiplay m_Trace;
    private cFieldPlayerController m_Player;
    private cMultiplayFieldController m_MultiplayFieldController;
    private float m_Counter;
    /// <summary>
    /// The bot's own cell; -1 means unset, and Update copies in the player's cell on the next
    /// active frame.
    /// </summary>
    int m_x = -1;
    int m_y = -1;
    string m_playerId;
    string m_json;
    bool m_encountProcess;
    public cFieldControllerBot( cMultiplayFieldController controller )
    {
      m_MultiplayFieldController = controller;
    }
    public aFieldController FieldController
    {
      set
      {
        // Update sets the field controller back to null when the player goes inactive, so it must
        // be set again for the bot to resume.
        m_FieldController = value;
        if ( m_FieldController != null )
          m_Player = m_FieldController.Player;
      }
    }
    public cMultiplayFieldController MultiplayFieldController { get { return m_MultiplayFieldController; } }
    void generateJson()
    {
      var authJson = m_MultiplayFieldController.MultiplayFieldData.MultiplayPlayerData;
      int index = m_MultiplayFieldController.botIndex;
      var auth = new cApiMultiBeginResponse();
      var map = ( Dictionary<string, object> )MiniJSON.Json.Deserialize( authJson );
      auth.Deserialize( map );
      // Example: PlayerId abc with botIndex 3 gives abc-bot03, and the name gains the prefix
      // bot03-.
      string pi = auth.param.PlayerId + string.Format( "-bot{0:00}", index );
      m_playerId = auth.param.PlayerId = pi;
      auth.param.Name = string.Format( "bot{0:00}-", index ) + auth.param.Name;
      // Unity's integer Random.Range excludes the upper bound, so the ID is 1, 2 or 3.
      auth.param.Kunoichi.ID = ( uint )UnityEngine.Random.Range( 1, 4 );
      m_json = auth.SerializeForBot();
    }
    public string playerId
    {
      get
      {
        // Both getters test m_playerId, so generateJson and its random Kunoichi ID run only once
        // per bot.
        if ( m_playerId == null )
        {
          generateJson();
        }
        return m_playerId;
      }
    }
    public string json
    {
      get
      {
        if ( m_playerId == null )
        {
          generateJson();
        }
        return m_json;
      }
    }
    /// <summary>
    /// The bot ignores login and field broadcasts.
    /// </summary>
    public void OnMultiplayFieldPlayerLoginRutine( MultiplayFieldPlayerLogin[] logins )
    {
    }
    public void OnMultiplayFieldRutine( MultiplayField field )
    {
    }
    public void Update()
    {
      if ( m_encountProcess )
        return;
      if ( m_MultiplayFieldController == null )
        return;
      if ( m_MultiplayFieldController.isLogout )
        return;
      if ( m_FieldController == null )
        return;
      if ( m_Player == null )
      {
        m_Player = m_FieldController.Player;
        return;
      }
      if ( m_Trace == null )
      {
        m_Trace = new cFieldTraceMultiplay( m_FieldController );
      }
      if ( !m_Player.isPlayerActive )
      {
        m_FieldController = null;
        m_Player = null;
        m_Trace = null;
        m_x = -1;
        m_y = -1;
        return;
      }
      if ( m_x < 0 )
      {
        m_x = m_Player.X;
      }
      if ( m_y < 0 )
      {
        m_y = m_Player.Y;
      }
      bool isMove = false;
      m_Counter += Time.deltaTime;
      if ( m_Counter >= CounterMax )
      {
        // Player position is ( m_Player.X, m_Player.Y ) 

        eDir dir = eDir.None;

        var currentX = m_x;
        var currentY = m_y;
        bool moved = false;
        // Each pass searches from the cell held at the start of this tick toward the player's
        // cell; after each pass the loop stops with probability one half.
        while ( m_Trace.Search( currentX, currentY, m_Player.X, m_Player.Y ) )
        {
          var next = m_Trace.Next;
          if ( next != null )
          {
            // x decides first, giving Left or Right; only an unchanged x falls through to y, where
            // a smaller y is Forward and anything else is Back.
            if ( next.x < currentX )
            {
              dir = eDir.Left;
            }
            else if ( next.x > currentX )
            {
              dir = eDir.Right;
            }
            else if ( next.y < currentY )
            {
              dir = eDir.Forward;
            }
            else
            {
              dir = eDir.Back;
            }
            m_MultiplayFieldController.RequestFieldPlayerMove( next.x, next.y, dir, false, new bool[ 1 ], new bool[ 1 ] );
            moved = true;
            m_x = next.x;
            m_y = next.y;
            isMove = true;
          }
          if ( UnityEngine.Random.value > 0.5f )
          {
            break;
          }
        }
        // When no step was taken, the bot resends its current cell with direction None.
        if ( !moved )
        {
          m_MultiplayFieldController.RequestFieldPlayerMove( m_x, m_y, dir, false, new bool[ 1 ], new bool[ 1 ] );
          isMove = true;
        }
        // Update trial
        m_Counter = 0f;
      }
      // Encounters are checked only on frames without a move request.
      if ( !isMove )
      {
        aMbFieldActorEnemy target = null;
        int targetEnemyIndex = -1;
        foreach ( var enemy in m_FieldController.enemies )
        {
          if ( enemy != null && enemy.X == m_x && enemy.Y == m_y )
          {
            targetEnemyIndex = enemy.Index;
            target = enemy;
            break;
          }
        }

        // m_encountProcess is set before the coroutine starts, so Update returns early until the
        // coroutine clears it.
        if ( target != null && ! ( ( target as cMbFieldActorEnemyMultiplay ).isDisapear ) )
        {

          var party = m_FieldController.FieldData.getEnemyParty( targetEnemyIndex );
          m_encountProcess = true;
          cGameManager.StartCoroutine( encountCoroutine( targetEnemyIndex, party ) );
        }
      }
    }
    byte SetDisapearEnemy( byte id )
    {
      var gameManager = cGameManager.GetInstance();
      if ( gameManager != null )
      {
        var paramManager = gameManager.ParamManager;
        // Returns 0 when the field data reports the enemy as appeared and 1 otherwise; it also
        // returns 0 when no game manager exists.
        return paramManager.MultiplayFieldData.EnemyAppear( id ) ? ( byte )0 : ( byte )1;
      }
      return 0;
    }
    IEnumerator encountCoroutine( int index, cEnemyParty party )
    {
      cMultiplayBattleController battleController = cMultiplayBattleController.GenerateBot( m_MultiplayFieldController.botIndex );
      if ( battleController != null )
      {
        var gameManager = cGameManager.GetInstance();
        var pm = gameManager.ParamManager;
        int hp = 10000;
        var gateway = new cMultiplayGatewayInfo( pm.MultiplayFieldData.host, pm.MultiplayFieldData.port );
        yield return cGameManager.StartCoroutine( gateway.Get( cGameManager.GetInstance(), true ) );
        if ( gateway.Retryout )
        {
          cGameManager.Abort();
        }
        // The quest ID fills the field-id slot, the room number picks the endpoint index, and the
        // enemy index is the battle key.
        var ep = gateway.Client.Enemy( pm.MultiplayFieldData.Data.QuestID, ( int )pm.MultiplayFieldData.room, index );
        bool encountSucceed = false;
        // The bot battles with a fixed hp of 10000. The callback accepts the encounter only when
        // the enemy is present and its Encount is below 5, then requests the field encounter and
        // hands over the party.
        yield return cGameManager.StartCoroutine( battleController.auth( ep.Host, ep.Port, index, hp, json, ( unit ) => {
          unit.Disappear = SetDisapearEnemy( unit.Id );
          if ( unit.Disappear == 0 )
          {
            if ( unit.Encount < 5 )
            {
              m_MultiplayFieldController.RequestFieldEncount( index );
              battleController.party = party;
              encountSucceed = true;
            }
          }
        } ) );
        bool win = false;
        if ( encountSucceed )
        {
          // Polls the command queue once per frame until ExitBattle, ShowContinue, or either side
          // logging out; only an ExitBattle carrying Win counts as a win.
          while ( true )
          {
            if ( battleController.CommandQueue.Count > 0 )
            {
              cBattleRemote.cCommand command = battleController.CommandQueue.Dequeue();
              if ( command != null )
              {
                if ( command.m_Command == cBattleRemote.eCommand.ExitBattle )
                {
                  switch ( ( eBattleResult )command.m_Int )
                  {
                  case eBattleResult.Win:
                    win = true;
                    break;
                  case eBattleResult.Escape:
                    break;
                  }
                  break;
                }
                else if ( command.m_Command == cBattleRemote.eCommand.ShowContinue )
                {
                  break;
                }
              }
            }
            else if ( !battleController.isLogin || !m_MultiplayFieldController.isLogin )
            {
              break;
            }
            yield return null;
          }
        }
        battleController.logout();
        battleController.Destroy();
        battleController = null;
        if ( encountSucceed && !win )
        {
          m_MultiplayFieldController.logout();
        }
        m_encountProcess = false;
      }
    }
    public void logout()
    {
      m_MultiplayFieldController.logout();
    }
  }
}
