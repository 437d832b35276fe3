using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.SchedulingGroups;
using TalleRex.EnterpriseServer.Code.Wiazards;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esAuth, esPackages and esSchedulingGroups reach their services through their es*Controller.
/// </summary>
public class AuthPackagesAndSchedulingGroupsDelegationTests
{
    [Fact]
    public async Task Login_hands_the_login_to_the_auth_service_and_returns_its_result()
    {
        var login = new AuthLogin { Login = "admin", Password = "pw", Ip = "client" };
        var answer = new AuthResult { Result = AuthResultCode.TwoFactorRequired };
        var auth = Recorder<IAuthController>.Create(answer);

        var result = await new esAuth(auth, null!, null!).LoginAsync(login);

        Assert.Same(answer, result);
        var call = Assert.Single(((Recorder<IAuthController>)(object)auth).Calls);
        Assert.Equal("Login", call.Name);
        Assert.Same(login, Assert.Single(call.Args));
    }

    [Fact]
    public async Task User_wizard_runs_on_the_creation_wizard_not_the_package_service()
    {
        var packages = Recorder<IPackageController>.Create(null);
        var wizard = Recorder<IUserCreationWizard>.Create(42);

        var userId = await new esPackages(packages, wizard, new SecurityContext(), null!).CreateUserWizardAsync(
            1, "user", "pw", 3, "First", "Last", "a@b.c", "", true, false, true, 7, false, "example.com",
            false, false, false, "", false, "www", false);

        Assert.Equal(42, userId);
        Assert.Equal("CreateUserWizard", Assert.Single(((Recorder<IUserCreationWizard>)(object)wizard).Calls).Name);
        Assert.Empty(((Recorder<IPackageController>)(object)packages).Calls);
    }

    [Fact]
    public async Task Scheduling_group_list_comes_back_as_an_array_of_the_services_list()
    {
        var group = new SchedulingGroupLite { Id = 2, Type = SchedulingGroupSettingsType.Lunch };
        var groups = Recorder<ISchedulingGroupsController>.Create(new List<SchedulingGroupLite> { group });

        var result = await new esSchedulingGroups(groups).GetSchedulingGroupsAsync(5);

        Assert.Same(group, Assert.Single(result));
        Assert.Equal(new object[] { 5 }, Assert.Single(((Recorder<ISchedulingGroupsController>)(object)groups).Calls).Args);
    }
}
