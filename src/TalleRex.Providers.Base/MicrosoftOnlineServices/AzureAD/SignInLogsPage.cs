namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One page of a tenant's sign-in log search; pass NextPageToken back with the same query for the next page (null on the last).
/// </summary>
public class SignInLogsPage
{
    public SignInLogModel[] Items { get; set; }
    public string NextPageToken { get; set; }
}
