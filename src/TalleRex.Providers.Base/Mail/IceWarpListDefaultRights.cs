namespace TalleRex.Providers.Base.Mail
{
    /// <summary>The rights a new member of an IceWarp mail list gets (crossed to and from the UI by number).</summary>
    public enum IceWarpListDefaultRights
    {
        ReceiveAndPost = 0,
        ReceiveOnly = 1,
        PostOnly = 2,
        DigestAndReceive = 5,
        DigestReceiveAndPost = 7
    }
}
