namespace GooglePlayGames.BasicApi {
    public enum DataSource {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }
}
