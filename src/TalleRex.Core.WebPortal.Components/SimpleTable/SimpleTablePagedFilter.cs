/*
 * Plain settings for requesting a page: ordering, page position and size, and a single column
 * filter.
 */
namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    public class SimpleTablePagedFilter
    {
        public string OrderBy { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public string FilterColumn { get; set; }

        public string FilterValue { get; set; }
    }

}
