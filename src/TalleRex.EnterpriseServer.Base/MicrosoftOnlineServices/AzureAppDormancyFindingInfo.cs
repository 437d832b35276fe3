namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A consented app in a customer tenant with no recent sign-in.
/// </summary>
public class AzureAppDormancyFindingInfo
{
    public int LinkId { get; set; }
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public DateTime? LastSignInDateUtc { get; set; }
    public bool SignInActivityKnown { get; set; }
    public string HighRiskPermissions { get; set; }
    public byte? ConsentRiskLevel { get; set; }
}
