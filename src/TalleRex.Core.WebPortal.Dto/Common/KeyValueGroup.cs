namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// Written from its callers: a named group of key/value entries, shown as one header of a grouped
/// dropdown.
/// </summary>
public class KeyValueGroup
{
    public string? GroupName { get; set; }
    public KeyValueUi[] Items { get; set; } = [];
}
