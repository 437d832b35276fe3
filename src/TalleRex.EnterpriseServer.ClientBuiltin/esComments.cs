using System.Data;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Comments;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	/// <summary>
	/// Async facade over esCommentsController. The wrapped calls are synchronous, so each one runs
	/// on a thread-pool thread through Task.Run.
	/// </summary>
	public class esComments
	{
		private readonly esCommentsController _base;

		public esComments(ICommentsController commentsController)
		{
			_base = new esCommentsController(commentsController);
		}

		/// <summary>
		/// Gets the comments for a specified item
		/// </summary>
		public async Task<DataSet> GetCommentsAsync(int userId, string itemTypeId, int itemId)
		{
			// The DataSet is returned as built by the wrapped controller; its table layout is
			// defined there.
			return await Task.Run(() =>
			{
				return _base.GetComments(userId, itemTypeId, itemId);
			});
		}

		/// <summary>
		/// Adds a comment to the specified item
		/// </summary>
		public async Task<int> AddCommentAsync(string itemTypeId, int itemId, string commentText, int severityId)
		{
			return await Task.Run(() =>
			{
				return _base.AddComment(itemTypeId, itemId, commentText, severityId);
			});
		}

		/// <summary>
		/// Deletes a comment
		/// </summary>
		public async Task<int> DeleteCommentAsync(int commentId)
		{
			// The integer result of the wrapped delete is returned unchanged, so the caller must
			// interpret it.
			return await Task.Run(() =>
			{
				return _base.DeleteComment(commentId);
			});
		}
	}
}
