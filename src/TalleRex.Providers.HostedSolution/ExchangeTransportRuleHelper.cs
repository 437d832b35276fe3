namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// Names shared by the transport-rule code of ExchangeSE.
/// </summary>
public static class ExchangeTransportRuleHelper
{
    /// <summary>
    /// The dynamic distribution group that holds all recipients of an organization, which its
    /// transport rules name as sender scope, e.g. "acme" gives "acme_TransportRules".
    /// </summary>
    public static string BuildDynamicDistributionGroupName(string organizationId)
    {
        return organizationId + "_TransportRules";
    }
}
