/*
 * Chart data for resources along one dimension: hierarchical items, related partner subscriptions
 * and datasets; none of these is initialised.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class AzureResourcesDataChartUi
    {
        public string Dimension { get; set; }
        public List<ResourcesItemChartUi> Items {get; set;}
        public Organizations.Azure.AzureSubscriptions.PartnerSubscriptionUi[] Subscriptions { get; set; }
        public List<ResourcesDatasetChartUi> Datasets {get; set;}
    }
    
}
