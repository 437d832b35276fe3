using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Unit of a column width; the text is the CSS unit.
/// </summary>
public enum SizeUnit
{
    [Text("px")] px,
    [Text("%")] Percent,
    [Text("rem")] Rem,
    [Text("vw")] vw,
    [Text("pt")] Pt,
    // The names the page parts give px (with its text, as ToString may name either).
    [Text("px")] Pixel = px,
    [Text("px")] Px = px,
    [Text("px")] Pixels = px,
    // The user roles page's name for a percentage.
    [Text("%")] pct = Percent
}
