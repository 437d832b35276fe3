/*
 * Holds two boolean flags for the documentation authorizer settings; both are false unless set.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class AccessToAuthorizerSettingsUi
{
    public bool DocAllowToDisableSendingAuthorizationMes { get; set; }
    public bool DocEnableOverrideAuthorizerPeer { get; set; }
}
