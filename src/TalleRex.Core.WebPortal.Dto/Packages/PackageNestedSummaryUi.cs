/*
 * Counts nested packages overall and per status, and lists customer names per status; both
 * dictionaries start empty.
 */
using TalleRex.Core.WebPortal.Dto.Users;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageNestedSummaryUi
{
    public int All { get; set; }
    public Dictionary<PackageStatusUi, int> ByStatus { get; set; } = new();
    public Dictionary<PackageStatusUi, List<string>> CustomersByStatus { get; set; } = new();
}
