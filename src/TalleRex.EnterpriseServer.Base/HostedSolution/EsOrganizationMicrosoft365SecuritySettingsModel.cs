namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The Microsoft 365 (Defender for Office 365) security settings of an organization.
/// </summary>
public class EsOrganizationMicrosoft365SecuritySettingsModel
{
    public List<string> SafeLinksDomains { get; set; }
    public List<EsSafeLinksDoNotRewriteUrlsModel> SafeLinksDoNotRewriteUrls { get; set; }
}
