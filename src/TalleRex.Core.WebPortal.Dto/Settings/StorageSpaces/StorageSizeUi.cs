/*
 * Holds an optional byte size, free-size text, a visibility flag and a pre-created range
 * validator.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSizeUi
{
    public decimal? SizeBytes { get; set; }
    public string FreeSize { get; set; }

    public bool IsVisible { get; set; }

    public RangeValidatorUi RangeSize { get; set; } = new();
}
