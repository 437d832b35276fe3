/*
 * Extends PolicyUiBase with documentation authorizer options: two flags about sending the
 * authorization message and two arrays of peer ids.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class DocAuthorizerSettingsUi : PolicyUiBase
{
    public bool DisableSendingAuthorizationMessage { get; set; }

    public bool AllowDisableSendingAuthMessage { get; set; }

    /// <summary>
    /// Both peer arrays start empty, so they can be enumerated without a null check unless a caller
    /// assigns null.
    /// </summary>
    public int[] AuthorizerPeer { get; set; } = Array.Empty<int>();

    public int[] AutoApprovedPeer { get; set; } = Array.Empty<int>();
}
