/*
 * Immutable option: key, display name, numeric value and sort order, all set only by a
 * constructor.
 */
namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

public class FormEnum
{
    public FormEnum(string key, string name, int value, int sortOrder)
    {
        Key = key;
        Name = name;
        Value = value;
        SortOrder = sortOrder;
    }

    /// <summary>
    /// Name doubles as key and value as sort order, so ("Active", 2) sorts at 2.
    /// </summary>
    public FormEnum(string name, int value)
    {
        Key = name;
        Name = name;
        Value = value;
        SortOrder = value;
    }

    public string Key { get; private set;}

    public string Name { get; private set; }

    public int Value { get; private set; }

    public int SortOrder { get; private set; }
}
