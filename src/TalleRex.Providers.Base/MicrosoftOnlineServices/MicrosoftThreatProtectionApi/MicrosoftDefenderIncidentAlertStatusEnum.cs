namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// Status of a Defender alert; member names are the values of the Microsoft 365 Defender incidents API (parsed ignoring case).
/// </summary>
public enum MicrosoftDefenderIncidentAlertStatusEnum
{
    Unknown,
    New,
    InProgress,
    Resolved
}
