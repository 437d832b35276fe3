/*
 * Exposes three awaitable object audit log reads over one esObjectAuditLogController: a detailed
 * entry by 64-bit id, the grid rows for an object, and a paged set of those rows. Each method runs
 * the synchronous controller call on the thread pool via Task.Run and returns the controller's
 * result unchanged.
 */
using TalleRex.EnterpriseServer.Code.ObjectAuditLog;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Base.Common;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esObjectAuditLog
    {

        private readonly TalleRex.EnterpriseServer.Controllers.esObjectAuditLogController _base;

        public esObjectAuditLog(
            IObjectAuditLogController objectAuditLogController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esObjectAuditLogController(
                objectAuditLogController);
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogDetailed> GetObjectAuditLogDetailedAsync(System.Int64 id)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return _base.GetObjectAuditLogDetailed(id);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow[]> GetObjectAuditLogGridRowsAsync(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogObjectType objectType, System.String objectId, System.Int32 itemId)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // The rows are selected by objectType, objectId as a string and itemId together.
                // The row array comes back from the controller without copying.
                return _base.GetObjectAuditLogGridRows(objectType, objectId, itemId);
            });
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Common.PagedData<TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogGridRow>> GetObjectAuditLogGridRowsPagedAsync(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogObjectType objectType, System.String objectId, System.Int32 itemId, System.Int32 page, System.Int32 pageSize)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // Paging here uses page and pageSize, not the startRow and maximumRows form of the
                // other paged calls in these wrappers. Neither value is checked before the call.
                return _base.GetObjectAuditLogGridRowsPaged(objectType, objectId, itemId, page, pageSize);
            });
        }

    }
}
