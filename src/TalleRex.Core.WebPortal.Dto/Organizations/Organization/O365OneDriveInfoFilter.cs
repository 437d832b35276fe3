/*
 * Extends the shared search filter with the item and location ids to query.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365OneDriveInfoFilter : SearchFilter
{
    public int ItemId { get; set; }
    public int OrganizationLocationId { get; set; }
}
