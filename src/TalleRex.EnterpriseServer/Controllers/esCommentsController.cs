using System.Data;
using TalleRex.EnterpriseServer.Code.Comments;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esCommentsController
    {
        private readonly ICommentsController _commentsController;

        public esCommentsController(ICommentsController commentsController)
        {
            _commentsController = commentsController;
        }

        public DataSet GetComments(int userId, string itemTypeId, int itemId) => _commentsController.GetComments(userId, itemTypeId, itemId);

        public int AddComment(string itemTypeId, int itemId, string commentText, int severityId) => _commentsController.AddComment(itemTypeId, itemId, commentText, severityId);

        public int DeleteComment(int commentId) => _commentsController.DeleteComment(commentId);
    }
}
