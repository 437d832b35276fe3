namespace TalleRex.Providers.Base.Mail
{
    /// <summary>Where replies to a mail list's messages go.</summary>
    public enum ReplyTo
    {
        RepliesToList = 0,
        RepliesToSender = 1,
        RepliesToModerator = 2
    }
}
