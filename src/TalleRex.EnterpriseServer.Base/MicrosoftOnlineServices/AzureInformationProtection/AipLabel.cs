namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;

/// <summary>
/// A sensitivity label of Azure Information Protection (ParentName is set for a sub-label).
/// </summary>
public class AipLabel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string ParentName { get; set; }
}
