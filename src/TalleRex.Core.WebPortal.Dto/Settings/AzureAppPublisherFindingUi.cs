/*
 * One publisher finding for an app, pairing the publisher name and domain with the app's sign-in
 * audience and multi-tenant flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureAppPublisherFindingUi
{
    public int ApplicationId { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string Publisher { get; set; }
    public string PublisherDomain { get; set; }
    public string SignInAudience { get; set; }
    public bool IsMultiTenant { get; set; }
}
