namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// Status of a Defender incident; member names are the values of the Microsoft 365 Defender incidents API (parsed ignoring case).
/// </summary>
public enum MicrosoftDefenderIncidentStatusEnum
{
    Active,
    InProgress,
    Resolved,
    Redirected
}
