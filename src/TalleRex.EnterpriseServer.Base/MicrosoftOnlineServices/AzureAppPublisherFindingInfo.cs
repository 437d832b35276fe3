namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// An app whose publisher is not verified.
/// </summary>
public class AzureAppPublisherFindingInfo
{
    public int ApplicationId { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string Publisher { get; set; }
    public string PublisherDomain { get; set; }
    public string SignInAudience { get; set; }
    public bool IsMultiTenant { get; set; }
}
