using TalleRex.Core.WebPortal.Components.Attributes;

namespace TalleRex.Core.WebPortal.Components.Alert;

/// <summary>
/// Represents the alert style parameter
/// </summary>
public enum AlertStyle
{
    /// <summary>
    /// Get or set the default <see cref="AlertStyle"/> to <see cref="Alert"/> component with table settings
    /// </summary>
    [Text("alert-default")]
    Default,

    /// <summary>
    /// Get or set the default <see cref="AlertStyle"/> to <see cref="Alert"/> component
    /// </summary>
    [Text("alert-primary")]
    Primary,

    /// <summary>
    /// Get or set the warning <see cref="AlertStyle"/> to <see cref="Alert"/> component
    /// </summary>
    [Text("alert-warning")]
    Warning,

    /// <summary>
    /// Get or set the danger <see cref="AlertStyle"/> to <see cref="Alert"/> component
    /// </summary>
    [Text("alert-danger")]
    Error,

    /// <summary>
    /// Get or set the success <see cref="AlertStyle"/> to <see cref="Alert"/> component
    /// </summary>
    [Text("alert-success")]
    Success,

    /// <summary>
    /// Get or set the info <see cref="AlertStyle"/> to <see cref="Alert"/> component
    /// </summary>
    [Text("alert-info")]
    Info,

    /// <summary>
    /// The name callers use for the danger <see cref="AlertStyle"/>: the same value as Error
    /// </summary>
    [Text("alert-danger")]
    Danger = Error,

    // The user roles page's neutral notice.
    [Text("alert-secondary")]
    Secondary = Info + 1,
}
