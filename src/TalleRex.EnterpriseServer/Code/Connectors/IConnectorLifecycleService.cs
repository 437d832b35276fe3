using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.EnterpriseServer.Code.Connectors
{
    /// <summary>
    /// Assigns and revokes connector licenses as users come and go, and previews offboarding.
    /// </summary>
    public interface IConnectorLifecycleService
    {
        ConnectorOffboardPreviewInfo GetOffboardPreview(int orgItemId, int accountId);
        Task<ConnectorActionResultInfo> AssignUserLicense(int orgItemId, int accountId, int connectionId, string sku);
        Task<ConnectorActionResultInfo> RevokeUserLicense(int orgItemId, int accountId, int connectionId, string sku);
        Task<IList<ConnectorBulkUserResultInfo>> AssignUserLicensesBulk(int orgItemId, List<int> accountIds, int connectionId, string sku);
        Task<IList<ConnectorBulkUserResultInfo>> RevokeUserLicensesBulk(int orgItemId, List<int> accountIds, int connectionId, string sku);
        bool GetSuspendOptOut(int orgItemId, int accountId);
        void SetSuspendOptOut(int orgItemId, int accountId, bool optOut);
    }
}
