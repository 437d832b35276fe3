namespace TalleRex.Providers.Base.Mail
{
    /// <summary>What an IceWarp mail list writes in the From or Reply-To header of the messages it sends.</summary>
    public enum IceWarpListFromAndReplyToHeader
    {
        NoChange = 0,
        SetToSender = 1,
        SetToValue = 2
    }
}
