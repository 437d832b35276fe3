namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;

/// <summary>
/// An Azure Information Protection (sensitivity) label of a tenant, with the name of its parent label.
/// </summary>
public class AipLabel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string ParentName { get; set; }
}
