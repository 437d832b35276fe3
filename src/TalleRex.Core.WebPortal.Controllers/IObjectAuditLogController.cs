namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;

    /// <summary>
    /// Actions of the WebPortal server's ObjectAuditLogController, called by the client through its proxy.
    /// </summary>
    public interface IObjectAuditLogController
    {
        Task<ObjectAuditLogDetailedUi?> GetObjectAuditLogDetailed(long id);

        Task<TablePagedDataUi<ObjectAuditLogGridRowUi>> GetRowsPaged(ObjectAuditLogObjectTypeUi objectType, string? objectId, int itemId, TableSearchPagedFilter? pagedFilter);
    }
}
