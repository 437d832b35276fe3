using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;

namespace TalleRex.EnterpriseServer.Code.ObjectAuditLog;

/// <summary>
/// Service that esObjectAuditLogController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IObjectAuditLogController
{
    TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogDetailed GetObjectAuditLogDetailed(long id);

    TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow[] GetObjectAuditLogGridRows(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogObjectType objectType, string objectId, int itemId);

    TalleRex.EnterpriseServer.Base.Common.PagedData<TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow> GetObjectAuditLogGridRowsPaged(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogObjectType objectType, string objectId, int itemId, int page, int pageSize);
}
