using System;
using System.Data;
using System.Linq;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Comments
{
    /// <summary>
    /// Comments that users leave on an item (an item type such as SPACESTATISTICS and its id), with their author.
    /// </summary>
    public class CommentsController : ICommentsController
    {
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public CommentsController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        /// <summary>
        /// The item's comments, oldest first, in the table that the portal's CommentController reads: CommentID,
        /// CommentText, CreatedDate, UserID, Username (and the item and severity). The caller must reach
        /// <paramref name="userId"/>, the account whose item it is.
        /// </summary>
        public DataSet GetComments(int userId, string itemTypeId, int itemId)
        {
            _security.CheckUserAccess(_db, userId);

            var rows = _db.Comments
                .Where(c => c.ItemTypeID == itemTypeId && c.ItemID == itemId)
                .OrderBy(c => c.CreatedDate).ThenBy(c => c.CommentID)
                .Select(c => new
                {
                    c.CommentID,
                    c.ItemTypeID,
                    c.ItemID,
                    c.CommentText,
                    c.CreatedDate,
                    c.SeverityID,
                    c.UserID,
                    c.User.Username,
                    FullName = c.User.FirstName + " " + c.User.LastName,
                })
                .ToList();

            var table = new DataTable("Comments");
            table.Columns.Add("CommentID", typeof(int));
            table.Columns.Add("ItemTypeID", typeof(string));
            table.Columns.Add("ItemID", typeof(int));
            table.Columns.Add("CommentText", typeof(string));
            table.Columns.Add("CreatedDate", typeof(DateTime));
            table.Columns.Add("SeverityID", typeof(int));
            table.Columns.Add("UserID", typeof(int));
            table.Columns.Add("Username", typeof(string));
            table.Columns.Add("FullName", typeof(string));
            foreach (var r in rows)
                table.Rows.Add(r.CommentID, r.ItemTypeID, r.ItemID, r.CommentText, r.CreatedDate, r.SeverityID, r.UserID, r.Username ?? "", r.FullName);

            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }

        /// <summary>Written by the signed-in user; gives the new comment's id.</summary>
        public int AddComment(string itemTypeId, int itemId, string commentText, int severityId)
        {
            if (!_security.IsAuthenticated)
                throw new UnauthorizedAccessException("Only a signed-in user may add a comment.");
            if (string.IsNullOrWhiteSpace(itemTypeId) || string.IsNullOrWhiteSpace(commentText))
                throw new ArgumentException("A comment needs an item type and a text.");

            var comment = new CommentsEntity
            {
                UserID = _security.UserId,
                ItemTypeID = itemTypeId,
                ItemID = itemId,
                CommentText = commentText,
                CreatedDate = DateTime.UtcNow,
                SeverityID = severityId,
            };
            _db.Comments.Add(comment);
            _db.SaveChanges();
            return comment.CommentID;
        }

        /// <summary>Its author, or a user who reaches the author's account, may delete it; 0 when done.</summary>
        public int DeleteComment(int commentId)
        {
            var comment = _db.Comments.FirstOrDefault(c => c.CommentID == commentId)
                ?? throw new ArgumentException($"Comment {commentId} was not found.", nameof(commentId));
            _security.CheckUserAccess(_db, comment.UserID);

            _db.Comments.Remove(comment);
            _db.SaveChanges();
            return 0;
        }
    }
}
