/*
 * Paged table filter for service items by package, resource group, server and service, with
 * recursive and database switches and an optional item type.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class ServiceItemsTablePagedFilter : TableSearchPagedFilter
{
    public int PackageId { get; set; }
    public ResourceGroupsUi GroupName { get; set; }
    public int ServerId { get; set; }
    public int ServiceId { get; set; }
    public bool Recursive { get; set; }
    public bool IsDatabase { get; set; }
    public ServiceProviderItemType? ServiceProviderItemType { get; set; }
}
