using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A new Exchange retention policy is an archiving mailbox plan of the signed-in role's kind, and its
/// tags replace the plan's: every stored link goes, then each chosen tag is linked to the plan.
/// </summary>
public class RetentionPolicyServiceTests
{
	[Fact]
	public async Task A_new_policy_is_an_archiving_plan_of_the_role_and_its_tags_replace_the_stored_links()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", new UserInfo { UserId = 3, Username = "seller", Role = UserRole.Reseller })
			.On("AddExchangeMailboxPlan", 9)
			.On("GetExchangeMailboxPlanRetentionPolicyTags", new List<ExchangeMailboxPlanRetentionPolicyTag> { new() { PlanTagID = 70, TagID = 1 } });
		var user = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(new Claim(ClaimTypes.Name, "seller"), new Claim("peerroleid", "0")) }, fakes.Provider);

		await new RetentionPolicyService(fakes.Provider, user).AddRetentionPolicy(1, new RetentionPolicyUi
		{
			MailboxPlan = "Keep", MailboxPlanType = (int)ExchangeMailboxPlanType.OrganizationDefault,
			SelectedTags = [new RetentionPolicyTagUi { TagId = 2, TagName = "Two" }, new RetentionPolicyTagUi { TagId = 3, TagName = "Three" }]
		});

		var plan = (ExchangeMailboxPlan)fakes.ArgsOf("AddExchangeMailboxPlan")[1];
		Assert.True(plan.Archiving);
		Assert.Equal((int)ExchangeMailboxPlanType.Reseller, plan.MailboxPlanType);

		// The stored link is removed by its link id; the chosen tags are linked to the new plan.
		Assert.Equal(70, fakes.ArgsOf("DeleteExchangeMailboxPlanRetentionPolicyTag")[2]);
		var linked = fakes.Calls.Where(c => c.Name == "AddExchangeMailboxPlanRetentionPolicyTag").Select(c => (ExchangeMailboxPlanRetentionPolicyTag)c.Args[1]).ToList();
		Assert.Equal([(9, 2, "Two"), (9, 3, "Three")], linked.Select(t => (t.MailboxPlanId, t.TagID, t.TagName)));
	}
}
