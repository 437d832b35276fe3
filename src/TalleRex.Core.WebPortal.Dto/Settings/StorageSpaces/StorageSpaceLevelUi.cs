/*
 * Describes a storage space level by its id, name and description, and whether it is in use.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceLevelUi
{ 
    public int Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public bool IsInUse { get; set; }
}
