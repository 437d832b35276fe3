/*
 * Exposes access-item operations as awaitable methods by forwarding each call to one
 * esAccessItemsController built in the constructor. Most methods run the controller call on the
 * thread pool through Task.Run and await it, so the caller's thread is not held while the work
 * runs. RequestAccessAsync and GetInfoForConfirmationAsync instead await the controller's own
 * awaitable result directly. Sequence results are converted to arrays before returning, and
 * exceptions from the controller reach the caller through the await.
 */
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using System.Threading.Tasks;

using TalleRex.EnterpriseServer.Code.Documentation.Access;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using System;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esAccessItems
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every method delegates to it, so all
        /// calls on one instance share the same security context.
        /// </summary>
        private readonly esAccessItemsController _base;

        /// <summary>
        /// Wraps the two dependencies in a new esAccessItemsController rather than calling
        /// accessItemsController directly, so each instance owns its own wrapped controller.
        /// </summary>
        public esAccessItems(
            IAccessItemsController accessItemsController,
            SecurityContext securityContext)
        {
            _base = new esAccessItemsController(accessItemsController, securityContext);
        }

        /// <summary>
        /// linkedItemTypeInt is an int here while sibling methods take LinkedItemType, and it is
        /// passed to the controller unchanged. The awaited result is converted to an AccessItem[]
        /// before returning.
        /// </summary>
        public async Task<AccessItem[]> GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(int linkedItemId, int linkedItemTypeInt)
        {
            return (await Task.Run(() => _base.GetAccessItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemTypeInt))).ToArray();
        }

        public async Task DeleteAccessItemAsync(int id)
        {
            await Task.Run(() => _base.DeleteAccessItem(id));
        }

        public async Task DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(int linkedItemId, LinkedItemType linkedItemType)
        {
            await Task.Run(() => _base.DeleteAccessItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemType));
        }

        /// <summary>
        /// The argument order here is type first, then id, the reverse of
        /// DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync; the whole items array goes to the
        /// controller in one call.
        /// </summary>
        public async Task UpdateAccessItemsAsync(LinkedItemType linkedItemType, int linkedItemId, AccessItem[] items)
        {
            await Task.Run(() => _base.UpdateAccessItems(linkedItemType, linkedItemId, items));
        }

        public async Task AddAccessItemAsync(
            AccessStatus accessStatus,
            AccessItemModel[] accessUsers,
            LinkedItemType linkedItemType,
            int linkedItemId,
            DateTime createdDate,
            string comment,
            DateTime updatedDate,
            DateTime? setAccessAvailable,
            int? viewAvailableHours
            )
        {
            await Task.Run(() => _base.AddAccessItem(
                accessStatus, accessUsers, linkedItemType, linkedItemId, createdDate, comment, updatedDate, setAccessAvailable, viewAvailableHours
                ));
        }

        /// <summary>
        /// Takes the same nine arguments, in the same order, as AddAccessItemAsync and passes them
        /// straight through; only the receiving controller method differs.
        /// </summary>
        public async Task AddOrUpdateAccessItemAsync(AccessStatus accessStatus,
            AccessItemModel[] accessUsers,
            LinkedItemType linkedItemType,
            int linkedItemId,
            DateTime createdDate,
            string comment,
            DateTime updatedDate,
            DateTime? setAccessAvailable,
            int? viewAvailableHours)
        {
            await Task.Run(() => _base.AddOrUpdateAccessItem(
                accessStatus, accessUsers, linkedItemType, linkedItemId, createdDate, comment, updatedDate, setAccessAvailable, viewAvailableHours
                ));
        }

        public async Task DeleteAccessItemByUserIdAsync(AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId)
        {
            await Task.Run(() => _base.DeleteAccessItemByUserId(accessUsers, linkedItemType, linkedItemId));
        }

        /// <summary>
        /// Awaits the controller's task directly instead of going through Task.Run, so the
        /// controller method starts on the caller's thread; its integer result is returned as is.
        /// </summary>
        public async Task<int> RequestAccessAsync(DocRequestAccessForItemData requestData)
        {
            return await _base.RequestAccess(requestData);
        }

        public async Task AlbumRequestAccessAsync(int albumId, string confirmPageUrl)
        {
            await Task.Run(() => _base.AlbumRequestAccess(albumId, confirmPageUrl));
        }

        public async Task<DocAccessRequestState> GetAccessRequestStateAsync(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType)
        {
            return await Task.Run(() => _base.GetAccessRequestState(linkedItemId, requestAccessUserId, linkedItemType));
        }

        public async Task<ConfirmModel> GetInfoForConfirmationAsync(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType)
        {
            return await _base.GetInfoForConfirmation(linkedItemId, requestAccessUserId, linkedItemType);
        }

        /// <summary>
        /// addToLog defaults to true, so a caller that omits it passes true to the controller; all
        /// ten arguments are forwarded in declaration order.
        /// </summary>
        public async Task ConfirmRequestAsync(int linkedItemId, int requestAccessUserId, ConfirmAccessRequestItem confirmAccessRequestItem, LinkedItemType linkedItemType, string comment, string viewItemUrl, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours, bool addToLog = true)
        {
            await Task.Run(() => _base.ConfirmRequest(
                linkedItemId, requestAccessUserId, confirmAccessRequestItem, linkedItemType, comment, viewItemUrl, updatedDate, setAccessAvailable, viewAvailableHours, addToLog
                ));
        }

        public async Task<int> GetPendingAccessRequestsCountAsync()
        {
            return await Task.Run(() => _base.GetPendingAccessRequestsCount());
        }

        public async Task<bool> CanViewItemAsync(TagType tagType, int tagTypeId, int linkedItemId, int viewAvailableHours, LinkedItemType linkedItemType, bool addToLog)
        {
            return await Task.Run(() => _base.CanViewItem(tagType, tagTypeId, linkedItemId, viewAvailableHours, linkedItemType, addToLog));
        }

        public async Task<bool> HasDocumentationAccessAsync(LinkedItemType linkedItemType, int linkedItemId)
        {
            return await Task.Run(() => _base.HasDocumentationAccess(linkedItemType, linkedItemId));
        }

        public async Task<int[]> GetAuthorizersAsync(int itemUserId)
        {
            // The authorizer ids come back as a sequence and are converted to an int[] before
            // returning.
            return (await Task.Run(() => _base.GetAuthorizers(itemUserId))).ToArray();
        }

        /// <summary>
        /// The email and SMS variants differ only in the controller method called; both forward the
        /// token GUID and return the controller's integer result unchanged.
        /// </summary>
        public async Task<int> SendRequestItemAccessCreationConfirmEmailAsync(Guid accessTokenGuid)
        {
            return await Task.Run(() => _base.SendRequestItemAccessCreationConfirmEmail(accessTokenGuid));
        }

        public async Task<int> SendRequestItemAccessCreationConfirmSmsAsync(Guid accessTokenGuid)
        {
            return await Task.Run(() => _base.SendRequestItemAccessCreationConfirmSms(accessTokenGuid));
        }
    }
}
