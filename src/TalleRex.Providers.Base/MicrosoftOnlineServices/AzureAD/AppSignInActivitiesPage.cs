namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One page of application sign-in activities. NextPageToken asks for the next page and is null on
/// the last one.
/// </summary>
public class AppSignInActivitiesPage
{
    public AppSignInActivityItem[] Items { get; set; }
    public string NextPageToken { get; set; }
}
