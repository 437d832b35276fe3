using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.EnterpriseServer.Code.Connectors
{
    /// <summary>
    /// Checks and sets up single sign-on on connections.
    /// </summary>
    public interface IConnectorSsoService
    {
        IList<ConnectorSsoInfo> GetSsoStatus(int orgItemId);
        Task<ConnectorSsoInfo> RefreshSsoStatus(int orgItemId, int connectionId);
        Task<ConnectorActionResultInfo> ProvisionSso(int orgItemId, ConnectorSsoProvisionModel model);
    }
}
