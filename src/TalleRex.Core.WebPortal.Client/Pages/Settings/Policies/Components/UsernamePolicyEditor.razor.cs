using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

/// <summary>
/// Partial-class backing for <c>UsernamePolicyEditor</c>, a component
/// that renders an inline editor for the username validation policy —
/// a master <c>Enabled</c> toggle plus an expandable set of
/// per-rule fields (length range, allowed symbols, prefix, suffix)
/// and matching explainer notes.
/// </summary>
/// <remarks>
/// The editor binds directly to a
/// <see cref="TalleRex.Core.WebPortal.Dto.Settings.Policies.UsernamePolicyUi"/>
/// owned by the parent. Per-rule fields are only
/// rendered while <see cref="Model"/>.<c>Enabled</c> is true, and
/// nothing is rendered while <see cref="Model"/> is null.
///
/// Razor markup lives in the sibling <c>.razor</c> file and the
/// code-behind in this file.
///
/// Localized notes are looked up against the component's own type.
/// </remarks>
public partial class UsernamePolicyEditor : ComponentBase
{
    /// <summary>
    /// Username-policy slice of the parent's settings snapshot.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = false)]
    public UsernamePolicyUi? Model { get; set; }
}
