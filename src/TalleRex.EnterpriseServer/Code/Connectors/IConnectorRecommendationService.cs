using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.EnterpriseServer.Code.Connectors
{
    /// <summary>
    /// Works out savings and fixes across an organization's connections.
    /// </summary>
    public interface IConnectorRecommendationService
    {
        IList<ConnectorRecommendationInfo> GetRecommendations(int orgItemId);
    }
}
