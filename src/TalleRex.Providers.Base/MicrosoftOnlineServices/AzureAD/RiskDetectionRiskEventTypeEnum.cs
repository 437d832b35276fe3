namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Kind of a risk detection; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskDetectionRiskEventTypeEnum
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
    passwordSpray,
    impossibleTravel,
    newCountry,
    anomalousToken,
    tokenIssuerAnomaly,
    suspiciousBrowser,
    riskyIPAddress,
    mcasSuspiciousInboxManipulationRules,
    suspiciousInboxForwarding,
    anomalousUserActivity,
    unknownFutureValue
}
