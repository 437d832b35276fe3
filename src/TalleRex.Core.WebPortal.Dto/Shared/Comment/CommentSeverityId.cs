namespace TalleRex.Core.WebPortal.Dto.Shared.Comment;

/// <summary>
/// The severity of a comment; the server sends the numeric value as the Enterprise Server's severity id.
/// </summary>
public enum CommentSeverityId
{
    Note
}
