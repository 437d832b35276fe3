namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// RepliesToList is zero, so replies go to the list by default.
/// </summary>
public enum ReplyToUi
{
    RepliesToList = 0,
    RepliesToSender = 1,
    RepliesToModerator = 2
}
