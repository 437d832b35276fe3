/*
 * DNS provider policy with the same token, keep-existing flag and account id as the credentials
 * type, plus label and tooltip text; the four label and tooltip strings have no initializer and
 * start null.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class DnsProviderPolicyUi : PolicyUiBase
{
    [WriteOnlySecret]
    public string ApiToken { get; set; } = string.Empty;
    public bool UseExistingApiToken { get; set; } = true;
    public string AccountId { get; set; } = string.Empty;
    public string ApiTokenLabel { get; set; }
    public string ApiTokenToolTip { get; set; }
    public string AccountIdLabel { get; set; }
    public string AccountIdToolTip { get; set; }
}
