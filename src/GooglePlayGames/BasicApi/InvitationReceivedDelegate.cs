namespace GooglePlayGames.BasicApi {
    using GooglePlayGames.BasicApi.Multiplayer;

    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
