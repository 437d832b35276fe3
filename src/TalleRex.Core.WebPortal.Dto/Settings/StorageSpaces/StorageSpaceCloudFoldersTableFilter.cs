/*
 * Adds a name plus organization, destination service and destination space ids to the paged table
 * search filter for cloud folders.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceCloudFoldersTableFilter : TableSearchPagedFilter
{
    public string Name { get; set; }
    public int OrganizationId { get; set; }
    public int DestinationServiceId { get; set; }
    public int DestinationSpaceId { get; set; }
}
