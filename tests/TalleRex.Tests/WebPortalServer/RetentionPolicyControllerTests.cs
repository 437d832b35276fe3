using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Adding a mail retention policy: it is always an archiving plan, of the default type of a
/// reseller or an organization by the signed-in role, in the first Exchange organization of the
/// item; its tags replace the plan's old ones only once a plan id (not an error code) came back.
/// </summary>
public class RetentionPolicyControllerTests
{
	private static (RetentionPolicyController, OrganizationServiceFakes) Controller(UserRole role)
	{
		var user = new UserInfo { UserId = 4, Username = "rita", Role = role };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetExchangeOrganizations", new List<Organization> { new() { Id = 31 }, new() { Id = 32 } })
			.On("GetExchangeMailboxPlanRetentionPolicyTags", new List<ExchangeMailboxPlanRetentionPolicyTag> { new() { PlanTagID = 70 } })
			.On("DeleteExchangeMailboxPlanRetentionPolicyTag", new ResultObject { IsSuccess = true })
			.On("AddExchangeMailboxPlanRetentionPolicyTag", new IntResult { IsSuccess = true })
			.On("AddExchangeMailboxPlan", 55);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Reseller)) }, fakes.Provider);
		return (new RetentionPolicyController(fakes.Provider, authorized), fakes);
	}

	private static RetentionPolicyUi Policy() => new() { MailboxPlan = "Keep 7 years", MailboxPlanType = 1, SelectedTags = [new() { TagId = 5, TagName = "7y" }] };

	[Fact]
	public async Task A_policy_is_an_archiving_plan_of_the_role_default_type_and_its_tags_replace_the_old_ones()
	{
		var (controller, fakes) = Controller(UserRole.Reseller);
		Assert.Equal(55, await controller.AddRetentionPolicy(null, Policy()));

		// No item: the first Exchange organization of item 1.
		Assert.Equal(new object[] { 1, false }, fakes.ArgsOf("GetExchangeOrganizations"));
		var plan = (ExchangeMailboxPlan)fakes.ArgsOf("AddExchangeMailboxPlan")[1];
		Assert.Equal((31, true, (int)ExchangeMailboxPlanType.ResellerDefault), ((int)fakes.ArgsOf("AddExchangeMailboxPlan")[0], plan.Archiving, plan.MailboxPlanType));
		// The old tag is taken off, the chosen one put on the new plan.
		Assert.Equal(new object[] { 31, 55, 70 }, fakes.ArgsOf("DeleteExchangeMailboxPlanRetentionPolicyTag"));
		var tag = (ExchangeMailboxPlanRetentionPolicyTag)fakes.ArgsOf("AddExchangeMailboxPlanRetentionPolicyTag")[1];
		Assert.Equal((55, 5, "7y"), (tag.MailboxPlanId, tag.TagID, tag.TagName));

		// A user's plan is the organization default; an administrator's keeps the type it was sent with.
		var (userController, userFakes) = Controller(UserRole.User);
		await userController.AddRetentionPolicy(9, Policy());
		Assert.Equal((int)ExchangeMailboxPlanType.OrganizationDefault, ((ExchangeMailboxPlan)userFakes.ArgsOf("AddExchangeMailboxPlan")[1]).MailboxPlanType);
		var (adminController, adminFakes) = Controller(UserRole.Administrator);
		await adminController.AddRetentionPolicy(9, Policy());
		Assert.Equal(1, ((ExchangeMailboxPlan)adminFakes.ArgsOf("AddExchangeMailboxPlan")[1]).MailboxPlanType);

		// An error code instead of a plan id: refused, no tags touched.
		adminFakes.Calls.Clear();
		adminFakes.On("AddExchangeMailboxPlan", -1102);
		await Assert.ThrowsAsync<ApiException>(() => adminController.AddRetentionPolicy(9, Policy()));
		Assert.DoesNotContain(adminFakes.Calls, c => c.Name.Contains("RetentionPolicyTag"));
	}
}
