/*
 * Lists, adds and deletes comments attached to an item for signed-in callers. Each action forwards
 * to the comments proxy. The item type is sent as its enum name in upper case, and the listing
 * turns rows of the returned DataSet into UI objects.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Shared.Comment;
using TalleRex.Core.WebPortal.Dto.Shared.Comment;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared.Comment
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/Comment/[controller]/[action]")]
    public class CommentController : ControllerBaseExt, ICommentController
    {
        private PeerRoleService _peerRoleService;

        public CommentController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService) : base(proxies, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }

        [HttpPost]
        public async Task<List<CommentInfoUi>> GetComments(int userId, CommentItemType itemType, int itemId)
        {
            // The enum name is upper-cased before sending, so a member named Account would go to
            // the proxy as "ACCOUNT".
            var dataSet = await Proxies.Comments.GetCommentsAsync(userId, itemType.ToString().ToUpper(), itemId);
            var commentInfos = new List<CommentInfoUi>();
            // Only the first table is read. Each row must have the five named columns with
            // matching types, or the casts throw, so a DBNull in CommentID, CreatedDate or UserID
            // fails the whole request.
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                commentInfos.Add(new()
                {
                    CommentID = (int)dataSet.Tables[0].Rows[i]["CommentID"],
                    CommentText = dataSet.Tables[0].Rows[i]["CommentText"].ToString(),
                    CreatedDate =
                        (DateTime)dataSet.Tables[0].Rows[i]["CreatedDate"],
                    UserID = (int)dataSet.Tables[0].Rows[i]["UserID"],
                    Username = dataSet.Tables[0].Rows[i]["Username"].ToString()
                });
            }

            return commentInfos;
        }

        [HttpPost]
        public async Task DeleteComment(int commentId)
        {
            await Proxies.Comments.DeleteCommentAsync(commentId);
        }

        [HttpPost]
        public async Task AddComment(CommentItemType itemType, int itemId, string text, CommentSeverityId severityId)
        {
            // The severity is sent as its underlying integer value, not as its name.
            await Proxies.Comments.AddCommentAsync(itemType.ToString().ToUpper(), itemId, text, (int) severityId);
        }
    }
}
