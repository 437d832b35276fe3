using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>The hosted organization policy that its page saves is the one that the organization password policy page checks against.</summary>
public class HostedOrganizationPolicyTests
{
    [Fact]
    public void The_mailbox_password_policy_saved_by_the_policy_page_is_read_back_as_the_hosted_organization_policy()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var saved = new UserSettings { UserId = 1, SettingsName = UserSettings.EXCHANGE_POLICY };
        saved[UserSettings.Exchange_Policy_Mailbox_Password_Policy] = "{\"MinLength\":8,\"MaxLength\":64}";
        scope.ServiceProvider.GetRequiredService<IUserController>().UpdateUserSettings(1, saved);

        var policy = scope.ServiceProvider.GetRequiredService<IOrganizationController>().GetHostedOrganizationPolicy(1);
        Assert.Equal("{\"MinLength\":8,\"MaxLength\":64}", policy[UserSettings.Exchange_Policy_Mailbox_Password_Policy]);
    }
}
