namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// A string key (often an id as text) with its display value.
/// </summary>
public class KeyValueUi
{
    public string Key { get; set; }
    public string Value { get; set; }
    public string Name { get; set; }
    public string NameLocalized { get; set; }
}
