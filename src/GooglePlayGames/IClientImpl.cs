namespace GooglePlayGames {
    using System;
    using GooglePlayGames.BasicApi;

    internal interface IClientImpl {
        Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(
            System.IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
    }
}
