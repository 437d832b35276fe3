using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Code.ObjectAuditLog;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esObjectAuditLog: holds the services that esObjectAuditLog hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esObjectAuditLogController
{
    private readonly IObjectAuditLogController _objectAuditLogController;

    public esObjectAuditLogController(IObjectAuditLogController objectAuditLogController)
    {
        _objectAuditLogController = objectAuditLogController;
    }

    public TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogDetailed GetObjectAuditLogDetailed(long id) => _objectAuditLogController.GetObjectAuditLogDetailed(id);

    public TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow[] GetObjectAuditLogGridRows(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogObjectType objectType, string objectId, int itemId) => _objectAuditLogController.GetObjectAuditLogGridRows(objectType, objectId, itemId);

    public TalleRex.EnterpriseServer.Base.Common.PagedData<TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow> GetObjectAuditLogGridRowsPaged(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogObjectType objectType, string objectId, int itemId, int page, int pageSize) => _objectAuditLogController.GetObjectAuditLogGridRowsPaged(objectType, objectId, itemId, page, pageSize);
}
