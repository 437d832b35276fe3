namespace TalleRex.Providers.Base.Mail
{
    /// <summary>Whether an IceWarp mail account can log in and receive.</summary>
    public enum IceWarpAccountState
    {
        Enabled = 0,
        DisabledLogin = 1,
        DisabledLoginAndReceive = 2,
        DisabledTarpitting = 3
    }
}
