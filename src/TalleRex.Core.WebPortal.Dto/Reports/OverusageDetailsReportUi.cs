/*
 * Holds the overusage report for one hosting space, with its server, status and user plus
 * per-resource rows, and the summary row type used in overusage lists.
 */
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Reports;

public class OverusageDetailsReportUi
{
    public int HostingSpaceId { get; set; }
    public string ServerName { get; set; }
    /// <summary>
    /// A preformatted string, not a date value.
    /// </summary>
    public string CreationDate { get; set; }
    public PackageStatusUi Status { get; set; }
    public string StatusName { get; set; }
    public int UserId { get; set; }
    public string UserEmail { get; set; }
    public long Used { get; set; }
    public long Allocated { get; set; }
    public long Overusage { get; set; }
    public ResourceOverusageRowUi[] Resources { get; set; }
}

/// <summary>
/// One hosting space in a summary list, with its child space count, optional plan and full tree
/// name.
/// </summary>
public class OverusageRowUi
{
    public int HostingSpaceId { get; set; }
    public string HostingSpaceName { get; set; }
    public int ChildSpaceQuantity { get; set; }
    public int? HostingPlanId { get; set; }
    public string HostingPlanName { get; set; }
    public string HostingSpaceFullTreeName { get; set; }
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string Status { get; set; }
    public long Used { get; set; }
    public long Allocated { get; set; }
    /// <summary>
    /// A string here, while the details report keeps Overusage as a long.
    /// </summary>
    public string Overusage { get; set; }
}
