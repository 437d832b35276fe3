using System.Data;

namespace TalleRex.EnterpriseServer.Code.Comments
{
    public interface ICommentsController
    {
        DataSet GetComments(int userId, string itemTypeId, int itemId);
        int AddComment(string itemTypeId, int itemId, string commentText, int severityId);
        int DeleteComment(int commentId);
    }
}
