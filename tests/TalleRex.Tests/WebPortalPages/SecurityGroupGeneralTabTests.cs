using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The security group's settings tab (part 014): the locations list has the one "all locations" entry first,
/// the members picked in the editor go into the saved group, and a group saved as not O365 loses its orphaned-O365
/// warning.</summary>
public class SecurityGroupGeneralTabTests
{
	[Fact]
	public async Task LocationsStartWithAllLocations_AndTheSaveSendsThePickedMembers()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var group = new OrganizationSecurityGroupUi { DisplayName = "Sales", IsO365Group = false, O365GroupNotFound = true, MembersAccounts = [] };
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetSecurityGroupGeneralSettings) => Task.FromResult(group),
			nameof(IOrganizationSharedController.GetOrganizationLocationsFromDb) => Task.FromResult(new[] { new OrganizationLocationUi { Id = 3, LocationName = "Zurich" }, new OrganizationLocationUi { Id = -1, LocationName = "Everywhere" }, new OrganizationLocationUi { Id = 1, LocationName = "Bern" } }),
			nameof(IOrganizationSharedController.GetOrganizationStatisticsByOrganization) => Task.FromResult(new OrganizationStatisticsUi()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (groups, fake) = ControllerFake.Create<ISecurityGroupsController>((name, _) => name switch
		{
			nameof(ISecurityGroupsController.InitializeO365) => Task.FromResult(new SecurityGroupAzureUi()),
			nameof(ISecurityGroupsController.UpdateSecurityGroupGeneralSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(groups);
		context.ComponentFactories.AddStub<Edit>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<GroupAccountsEditor>();
		context.ComponentFactories.AddStub<QuotaViewer>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2&id=6");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<General>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Equal([-1, 1, 3], cut.FindComponent<DropdownSelector<int>>().Instance.Items.Select(i => i.Key)));
		Assert.Equal("AllLocations", cut.FindComponent<DropdownSelector<int>>().Instance.Items[0].Label);

		var member = new ExchangeAccountUi { AccountId = 12, AccountName = "ann" };
		await cut.InvokeAsync(() => cut.FindComponent<Stub<GroupAccountsEditor>>().Instance.Parameters.Get(x => x.AccountsChanged).InvokeAsync([member]));
		var edit = cut.FindComponent<Stub<Edit>>().Instance.Parameters;
		await cut.InvokeAsync(() => edit.Get(x => x.OnPopulateModel).InvokeAsync());
		Assert.True(await cut.InvokeAsync(() => edit.Get(x => x.OnSave)!()));

		var saved = fake.Calls.Single(c => c.Name == nameof(ISecurityGroupsController.UpdateSecurityGroupGeneralSettings));
		Assert.Equal((4, 6), ((int)saved.Args[0]!, (int)saved.Args[1]!));
		Assert.Equal([member], ((OrganizationSecurityGroupUi)saved.Args[2]!).MembersAccounts);
		Assert.False(group.O365GroupNotFound);
	}
}
