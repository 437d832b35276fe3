using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An organization's Azure subscriptions are cancelled unless its Azure plan still has a subscription
/// that is neither suspended nor deleted or, without a plan, one of its subscriptions is enabled or in
/// warning; the role assignment lists only the users with a Microsoft 365 account, by principal name.
/// </summary>
public class AzureSubscriptionsControllerTests
{
	private static async Task<(bool Cancelled, OrganizationServiceFakes Fakes)> Cancelled(MosSubscription[] existing, params SubscriptionStatus[] planSubscriptions)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetExistingAzureSubscriptions", existing)
			.On("GetCustomerAzurePlanSubscriptionsById", planSubscriptions.Select(s => new PartnerSubscription { Status = s }).ToArray());
		return (await new AzureSubscriptionsController(fakes.Provider, null!, null!).IsAzureSubscriptionsCanceled(3), fakes);
	}

	[Fact]
	public async Task Subscriptions_are_cancelled_only_when_none_is_still_live_and_only_o365_users_are_offered()
	{
		var planId = Guid.NewGuid();
		var plan = new MosSubscription { Id = planId, FriendlyName = "Azure plan", State = MosSubscriptionState.Enabled };

		// With a plan, its Partner Center subscriptions decide, asked for by the plan's id.
		var (live, fakes) = await Cancelled([plan], SubscriptionStatus.Suspended, SubscriptionStatus.Updating);
		Assert.False(live);
		Assert.Equal(planId.ToString("D"), fakes.ArgsOf("GetCustomerAzurePlanSubscriptionsById")[1]);
		Assert.True((await Cancelled([plan], SubscriptionStatus.Suspended, SubscriptionStatus.Deleted)).Cancelled);

		// Without a plan, an enabled or warned subscription is live; suspended ones, or none, are cancelled.
		Assert.False((await Cancelled([new MosSubscription { FriendlyName = "Other", State = MosSubscriptionState.Warning }])).Cancelled);
		Assert.True((await Cancelled([new MosSubscription { FriendlyName = "Other", State = MosSubscriptionState.Suspended }])).Cancelled);
		Assert.True((await Cancelled([])).Cancelled);

		// The users offered for a role are the Microsoft 365 ones, valued by principal name.
		var users = new OrganizationServiceFakes().On("GetOrganizationUsersPaged", new OrganizationUsersPaged
		{
			PageUsers =
			[
				new OrganizationUser { DisplayName = "Ann", UserPrincipalName = "ann@contoso.test", IsO365Account = true },
				new OrganizationUser { DisplayName = "Local", UserPrincipalName = "local@contoso.test" },
			],
		});
		var item = Assert.Single(await new AzureSubscriptionsController(users.Provider, null!, null!).GetUsers(3));
		Assert.Equal(("ann@contoso.test", "Ann (ann@contoso.test)"), (item.Value, item.Text));
	}
}
