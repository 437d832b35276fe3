namespace TalleRex.Core.WebPortal.Dto.Shared.Comment;

/// <summary>
/// What a comment is attached to. The server sends the member's name in upper case (SPACESTATISTICS)
/// as the Enterprise Server's item type id, so a member must not be renamed.
/// </summary>
public enum CommentItemType
{
    SpaceStatistics
}
