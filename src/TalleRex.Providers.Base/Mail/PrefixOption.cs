namespace TalleRex.Providers.Base.Mail
{
    /// <summary>How a mail list prefixes its messages' subjects.</summary>
    public enum PrefixOption
    {
        Default = 0,
        Altered = 1,
        CustomPrefix = 2
    }
}
