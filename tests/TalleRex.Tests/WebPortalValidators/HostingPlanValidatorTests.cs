using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.HostingPlan;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalValidators;

/// <summary>
/// The hosting plan page: an administrator's plan goes on a server (the page offers no space to pick), another
/// user's plan on one of its spaces; a plan with an empty name is refused.
/// </summary>
public class HostingPlanValidatorTests
{
    private static HostingPlanEditModelValidator Validator(UserRoleUi role)
    {
        var (users, answers) = Answering<IUsersController>();
        answers.Values["GetUserInfo"] = Task.FromResult(new UserUi { Role = role });
        return new HostingPlanEditModelValidator(users);
    }

    [Fact]
    public async Task An_administrators_plan_needs_a_server_and_a_resellers_a_space()
    {
        var onServer = new HostingPlanEditModel { UserId = 1, PlanName = "Plan", ServerId = 3 };
        Assert.True((await Validator(UserRoleUi.Administrator).ValidateAsync(onServer)).IsValid);
        Assert.Contains((await Validator(UserRoleUi.Reseller).ValidateAsync(onServer)).Errors, e => e.PropertyName == "PackageId");

        onServer.PlanName = "";
        Assert.Contains((await Validator(UserRoleUi.Administrator).ValidateAsync(onServer)).Errors, e => e.PropertyName == "PlanName");
    }
}
