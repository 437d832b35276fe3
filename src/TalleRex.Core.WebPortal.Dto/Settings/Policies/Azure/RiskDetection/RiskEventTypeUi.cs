namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

/// <summary>
/// The kind of a risk detection; the names are Microsoft Graph's riskEventType values, which the provider
/// compares with the detections it reads.
/// </summary>
public enum RiskEventTypeUi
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
