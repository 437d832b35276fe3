namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Enum for driving of the using <see cref="ColumnParameters.Type"/>
/// </summary>
public enum ColumnType
{
    /// <summary>
    /// Text is the default value, at 0.
    /// </summary>
    Text,
    Select,
    Hidden,
    Readonly
}
