namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// A Log Analytics (OMS) workspace of a subscription: its resource id, name, customer (workspace) id,
/// resource group and location.
/// </summary>
public class AzureOMSWorkspace
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string CustomerId { get; set; }
    public string GroupName { get; set; }
    public string LocationName { get; set; }
}
