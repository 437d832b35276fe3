/*
 * ManageEngine SDP integration policy: an enable switch and two URLs that start empty, plus label
 * and tooltip strings for each, which have no initializer and start null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class ManageEngineSdpPolicyUi : PolicyUiBase
{
    public bool IntegrationEnabled { get; set; }
    public string ApiDomainUrl { get; set; } = string.Empty;
    public string AccountsServerUrl { get; set; } = string.Empty;
    public string IntegrationEnabledLable { get; set; }
    public string IntegrationEnabledToolTip { get; set; }
    public string ApiDomainUrlLabel { get; set; }
    public string ApiDomainUrlToolTip { get; set; }
    public string AccountsServerUrlLabel { get; set; }
    public string AccountsServerUrlToolTip { get; set; }
}
