namespace TalleRex.Core.WebPortal.Controllers.Shared.Comment
{

    using TalleRex.Core.WebPortal.Dto.Shared.Comment;

    /// <summary>
    /// Actions of the WebPortal server's CommentController, called by the client through its proxy.
    /// </summary>
    public interface ICommentController
    {
        Task<List<CommentInfoUi>> GetComments(int userId, CommentItemType itemType, int itemId);

        Task AddComment(CommentItemType itemType, int itemId, string text, CommentSeverityId severityId);

        Task DeleteComment(int commentId);
    }
}
