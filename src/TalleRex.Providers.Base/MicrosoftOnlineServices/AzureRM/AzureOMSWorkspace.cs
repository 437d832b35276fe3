namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure Log Analytics (OMS) workspace: its resource id and name, the workspace (customer) id that
/// agents report to, its resource group and location.
/// </summary>
public class AzureOMSWorkspace
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string CustomerId { get; set; }
    public string GroupName { get; set; }
    public string LocationName { get; set; }
}
