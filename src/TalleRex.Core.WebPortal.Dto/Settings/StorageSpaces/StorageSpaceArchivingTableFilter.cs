/*
 * Adds a name and a destination space id to the paged table search filter.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceArchivingTableFilter : TableSearchPagedFilter
{
    public string Name { get; set; }
    public int DestinationSpaceId { get; set; }
}
