/*
 * Holds choice-list metadata for properties. The base type has items plus editable rows, the
 * drop-down variant adds an other-option flag, and the multi-select variant has items only.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class MetaDataTableUi
    {
        public string[] Items { get; set; } = Array.Empty<string>();

        public List<EditMetaDataRowUi> MetaDataRows { get; set; } = new List<EditMetaDataRowUi>();
    }

    public class DropDownMetaDataUi : MetaDataTableUi
    {
        public bool IsOtherOptionAvailable { get; set; }
    }

    /// <summary>
    /// Not derived from MetaDataTableUi, so it has no MetaDataRows.
    /// </summary>
    public class MultiSelectListMetaDataUi
    {
        public string[] Items { get; set; } = Array.Empty<string>();
    }

    public class EditMetaDataRowUi
    {
        public int PropertyId { get; set; }

        public string? CurrentValue { get; set; }

        public string? InitialValue { get; set; }

        public int Order { get; set; }

        public bool IsChanged
        {
            get
            {
                // Changed only when an initial value exists and the current value differs, with a
                // case-sensitive compare. For example, "a" to "b" is true, "a" to "A" is true, and
                // a null or empty InitialValue is always false.
                return !string.IsNullOrEmpty(InitialValue) && !string.Equals(CurrentValue, InitialValue);
            }
        }
    }

}
