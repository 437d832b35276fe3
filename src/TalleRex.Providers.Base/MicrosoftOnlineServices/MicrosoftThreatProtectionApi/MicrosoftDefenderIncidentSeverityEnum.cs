namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// Severity of a Defender incident; member names are the values of the Microsoft 365 Defender incidents API (parsed ignoring case).
/// </summary>
public enum MicrosoftDefenderIncidentSeverityEnum
{
    UnSpecified,
    Informational,
    Low,
    Medium,
    High
}
