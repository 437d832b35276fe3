/*
 * Overridable mail policy with a catch-all name marked LocRequired, plus account name and password
 * policies created on construction.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class MailPolicyUi : PolicyUiBase
    {
        [LocRequired]
        public string CatchAllName { get; set; } = string.Empty;

        public UsernamePolicyUi AccountNamePolicy { get; set; } = new();

        public PasswordPolicyExtendedUi AccounPasswordPolicy { get; set; } = new();
    }
}
