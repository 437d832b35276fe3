namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// MembersCanPost is zero and is the default posting mode.
/// </summary>
public enum PostingModeUi
{
    MembersCanPost = 0,
    AnyoneCanPost = 1,
    PasswordProtectedPosting = 2,
    ModeratorCanPost = 3
}
