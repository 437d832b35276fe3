namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// MembersCanPost is zero and is the default posting mode.
/// </summary>
public enum PostingModeUi
{
    MembersCanPost = 0,
    AnyoneCanPost = 1,
    PasswordProtectedPosting = 2,
    ModeratorCanPost = 3,
    /// <summary>Modes of other mail servers' lists, which the editors of servers without them exclude.</summary>
    DirectoryFileServer = 4,
    RemoteList = 5,
    Digest = 6,
    DenyAllMessages = 7,
    Moderated = 8,
    SubscriptionRequest = 9,
    LocalMembersOnlyNonDelivery = 10,
    Invalid = 11
}
