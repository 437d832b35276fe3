namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The status a Defender for Endpoint security recommendation is filtered by (the API's status values).
/// </summary>
public enum WindowsDefenderRecommendationStatusEnum
{
    Active,
    Exception
}
