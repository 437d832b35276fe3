/*
 * Form model for a security group with a required display name and several feature flags, plus a
 * table filter that adds location and organization item ids to TableSearchPagedFilter.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;

public class SecurityGroupAzureUi
{
    [LocRequired]
    public string DisplayName { get; set; }

    public bool AzureSync { get; set; }

    public bool IsMosEnabled { get; set; }

    public bool IsO365Setup { get; set; }

    public bool QuotaAvailable { get; set; }
}

public class SecurityGroupsTableFilter : TableSearchPagedFilter
{
    /// <summary>
    /// Location is an int key here, not a name.
    /// </summary>
    public int Location { get; set; }

    public int OrgItemId { get; set; }
}
