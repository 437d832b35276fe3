namespace TalleRex.Providers.Base.Mail
{
    /// <summary>The protocols an IceWarp mail account is served over.</summary>
    public enum IceWarpAccountType
    {
        Pop3 = 0,
        Pop3AndImap = 1,
        Imap = 2
    }
}
