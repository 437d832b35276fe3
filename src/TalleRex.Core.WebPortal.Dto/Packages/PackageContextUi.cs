/*
 * Bundles the resource groups and quota values of a package context, both starting as empty lists.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageContextUi
{
    public List<ResourceGroupsUi> Groups { get; set; } = new List<ResourceGroupsUi>();
    public List<QuotaValueInfoUi> QuotasArray { get; set; } = new List<QuotaValueInfoUi>();
}
