using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.EnterpriseServer.Code.Connectors
{
    /// <summary>
    /// Syncs an organization's connections with their SaaS services.
    /// </summary>
    public interface IConnectorSyncService
    {
        Task<ConnectorSyncResultInfo> SyncOrganization(int orgItemId);
    }
}
