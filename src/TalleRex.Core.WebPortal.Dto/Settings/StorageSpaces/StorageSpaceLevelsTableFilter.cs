/*
 * Adds a name to the paged table search filter for storage space levels.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public class StorageSpaceLevelsTableFilter : TableSearchPagedFilter
{
    public string Name { get; set; }
}
