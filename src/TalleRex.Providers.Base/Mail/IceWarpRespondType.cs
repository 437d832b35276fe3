namespace TalleRex.Providers.Base.Mail
{
    /// <summary>When an IceWarp mail account's auto-responder answers.</summary>
    public enum IceWarpRespondType
    {
        Disabled = 0,
        Always = 1,
        Once = 2,
        OnceInPeriod = 3
    }
}
