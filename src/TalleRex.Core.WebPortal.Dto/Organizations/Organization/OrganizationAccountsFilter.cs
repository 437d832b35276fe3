/*
 * Extends the shared search filter with an item id and a switch for security groups only.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class OrganizationAccountsFilter : SearchFilter
{
    public int ItemId { get; set; }
    public bool IncludeOnlySecurityGroups { get; set; }
}
