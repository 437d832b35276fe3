namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// Entra ID risk event type that the risk detection policy watches for.
/// </summary>
public enum RiskEventType
{
    unlikelyTravel,
    anonymizedIPAddress,
    maliciousIPAddress,
    unfamiliarFeatures,
    malwareInfectedIPAddress,
    suspiciousIPAddress,
    leakedCredentials,
    investigationsThreatIntelligence,
    generic,
    adminConfirmedUserCompromised,
    mcasImpossibleTravel,
    mcasSuspiciousInboxManipulationRules,
    investigationsThreatIntelligenceSigninLinked,
    maliciousIPAddressValidCredentialsBlockedIP
}
