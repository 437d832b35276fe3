namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Where a table shows its actions bar.
/// </summary>
public enum ActionBarPosition
{
    Top,
    Bottom
}
