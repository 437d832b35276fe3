/*
 * One comment with its id, text, creation time and author. The null! initialisers only silence
 * nullable warnings; they do not supply values.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Comment;

public class CommentInfoUi
{
    public int CommentID { get; set; }
    public string CommentText { get; set; } = null!;
    public DateTime CreatedDate { get; set; }
    public int UserID { get; set; }
    public string Username { get; set; } = null!;
}
