namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A service provider of a resource group, with the control that edits its settings.
/// </summary>
public class ProviderInfo
{
    public int ProviderId { get; set; }
    public int GroupId { get; set; }
    public string ProviderName { get; set; }
    public string DisplayName { get; set; }
    public string EditorControl { get; set; }
}
