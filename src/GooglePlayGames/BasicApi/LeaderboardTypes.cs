namespace GooglePlayGames.BasicApi {
    public enum LeaderboardCollection {
        Public = 1,
        Social = 2,
    }

    public enum LeaderboardStart {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }
}
