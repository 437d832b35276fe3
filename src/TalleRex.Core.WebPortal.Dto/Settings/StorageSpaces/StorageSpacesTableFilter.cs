/*
 * Adds a name to the paged table search filter for storage spaces.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpacesTableFilter : TableSearchPagedFilter
{
    public string Name { get; set; }
}
