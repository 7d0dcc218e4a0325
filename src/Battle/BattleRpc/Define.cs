/*
 * Enums for a battle connection: ReauthStatus gives the state after an interrupted battle, and
 * MethodId numbers the battle and chat calls. Neither declares an explicit zero member, so None,
 * the first member, is the default value of an unset ReauthStatus.
 */
using RpcClient;
using RpcClient.Define;

namespace Battle.BattleRpc
{
    // バトル中断後ステータス
    public enum ReauthStatus
    {
        None,                           // No Status
        Reauth,                         // 通信を再確立した
        Continue,                       // バトルを継続できる
    };
    // メソッドID
    public enum MethodId
    {
        /// <summary>
        /// Values follow declaration order from 1, so ChatList is 1 and
        /// MultiplayBattleStartResponse is 20, and inserting a member renumbers everything after
        /// it. Shared names differ from Field.FieldRpc.MethodId: MultiplayFieldEncount is 11 here
        /// and 4 there, and Maintenance is 12 here and 7 there.
        /// </summary>
        ChatList = 1,                   // チャット一覧取得
        ChatSend,                       // チャット送信
        MultiplayBattleAssignTarget,    // 侍コマンドに対して指定
        MultiplayBattleEscape,          // 逃走
        MultiplayBattleExecSamuraiCommandOverallForAlly,    // 侍コマンドの実行
        MultiplayBattleExecSamuraiCommandOverallForEnemy,   // 侍コマンドの実行
        MultiplayBattleExecSamuraiCommandSimpleForAlly,     // 侍コマンドの実行
        MultiplayBattleExecSamuraiCommandSimpleForEnemy,    // 侍コマンドの実行
        MultiplayBattleItemUse,         // アイテム使用
        MultiplayContinue,              // 継続
        MultiplayFieldEncount,          // フィールド遭遇
        Maintenance,                    // メンテナンス
        ChatNotify,                     // チャットメッセージ
        MultiplayBattleAssign,          // 侍コマンドに対する場所指定完了の通知
        MultiplayBattleEncountFailuare, // フィールド用プレイヤー遭遇失敗
        MultiplayBattleExitBattle,      // バトル終了
        MultiplayBattleExitBattleEscape,// バトル逃走終了
        MultiplayBattleExitBattleLose,  // バトル負け
        MultiplayBattleQueue,           // コマンド受理通知
        MultiplayBattleStartResponse,
    };
}
