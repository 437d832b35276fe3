namespace TalleRex.Providers.Base.Mail
{
    /// <summary>Who confirms a subscription to an IceWarp mail list.</summary>
    public enum IceWarpListConfirmSubscription
    {
        None = 0,
        User = 1,
        Owner = 2
    }
}
