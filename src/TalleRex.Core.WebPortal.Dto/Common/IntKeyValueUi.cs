namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// An integer key (an id) with its display value.
/// </summary>
public class IntKeyValueUi
{
    public int Key { get; set; }
    public string Value { get; set; }
}
