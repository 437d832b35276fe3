using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

/// <summary>
/// A paged table filter for storage volumes, searched by name.
/// </summary>
public sealed class StorageVolumesTableFilter : TableSearchPagedFilter
{
    public string Name { get; set; }
}
