namespace TalleRex.Providers.Base.Mail
{
    /// <summary>Who may post to a mail list.</summary>
    public enum PostingMode
    {
        MembersCanPost = 0,
        AnyoneCanPost = 1,
        PasswordProtectedPosting = 2,
        ModeratorCanPost = 3
    }
}
