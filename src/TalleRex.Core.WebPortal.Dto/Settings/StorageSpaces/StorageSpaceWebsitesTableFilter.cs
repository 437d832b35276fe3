/*
 * Adds a name plus package, destination service and destination space ids to the paged table
 * search filter for websites.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceWebsitesTableFilter : TableSearchPagedFilter
{
    public string Name { get; set; }
    public int PackageId { get; set; }
    public int DestinationServiceId { get; set; }
    public int DestinationSpaceId { get; set; }
}
