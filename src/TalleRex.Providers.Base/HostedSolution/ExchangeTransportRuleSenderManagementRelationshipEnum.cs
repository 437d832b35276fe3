namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// SenderManagementRelationship of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleSenderManagementRelationshipEnum
{
    Manager,
    DirectReport
}
