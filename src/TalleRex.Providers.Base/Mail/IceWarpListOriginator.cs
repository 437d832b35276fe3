namespace TalleRex.Providers.Base.Mail
{
    /// <summary>The originator (envelope sender) of an IceWarp mail list's messages.</summary>
    public enum IceWarpListOriginator
    {
        Blank = 0,
        Sender = 1,
        Owner = 2
    }
}
