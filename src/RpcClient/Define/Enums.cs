
/*
 * Shared RpcClient.Define enums: method IDs plus result, status and type codes for auth, chat,
 * item use and resume. Most of them number implicitly from 0, so their first member, often Failed
 * or OK, is also the default value.
 */
namespace RpcClient.Define
{


  public enum MethodId
  {
    /// <summary>
    /// Two alphabetical runs: 1–25 ending at TypeTestClient, and 26–39 ending at TypeTestServer.
    /// Adding a member renumbers everything after it. MultiplayAuth is 8 here but 3 in
    /// Field.FieldRpc.MethodId.
    /// </summary>
    ChatAuth = 1,
    ChatDirectMessage,
    ChatExitRoom,
    ChatGetOrCreateRoom,
    ChatJoinRoom,
    ChatSendMessage,
    DebugSendLog,
    MultiplayAuth,
    MultiplayBattleAssignTarget,
    MultiplayBattleContinue,
    MultiplayBattleEscape,
    MultiplayBattleExecSamuraiCommandOverallForAlly,
    MultiplayBattleExecSamuraiCommandOverallForEnemy,
    MultiplayBattleExecSamuraiCommandSimpleForAlly,
    MultiplayBattleExecSamuraiCommandSimpleForEnemy,
    MultiplayBattleItemUse,
    MultiplayBattleStart,
    MultiplayFieldEncount,
    MultiplayFieldItemUse,
    MultiplayFieldPlayerMove,
    MultiplayFieldRetire,
    MultiplayFieldReturnFromBattle,
    MultiplayResume,
    MultiplaySuspended,
    TypeTestClient,
    ChatMaintenanceNotify,
    ChatNotifyMessage,
    CheckStat,
    MultiplayBattleAssign,
    MultiplayBattleExitBattle,
    MultiplayBattleExitBattleEscape,
    MultiplayBattleExitBattleLose,
    MultiplayBattleQueue,
    MultiplayBattleShowContinue,
    MultiplayFieldPlayerLoginRutine,
    MultiplayFieldResult,
    MultiplayFieldRutine,
    NotifyMessage,
    TypeTestServer,
  };

  // =========================================================
  // 再接続結果
  public enum AuthResult
  {
      /// <summary>
      /// The same codes as Field.FieldRpc.AuthResult except DeleteStandby = 200. ReauthFailed = 110
      /// restarts the numbering, so ReauthCanceled is 111.
      /// </summary>
      Failed,
      Succeed,
      ContinueRequest,
      UnderDlcVersion = 100,
      UnderAppVersion,
      OverDlcVersion,
      OverAppVersion,
      ReauthFailed = 110,
      ReauthCanceled,
  };

  // =========================================================
  public enum ChatAuthResult : int
  {
    /// <summary>
    /// Failed is 0, so an unset ChatAuthResult reads as Failed.
    /// </summary>
    Failed,   // 失敗
    Succeed,  // 成功
  };

  // =========================================================
  public enum ChatTalkType : int
  {
    Text,                  // 文章
    Stamp,                 // スタンプ
  };

  // =========================================================
  // チャット対象タイプ
  public enum ChatType : int
  {
    World,                        // ワールド
    Area,                         // エリア
    Battle,                       // バトル
    Direct,                       // ダイレクト
  };
  // =========================================================
  public enum DjangoStatusCode : int
  {
    OK, // = 0
    Fail, // = 1
  };

  public enum EnumSupport
  {
    /// <summary>
    /// No member is 0, so default(EnumSupport) holds 0, which names no member.
    /// </summary>
    One = 1,
    Two = 2,
  }


  // =========================================================
  // アイテム使用完了コード
  public enum ItemUseStatusCode : int
  {
    /// <summary>
    /// OK is 0, and the three failure reasons follow as 1 to 3.
    /// </summary>
    OK,           // 成功
    NoItem,       // アイテムがない
    LessItem,     // 数が足りない
    Fail,         // 失敗
  };


  // =========================================================
  public enum ResumeResult
  {
    Failed = 0, // 失敗
    Succeed = 1,
    ContinueRequest = 2,
    BattleWin = 3,
  };
}
