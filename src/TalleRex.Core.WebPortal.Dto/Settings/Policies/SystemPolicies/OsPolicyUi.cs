/*
 * Wraps one UsernamePolicyUi, which is created on construction so it is not null on a new
 * instance.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies
{
    public class OsPolicyUi : PolicyUiBase
    {
        public UsernamePolicyUi OdbcDnsPolicy { get; set; } = new();
    }
}
