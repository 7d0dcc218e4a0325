/*
 * Field-side enums for reconnect results, resume outcomes and method IDs. AuthResult puts its
 * codes in numbered bands: 0–2 for plain outcomes, 100–103 for version mismatches, 110–111 for
 * reauth failures and 200 for DeleteStandby.
 */
using RpcClient;
using RpcClient.Define;
namespace Field.FieldRpc
{

  // =========================================================
  // 再接続結果
  public enum AuthResult
  {
    Failed,
    Succeed,
    ContinueRequest,
    UnderDlcVersion = 100,
    UnderAppVersion,
    OverDlcVersion,
    OverAppVersion,
    ReauthFailed = 110,
    ReauthCanceled,
    DeleteStandby = 200,
  }

  // =========================================================
  public enum ResumeResult
  {
    /// <summary>
    /// Failed is 0, so an unset ResumeResult reads as Failed.
    /// </summary>
    Failed = 0, // 全滅
    Succeed = 1,
    ContinueRequest = 2,
    BattleWin = 3,
  }
  // =========================================================
  public enum MultiplayBattleResumeResult
  {
    Failed = 0, // 全滅
    Succeed = 1,
    ContinueRequest = 2,
    BattleWin = 3, // 戦闘中に勝っちゃった   
  }

  // =========================================================
  public enum MethodId
  {
    /// <summary>
    /// Values are positional from 1, so MultiplayTimeout is 12. A number read as this enum names a
    /// different member in the battle MethodId (here 8 is ChatNotify, there 8 is
    /// MultiplayBattleExecSamuraiCommandSimpleForEnemy).
    /// </summary>
    ChatList = 1,
    ChatSend,
    MultiplayAuth,
    MultiplayFieldEncount,
    MultiplayFieldPlayerMove,
    MultiplayFinish,
    Maintenance,
    ChatNotify,
    MultiplayAuthResult,
    MultiplayFieldPlayerLoginRutine,
    MultiplayFieldRutine,
    MultiplayTimeout,
  };

}
