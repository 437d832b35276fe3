namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// RepliesToList is zero, so replies go to the list by default.
/// </summary>
public enum ReplyToUi
{
    RepliesToList = 0,
    RepliesToSender = 1,
    RepliesToModerator = 2,
    /// <summary>Modes of other mail servers' lists, which the editors of servers without them exclude; CUSTOM replies to the list's chosen reply-to address.</summary>
    Author = 3,
    RecipientList = 4,
    CUSTOM = 5
}
