/*
 * Holds PvP state shared across screens: BP, the chosen decks, rankings, opponents, history and
 * the last battle's result. The two Convert overloads copy in server responses, SaveResultData and
 * LoadResultData carry result fields through cPvPResultData, and Rank exposes the post-battle
 * ranking.
 */
namespace Samurai.App.PVP
{
    using Common;
    using Network;
    using System;
    using System.Linq;

    /// <summary>
    /// PVP用共通情報
    /// </summary>
    public class cPvPGenericInfo
    {
        /// <summary>
        /// キャンセルしたか
        /// </summary>
        public bool IsCancel { get; set; }
        
        /// <summary>
        /// 結果画面から戻ってきたか
        /// </summary>
        public bool IsResultReturn { get; set; }

        /// <summary>
        /// 残りのBP
        /// </summary>
        public byte Bp { get; set; }
     
        /// <summary>
        /// セレクトしたデッキの番号
        /// </summary>
        public int AttackDeckIndex { get; set; }

        /// <summary>
        /// 選択した防衛デッキの番号
        /// </summary>
        public int DefenceDeckIndex { get; set; }

        /// <summary>
        /// 標準ランキング情報
        /// </summary>
        public cPvpRankingParam[] StandardRankings { get; set; }

        /// <summary>
        /// 選択可能なプレイヤー情報
        /// </summary>
        public cPvpPlayerListParam[] OpponentPlayers { get; set; }

        /// <summary>
        /// バトル前ランキング
        /// </summary>
        public uint RankingBefore
        { get; set; }

        /// <summary>
        /// バトル後ランキング
        /// </summary>
        public uint RankingAfter
        { get; private set; }

        /// <summary>
        /// 最大ランキング
        /// </summary>
        public uint MaxRanking
        { get; set; }

        /// <summary>
        /// ランクアップした時の報酬
        /// </summary>
        public cPvpRewardListParam[] RankUpRewardList
        { get; private set; }

        /// <summary>
        /// 過去の履歴
        /// </summary>
        public cPvPRecodeParam[] Record { get; set; }

        /// <summary>
        /// バトル開始時刻
        /// </summary>
        public cTime StartBattleAt { get; private set; }

        /// <summary>
        /// 勝利したか
        /// </summary>
        public bool IsWin { get; private set; }

        /// <summary>
        /// 経験値
        /// </summary>
        public int[] SamuraiExp { get; private set; }
       
        /// <summary>
        /// ランクアップした時の報酬
        /// </summary>
        public cPvpRewardParam[] RankUpReward { get; private set; }

        /// <summary>
        /// 昇進できたフレンド
        /// </summary>
        public cFriendParam FriendParam { get; private set; }

        /// <summary>
        /// サムライたち
        /// </summary>
        public Samurai.Network.cSamuraiParam[] ResultSamuraiParam { get; private set; }

        /// <summary>
        /// 相手の情報
        /// </summary>
        public cPvpPlayerListParam ResultOpponentParam { get; set; }

        /// <summary>
        /// サムライは負けてしまったか
        /// </summary>
        public bool[] ResultSamuraiLoss { get; set; }

        /// <summary>
        /// 相手のサムライは負けてしまったか
        /// </summary>
        public bool[] ResultOpponentSamuraiLoss { get; set; }

        /// <summary>
        /// BP回復時間の確認をした日にち
        /// </summary>
        public int LastCheckBpDay { get; set; }

        /// <summary>
        /// バトル後ランキング
        /// </summary>
        public uint Rank
        {
            // Same value as RankingAfter, which only the Convert methods and LoadResultData set.
            get
            {
                return RankingAfter;
            }
        }


        /// <summary>
        /// Viewが呼ばれた時に
        /// </summary>
        public void LoadResultData()
        {
            // Restores only the fields listed here. Bp, StartBattleAt and ResultSamuraiParam keep
            // their current values.
            cPvPResultData pvpData = new cPvPResultData();
            pvpData.Load();
            RankingBefore = pvpData.RankingBefore;
            RankingAfter = pvpData.RankingAfter;
            IsWin = pvpData.IsWin;
            SamuraiExp = pvpData.SamuraiExp;
            RankUpReward = pvpData.RankUpReward;
            FriendParam = pvpData.FriendParam;
            ResultOpponentParam = pvpData.ResultOpponentParam;
            ResultSamuraiLoss = pvpData.ResultSamuraiLoss;
            ResultOpponentSamuraiLoss = pvpData.ResultOpponentSamuraiLoss;
        }

        /// <summary>
        /// viewがアクティブにされる前に
        /// </summary>
        public void SaveResultData()
        {
            cPvPResultData pvpData = new cPvPResultData();
            // Passes the whole object so that cPvPResultData can store its result fields.
            pvpData.Save(this);
        }



        /// <summary>
        /// レスポンスのデータの格納
        /// </summary>
        public void Convert(cApiPvpGetParameterResponse res)
        {
            // Clears ResultSamuraiParam but leaves IsWin, SamuraiExp, RankUpReward and FriendParam
            // from any earlier battle.
            IsResultReturn = false;
            Bp = res.Bp;
            StartBattleAt = new cTime(res.StartBattleAt);

            ResultSamuraiParam = null;

            // Records the game server's current day as the day the BP was last checked.
            LastCheckBpDay = cGameManager.GetInstance().ParamManager.GameServer.Time.Day;
            
            RankingAfter = res.Ranking;
        }

        /// <summary>
        /// レスポンスのデータの格納
        /// </summary>
        public void Convert(cApiPvpBattleResponse res)
        {
            IsResultReturn = false;
            
            Bp = res.Bp;
            StartBattleAt = new cTime(res.StartBattleAt);
            IsWin = res.IsWin;
            SamuraiExp = res.SamuraiExp;
            RankUpReward = res.RankUpReward;
            cPlayer param = cGameManager.GetInstance().ParamManager.Player;
			// Adds the number of items in every rank-up reward to the player's present count, so
			// two rewards holding 1 and 2 items add 3.
			foreach ( var r in RankUpReward )
			{
                param.PresentCount += r.Reward.Count();
            }
			FriendParam = res.FriendParam;
            ResultSamuraiParam = res.Samurais;
            LastCheckBpDay = cGameManager.GetInstance().ParamManager.GameServer.Time.Day;
            // Also updates Rank, which reads this property.
            RankingAfter = res.Ranking;
        }
    }
}
