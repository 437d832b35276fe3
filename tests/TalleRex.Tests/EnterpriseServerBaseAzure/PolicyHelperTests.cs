using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.Helpers;
using Xunit;

namespace TalleRex.Tests.EnterpriseServerBaseAzure;

public class PolicyHelperTests
{
    [Fact]
    public void Password_policy_reads_back_what_is_stored()
    {
        var stored = UserPasswordPolicyHelper.FormatUserPasswordPolicy(
            new UserPasswordPolicyExtended { MinLength = 12, PolicyEnabled = true, MfaProvider = "Sms" }, true, true, true);

        var policy = UserPasswordPolicyHelper.ParseUserPasswordPolicy(stored, true, true, true);

        Assert.Equal(12, policy.MinLength);
        Assert.True(policy.PolicyEnabled);
        Assert.Equal("Sms", policy.MfaProvider);
    }

    [Fact]
    public void Name_policy_reads_back_what_is_stored_and_nothing_stored_is_an_empty_policy()
    {
        var stored = UsernamePolicyHelper.FormatUsernamePolicy(new UsernamePolicy { Enabled = true, MaxLength = 20, Prefix = "x_" });

        var policy = UsernamePolicyHelper.ParseUsernamePolicy(stored);

        Assert.True(policy.Enabled);
        Assert.Equal(20, policy.MaxLength);
        Assert.Equal("x_", policy.Prefix);
        Assert.False(UsernamePolicyHelper.ParseUsernamePolicy(null).Enabled);
    }
}
