/*
 * Choices for an existing file; Skip is 1, so the default 0 matches no member.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;

public enum FileExistsBehaviorResult
{
    Skip = 1,
    Rename,
    Replace
}
