namespace TalleRex.Core.WebPortal.Components.GridStack;

/// <summary>
/// Position and size of a grid item, in grid units.
/// </summary>
public class GridItemLayout
{
    public string Id { get; set; }
    public int W { get; set; }
    public int H { get; set; }
    public int X { get; set; }
    public int Y { get; set; }
    public int MinW { get; set; }
    public int MinH { get; set; }
}
