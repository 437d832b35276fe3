/*
 * Filter and row models for unallocated IP address comments: the filter extends
 * TableSearchPagedFilter with organization item and package ids, and each row holds an external
 * IP, its comment and two dates.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

public class UnallocatedIPAddressCommentsFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }

    public int PackageId { get; set; }
}

public class UnallocatedIPAddressCommentUi
{
    public int Id { get; set; }

    public int ItemId { get; set; }

    public string ExternalIp { get; set; }

    public string Comments { get; set; }

    /// <summary>
    /// Nullable, so a row can have no LastSeen, while CreatedDate is non-nullable and is
    /// DateTime.MinValue if never set.
    /// </summary>
    public DateTime? LastSeen { get; set; }

    public DateTime CreatedDate { get; set; }
}
