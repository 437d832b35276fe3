/*
 * Approval settings in two parallel groups, one for records (Doc prefix) and one for privileged
 * access (Pam prefix). Each group has an availability window, arrays of peer ids and a
 * confirmation-link expiry in hours.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

/// <summary>
/// class for authorizer policies 
/// </summary>
public class AuthorizerPolicyUi : PolicyUiBase
{
    public bool EnableAuthorizerSettings { get; set; } = false;

    #region Records

    public bool ExtendedEditingEnabled { get; set; } = false;

    public DocAccessPeriod DocAvailableHours { get; set; }

    public bool DocOverrideAuthorizerPeerEnabled { get; set; }

    public bool DocAllowDisableAuthorizationMessageSending { get; set; }

    public int DocRequestConfirmationLinkExpiresInHours { get; set; }

    /// <summary>
    /// The peer id arrays start empty rather than null.
    /// </summary>
    public int[] DocAuthorizerPeer { get; set; } = [];

    #endregion

    #region PrivilegedAccess

    /// <summary>
    /// This uses TimeToLiveUi, while the records group uses DocAccessPeriod for the same kind of
    /// window.
    /// </summary>
    public TimeToLiveUi PamAvailableHours { get; set; }

    public int[] PamAuthorizerPeer { get; set; } = [];

    public int[] PamAutoApprovedPeer { get; set; } = [];

    public bool PamSendAuthorizationRequestsForAuthorizers { get; set; } = false;

    public int PamRequestConfirmationLinkExpiresInHours { get; set; }

    #endregion
}
