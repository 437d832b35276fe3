namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// One page of Azure resources, with the total number of resources and the page asked for.
/// </summary>
public class AzureResourcesPage
{
    public AzureResource[] Items { get; set; } = [];
    public int TotalCount { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
}
