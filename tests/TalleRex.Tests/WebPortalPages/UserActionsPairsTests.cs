using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Tests.EnterpriseServer;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The users list's action menu under the portal server's action names: a pair that the client serves with one
/// dialog (its setting half opens the dialog, the other goes straight), and an action sent straight.</summary>
public class UserActionsPairsTests
{
	private static (IRenderedComponent<UserActions> Cut, ControllerFake Fake, BunitContext Context, List<MessageEventArgs> Messages) Render(params UserActionTypes[] listed)
	{
		var messages = new List<MessageEventArgs>();
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (actions, fake) = ControllerFake.Create<IUserActionsController>((name, _) => name switch
		{
			nameof(IUserActionsController.GetActionsList) => Task.FromResult(new ActionsListResult
			{
				ActionsList = listed.Select(a => new ListItemExt<UserActionTypes>(a, a.ToString())).ToArray()
			}),
			nameof(IUserActionsController.DoAction) => Task.FromResult(new MessageEventArgs(MessageType.Success, "done")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(actions);
		var cut = context.Render<UserActions>(p => p.Add(x => x.OrgItemId, 1).Add(x => x.PackageId, 2)
			.Add(x => x.SelectedUsers, [new OrganizationUserUi { AccountId = 6 }, new OrganizationUserUi { AccountId = 7 }])
			.Add(x => x.OnActionMessage, m => messages.Add(m)));
		return (cut, fake, context, messages);
	}

	private static void Apply(IRenderedComponent<UserActions> cut, int option)
	{
		cut.Find(".actions-trigger").Click();
		cut.FindAll(".actions-option")[option].Click();
		cut.Find(".actions-apply").Click();
	}

	private static DoActionOptions Sent(ControllerFake fake) =>
		(DoActionOptions)fake.Calls.Last(c => c.Name == nameof(IUserActionsController.DoAction)).Args[0]!;

	[Fact]
	public async Task RiskyUsersPair_SetOpensTheDialogAndSendsItsReason_UnsetGoesStraight()
	{
		var (cut, fake, context, messages) = Render(UserActionTypes.SetRiskyUsers, UserActionTypes.UnsetRiskyUsers);
		await using var _ = context;
		cut.WaitForAssertion(() => cut.FindComponent<SetRiskyUserDialog>());

		Apply(cut, 0);
		var dialog = cut.FindComponent<SetRiskyUserDialog>();
		cut.WaitForAssertion(() => dialog.Find("textarea"));
		dialog.Find("textarea").Change("phished");
		await cut.InvokeAsync(() => dialog.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		var set = Sent(fake);
		Assert.Equal((UserActionTypes.SetRiskyUsers, "phished"), (set.SelectedAction, set.SetRiskyUserOptionsUi.Reason));
		Assert.Equal([6, 7], set.AccountIds);

		Apply(cut, 1);
		cut.WaitForAssertion(() => Assert.Equal(UserActionTypes.UnsetRiskyUsers, Sent(fake).SelectedAction));
		Assert.DoesNotContain(messages, m => m.Type == MessageType.Error);
	}

	[Fact]
	public async Task ListedActionWithNoInput_GoesStraightToTheServer()
	{
		var (cut, fake, context, messages) = Render(UserActionTypes.SetVIP);
		await using var _ = context;
		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".actions-trigger")));

		Apply(cut, 0);

		cut.WaitForAssertion(() => Assert.Equal(UserActionTypes.SetVIP, Sent(fake).SelectedAction));
		Assert.DoesNotContain(messages, m => m.Type == MessageType.Error);
	}

	[Fact]
	public void OrganizationStatistics_GiveTheSpacesServiceLevels_UsedByTheAccountsOfEachLevel()
	{
		// The set-service-level dialog lists the levels that the organization's statistics give.
		using var db = new EsDatabase();
		int itemId;
		using (var scope = db.Scope(1))
		{
			var c = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
			var group = new ResourceGroupsEntity { GroupName = "Service Levels", GroupOrder = 99, ShowGroup = true };
			var level = new SupportServiceLevelsEntity { LevelName = "Gold" };
			var space = new PackagesEntity { UserID = 1, PackageName = "S", StatusID = 1, OverrideQuotas = true };
			c.AddRange(group, level, space);
			c.SaveChanges();
			var quota = new QuotasEntity { QuotaID = (c.Quotas.Max(q => (int?)q.QuotaID) ?? 0) + 1, GroupID = group.GroupID, QuotaName = "ServiceLevel.Gold", QuotaDescription = "Gold", QuotaTypeID = 2, QuotaOrder = 1 };
			var item = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
			c.AddRange(quota, item, new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID });
			c.SaveChanges();
			c.AddRange(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 5 },
				new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" });
			foreach (var (name, levelId) in new[] { ("ann", (int?)level.LevelID), ("ben", level.LevelID), ("cy", null) })
				c.Add(new ExchangeAccountsEntity { ItemID = item.ItemID, AccountType = 7, AccountName = name, LevelID = levelId });
			c.SaveChanges();
			itemId = item.ItemID;
		}

		using var admin = db.Scope(1);
		var gold = Assert.Single(admin.ServiceProvider.GetRequiredService<IOrganizationController>().GetOrganizationStatisticsByOrganization(itemId).ServiceLevels);
		Assert.Equal(("ServiceLevel.Gold", 5, 2), (gold.QuotaName, gold.QuotaAllocatedValue, gold.QuotaUsedValue));
	}
}
