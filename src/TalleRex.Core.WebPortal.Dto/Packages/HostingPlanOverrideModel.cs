/*
 * Wraps only the quota groups when a plan's quota values are overridden.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanOverrideModel
{
    public List<DataSetQuotaGroupUi> QuotaGroups { get; set; }
}
