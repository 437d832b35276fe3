using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Documentation.Access;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esAccessItems: holds the services that esAccessItems hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esAccessItemsController
{
    private readonly IAccessItemsController _accessItemsController;
    private readonly SecurityContext _securityContext;

    public esAccessItemsController(IAccessItemsController accessItemsController, SecurityContext securityContext)
    {
        _accessItemsController = accessItemsController;
        _securityContext = securityContext;
    }

    public List<AccessItem> GetAccessItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemTypeInt) => _accessItemsController.GetAccessItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemTypeInt);

    public void DeleteAccessItem(int id) => _accessItemsController.DeleteAccessItem(id);

    public void DeleteAccessItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType) => _accessItemsController.DeleteAccessItemsByLinkedItemIdAndLinkedItemType(linkedItemId, linkedItemType);

    public void UpdateAccessItems(LinkedItemType linkedItemType, int linkedItemId, AccessItem[] items) => _accessItemsController.UpdateAccessItems(linkedItemType, linkedItemId, items);

    public void AddAccessItem(AccessStatus accessStatus, AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string comment, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours) => _accessItemsController.AddAccessItem(accessStatus, accessUsers, linkedItemType, linkedItemId, createdDate, comment, updatedDate, setAccessAvailable, viewAvailableHours);

    public void AddOrUpdateAccessItem(AccessStatus accessStatus, AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string comment, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours) => _accessItemsController.AddOrUpdateAccessItem(accessStatus, accessUsers, linkedItemType, linkedItemId, createdDate, comment, updatedDate, setAccessAvailable, viewAvailableHours);

    public void DeleteAccessItemByUserId(AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId) => _accessItemsController.DeleteAccessItemByUserId(accessUsers, linkedItemType, linkedItemId);

    public Task<int> RequestAccess(DocRequestAccessForItemData requestData) => _accessItemsController.RequestAccess(requestData);

    public void AlbumRequestAccess(int albumId, string confirmPageUrl) => _accessItemsController.AlbumRequestAccess(albumId, confirmPageUrl);

    public DocAccessRequestState GetAccessRequestState(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType) => _accessItemsController.GetAccessRequestState(linkedItemId, requestAccessUserId, linkedItemType);

    public Task<ConfirmModel> GetInfoForConfirmation(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType) => _accessItemsController.GetInfoForConfirmation(linkedItemId, requestAccessUserId, linkedItemType);

    public void ConfirmRequest(int linkedItemId, int requestAccessUserId, ConfirmAccessRequestItem confirmAccessRequestItem, LinkedItemType linkedItemType, string comment, string viewItemUrl, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours, bool addToLog) => _accessItemsController.ConfirmRequest(linkedItemId, requestAccessUserId, confirmAccessRequestItem, linkedItemType, comment, viewItemUrl, updatedDate, setAccessAvailable, viewAvailableHours, addToLog);

    public int GetPendingAccessRequestsCount() => _accessItemsController.GetPendingAccessRequestsCount();

    public bool CanViewItem(TagType tagType, int tagTypeId, int linkedItemId, int viewAvailableHours, LinkedItemType linkedItemType, bool addToLog) => _accessItemsController.CanViewItem(tagType, tagTypeId, linkedItemId, viewAvailableHours, linkedItemType, addToLog);

    public bool HasDocumentationAccess(LinkedItemType linkedItemType, int linkedItemId) => _accessItemsController.HasDocumentationAccess(linkedItemType, linkedItemId);

    public List<int> GetAuthorizers(int itemUserId) => _accessItemsController.GetAuthorizers(itemUserId);

    public int SendRequestItemAccessCreationConfirmEmail(Guid accessTokenGuid) => _accessItemsController.SendRequestItemAccessCreationConfirmEmail(accessTokenGuid);

    public int SendRequestItemAccessCreationConfirmSms(Guid accessTokenGuid) => _accessItemsController.SendRequestItemAccessCreationConfirmSms(accessTokenGuid);
}
