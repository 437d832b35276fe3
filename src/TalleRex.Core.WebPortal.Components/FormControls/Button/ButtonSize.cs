using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.FormControls.Button;

/// <summary>
/// Size of a button; the text is its CSS class (none for the default size).
/// </summary>
public enum ButtonSize
{
    [Text("")] Default,
    [Text("btn-sm")] Small,
    [Text("btn-lg")] Large,
    [Text("btn-compact")] Compact,
    [Text("btn-sm")] Sm = Small
}
