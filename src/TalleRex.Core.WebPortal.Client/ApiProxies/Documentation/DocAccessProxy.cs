/*
 * Forwards each documentation-access operation to a matching HTTP endpoint through the inherited
 * Post helper, building the route as "Documentation/DocAccess/" plus the method name taken with
 * nameof. Every operation comes as a pair: one overload without, and one with, a cancellation
 * token and timeout that are passed on to Post unchanged. Arguments are packed into an anonymous
 * object whose property names are the parameter names. The class keeps no state of its own and
 * needs no call order.
 */
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
    /// <summary>
    /// Implements the same interface it gives ProxyBase as its type argument, so it can stand
    /// wherever IDocAccessController is expected; the route segments rely on method names matching
    /// the server's action names.
    /// </summary>
    public class DocAccessProxy : ProxyBase<IDocAccessController>, IDocAccessController
    {
        /// <summary>
        /// Passes both dependencies straight to the base class; nothing is stored here.
        /// </summary>
        public DocAccessProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Because the route uses nameof, renaming this method changes the URL it posts to, and
        /// renaming a parameter changes the property name in the anonymous payload.
        /// </summary>
        public async Task ConfirmAccessRequest(DocItemType type, int id, int userId, int requestUserId, string comment, DocAccessPeriod period, bool approved)
            => await Post($"Documentation/DocAccess/{nameof(ConfirmAccessRequest)}", new { type, id, userId, requestUserId, comment, period, approved });


        /// <summary>
        /// Same route and payload as the overload above; only the token and timeout are added.
        /// </summary>
        public async Task ConfirmAccessRequest(DocItemType type, int id, int userId, int requestUserId, string comment, DocAccessPeriod period, bool approved, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocAccess/{nameof(ConfirmAccessRequest)}", new { type, id, userId, requestUserId, comment, period, approved }, cancellationToken, timeout);


        public async Task<DocConfirmModel> GetConfirmAccessModel(DocItemType type, int id, int userId, int requestUserId)
            => await Post<DocConfirmModel>($"Documentation/DocAccess/{nameof(GetConfirmAccessModel)}", new { type, id, userId, requestUserId });


        public async Task<DocConfirmModel> GetConfirmAccessModel(DocItemType type, int id, int userId, int requestUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DocConfirmModel>($"Documentation/DocAccess/{nameof(GetConfirmAccessModel)}", new { type, id, userId, requestUserId }, cancellationToken, timeout);


        /// <summary>
        /// Sends an empty anonymous object rather than no body, since this operation takes no
        /// arguments but still goes through Post.
        /// </summary>
        public async Task<DocAccessRequestConfirmType[]> GetDocAccessRequestConfirmTypes()
            => await Post<DocAccessRequestConfirmType[]>($"Documentation/DocAccess/{nameof(GetDocAccessRequestConfirmTypes)}", new { });


        public async Task<DocAccessRequestConfirmType[]> GetDocAccessRequestConfirmTypes(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DocAccessRequestConfirmType[]>($"Documentation/DocAccess/{nameof(GetDocAccessRequestConfirmTypes)}", new { }, cancellationToken, timeout);


        /// <summary>
        /// The six values are posted in one object; type and id name the item, and the Guid travels
        /// as a plain property.
        /// </summary>
        public async Task RequestAccess(int userId, Guid requestId, string code, DocItemType type, int id, string reasonForAccess)
            => await Post($"Documentation/DocAccess/{nameof(RequestAccess)}", new { userId, requestId, code, type, id, reasonForAccess });


        public async Task RequestAccess(int userId, Guid requestId, string code, DocItemType type, int id, string reasonForAccess, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post($"Documentation/DocAccess/{nameof(RequestAccess)}", new { userId, requestId, code, type, id, reasonForAccess }, cancellationToken, timeout);


        /// <summary>
        /// The enum value is posted on its own, not wrapped in an object, and the response is read
        /// back as a Guid.
        /// </summary>
        public async Task<Guid> SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType type)
            => await Post<Guid>($"Documentation/DocAccess/{nameof(SendRequestItemAccessCreationConfirm)}", type);


        public async Task<Guid> SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType type, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<Guid>($"Documentation/DocAccess/{nameof(SendRequestItemAccessCreationConfirm)}", type, cancellationToken, timeout);


        /// <summary>
        /// Only the item type and id are sent; unlike the other operations here, no user id is part
        /// of the payload.
        /// </summary>
        public async Task<bool> HasDocumentationAccess(DocItemType type, int id)
            => await Post<bool>($"Documentation/DocAccess/{nameof(HasDocumentationAccess)}", new { type, id });


        public async Task<bool> HasDocumentationAccess(DocItemType type, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>($"Documentation/DocAccess/{nameof(HasDocumentationAccess)}", new { type, id }, cancellationToken, timeout);
    }

}
