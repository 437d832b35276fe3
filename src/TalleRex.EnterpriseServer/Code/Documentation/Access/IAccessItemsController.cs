using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Code.Documentation.Access;

/// <summary>
/// Service that esAccessItemsController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IAccessItemsController
{
    List<AccessItem> GetAccessItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemTypeInt);

    void DeleteAccessItem(int id);

    void DeleteAccessItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType);

    void UpdateAccessItems(LinkedItemType linkedItemType, int linkedItemId, AccessItem[] items);

    void AddAccessItem(AccessStatus accessStatus, AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string comment, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours);

    void AddOrUpdateAccessItem(AccessStatus accessStatus, AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string comment, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours);

    void DeleteAccessItemByUserId(AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId);

    Task<int> RequestAccess(DocRequestAccessForItemData requestData);

    void AlbumRequestAccess(int albumId, string confirmPageUrl);

    DocAccessRequestState GetAccessRequestState(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType);

    Task<ConfirmModel> GetInfoForConfirmation(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType);

    void ConfirmRequest(int linkedItemId, int requestAccessUserId, ConfirmAccessRequestItem confirmAccessRequestItem, LinkedItemType linkedItemType, string comment, string viewItemUrl, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours, bool addToLog);

    int GetPendingAccessRequestsCount();

    bool CanViewItem(TagType tagType, int tagTypeId, int linkedItemId, int viewAvailableHours, LinkedItemType linkedItemType, bool addToLog);

    bool HasDocumentationAccess(LinkedItemType linkedItemType, int linkedItemId);

    List<int> GetAuthorizers(int itemUserId);

    int SendRequestItemAccessCreationConfirmEmail(Guid accessTokenGuid);

    int SendRequestItemAccessCreationConfirmSms(Guid accessTokenGuid);

    bool VerifyRequestCode(Guid token, string? code);
}
