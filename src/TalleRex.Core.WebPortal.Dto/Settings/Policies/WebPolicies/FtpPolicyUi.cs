/*
 * Overridable FTP account policy that combines a name policy and a password policy, both created
 * on construction, with unlock and inactivity settings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class FtpPolicyUi : PolicyUiBase
    {
        public UsernamePolicyUi AccountNamePolicy { get; set; } = new();

        public PasswordPolicyExtendedUi AccounPasswordPolicy { get; set; } = new();

        public bool IsCustomerAllowedUnlockUser { get; set; }

        public int MaxInactiveDaysUntilDeactivation { get; set; }
    }
}
