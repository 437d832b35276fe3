using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

namespace TalleRex.EnterpriseServer.Base.ResourcesChart;

/// <summary>
/// Azure cost by resources: the chart items for the selected category/group, the subscriptions they
/// come from, and the resource trees and query the chart was built from.
/// </summary>
public class AzureResourcesDataChart : ResourcesDataChartBase
{
    public PartnerSubscription[] Subscriptions { get; set; }
    public string SelectedResourceCategory { get; set; }
    public string ItemQuery { get; set; }
    public List<ResourcesItemChart> ResourceTreeBase { get; set; }
    public List<ResourcesItemChart> ResourceTreeDetailsBase { get; set; }
}
