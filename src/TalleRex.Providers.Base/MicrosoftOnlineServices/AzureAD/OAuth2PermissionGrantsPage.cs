namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One page of the permission grants report; NextPageToken is null on the last page and is
/// passed back unchanged to get the next one.
/// </summary>
public class OAuth2PermissionGrantsPage
{
    public OAuth2PermissionGrantReportItem[] Items { get; set; }
    public string NextPageToken { get; set; }
}
