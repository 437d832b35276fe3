/*
 * Describes a numeric range check with optional bounds, label text and an error message.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class RangeValidatorUi
{
    public decimal? MaximumValue { get; set; }
    public decimal? MinimumValue { get; set; }

    public string Text { get; set; }
    public string ErrorMessage { get; set; }
}
