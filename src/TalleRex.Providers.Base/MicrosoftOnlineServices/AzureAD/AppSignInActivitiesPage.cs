namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One page of service principal sign-in activities; pass NextPageToken back for the next page (null on the last).
/// </summary>
public class AppSignInActivitiesPage
{
    public AppSignInActivityItem[] Items { get; set; }
    public string NextPageToken { get; set; }
}
