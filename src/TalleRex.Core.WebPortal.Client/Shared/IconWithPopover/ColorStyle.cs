using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;

/// <summary>
/// Colour of a status icon or text. The markup reads each member's CSS class through
/// EnumHelper.GetText (the "color-*" classes of the portal's stylesheet); Default adds no class.
/// </summary>
public enum ColorStyle
{
    [Text("")]
    Default,

    [Text("color-primary")]
    Primary,

    [Text("color-secondary")]
    Secondary,

    [Text("color-success")]
    Success,

    [Text("color-info")]
    Info,

    [Text("color-warning")]
    Warning,

    [Text("color-danger")]
    Danger,

    [Text("color-light")]
    Light,

    /// <summary>
    /// An error shows in the danger colour.
    /// </summary>
    [Text("color-danger")]
    Error,

    [Text("color-green")]
    Green,

    [Text("color-red")]
    Red,

    [Text("color-warning-900")]
    Warning900,

    [Text("color-fusion-900")]
    Fusion900,
}
