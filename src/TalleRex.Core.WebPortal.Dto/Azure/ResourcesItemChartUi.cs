/*
 * Node of a resource tree for charts: category, group, resource, a decimal value and child Items,
 * which start as an empty list.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class ResourcesItemChartUi
    {
        public string ResourceCategory { get; set; }
        public string ResourceGroup { get; set; }
        public string Resource { get; set; }

        public List<ResourcesItemChartUi> Items {get;set;} = new List<ResourcesItemChartUi>();

        public decimal Value { get; set; }
    }
}
