/*
 * Lets client code call ICommentController by posting to three Shared/Comment/Comment routes
 * through ProxyBase: reading the list of comments for an item, adding a comment, and deleting one
 * by id. Each operation has a plain overload and one that also forwards a nullable cancellation
 * token and timeout. Both members of a pair send the same route and body.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared.Comment;
using TalleRex.Core.WebPortal.Dto.Shared.Comment;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared.Comment;

/// <summary>
/// Proxy class for comment controller
/// </summary>
/// <param name="httpClientFactory">The http client factory</param>
/// <param name="navigationManager">The navigation manager</param>
public class CommentProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<ICommentController>(httpClientFactory, navigationManager), ICommentController
{
    /// <inheritdoc />
    public async Task<List<CommentInfoUi>> GetComments(int userId, CommentItemType itemType, int itemId)
    {
        // An item is picked by its type and id together, and userId travels in the same body
        // object.
        return (await this.Post<List<CommentInfoUi>>("Shared/Comment/Comment/GetComments",
            new{userId, itemType, itemId}))!;
    }

    /// <inheritdoc />
    public async Task<List<CommentInfoUi>> GetComments(int userId, CommentItemType itemType, int itemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return (await this.Post<List<CommentInfoUi>>("Shared/Comment/Comment/GetComments",
            new{userId, itemType, itemId}, cancellationToken, timeout))!;
    }

    /// <inheritdoc />
    public async Task AddComment(CommentItemType itemType, int itemId, string text, CommentSeverityId severityId)
    {
        // Unlike GetComments, no user id is sent when adding a comment.
        await Post("Shared/Comment/Comment/AddComment",
            new { itemType, itemId, text, severityId});
    }

    /// <inheritdoc />
    public async Task AddComment(CommentItemType itemType, int itemId, string text, CommentSeverityId severityId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        // Forwards the token and timeout after the same four-member body as the plain overload.
        await Post("Shared/Comment/Comment/AddComment",
            new { itemType, itemId, text, severityId}, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DeleteComment(int commentId)
    {
        // The comment id integer is posted on its own as the body.
        await Post("Shared/Comment/Comment/DeleteComment",
            commentId);
    }

    /// <inheritdoc />
    public async Task DeleteComment(int commentId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Shared/Comment/Comment/DeleteComment",
            commentId, cancellationToken, timeout);
    }
}
