using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using IntegrationsPage = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Integrations.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization users' pages and parts brought into the build (parts 014, 016, 065): the server security
/// check, the integrations page, the user's Office 365 licences and the bulk user-role fix.</summary>
public class OrganizationUserPagesTests
{
	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		return context;
	}

	// Goes to the page's address once the test's services are in (the services can't change after the first one is read).
	private static void Open(BunitContext context, string url) =>
		context.Services.GetRequiredService<NavigationManager>().NavigateTo(url);

	[Fact]
	public async Task SecurityCheck_ListsTheAdIssues_AndFixesARow()
	{
		await using var context = NewContext();
		var entry = new AclTestResultEntryUi { Name = "OU=Hosting", OuPath = "12" };
		var (service, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceAcls) => Task.FromResult(new[] { entry }),
			nameof(IServiceController.GetOrganizationsByServiceId) => Task.FromResult(Array.Empty<ServiceOrganizationEntryUi>()),
			nameof(IServiceController.FixAcls) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		var (info, _) = ControllerFake.Create<IServerInfoController>((_, _) => Task.FromResult("web1"));
		context.Services.AddSingleton(service);
		context.Services.AddSingleton(info);

		Open(context, "/settings/servers/edit-service/check-security?id=3&serviceId=7");
		var cut = context.Render<CheckSecurity>();

		cut.WaitForAssertion(() => Assert.Contains("OU=Hosting", cut.Markup));
		await cut.InvokeAsync(() => cut.FindComponents<Core.WebPortal.Components.FormControls.LinkButton>()[0].Instance.OnClick.InvokeAsync());
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IServiceController.FixAcls) && (int)c.Args[0]! == 12));
	}

	[Fact]
	public async Task Integrations_ListsTheOrganizationsConnections()
	{
		await using var context = NewContext();
		var (connectors, _) = ControllerFake.Create<IConnectorsController>((name, _) => name switch
		{
			nameof(IConnectorsController.GetConnections) => Task.FromResult(new[] { new ConnectorConnectionUi { Id = 1, OrgItemId = 4, ConnectorKey = "zoom", DisplayName = "Zoom (sales)", IsEnabled = true } }),
			nameof(IConnectorsController.GetAvailableConnectorTypes) => Task.FromResult(Array.Empty<ConnectorTypeUi>()),
			nameof(IConnectorsController.GetLicenses) => Task.FromResult(Array.Empty<ConnectorLicenseUi>()),
			nameof(IConnectorsController.GetRecommendations) => Task.FromResult(Array.Empty<ConnectorRecommendationUi>()),
			nameof(IConnectorsController.GetSharedStorage) => Task.FromResult(Array.Empty<ConnectorSharedStorageUi>()),
			nameof(IConnectorsController.GetStoragePositions) => Task.FromResult(Array.Empty<ConnectorStoragePositionUi>()),
			nameof(IConnectorsController.GetSsoStatus) => Task.FromResult(Array.Empty<ConnectorSsoUi>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(connectors);

		Open(context, "/organizations/organization/integrations?orgItemId=4&packageId=2");
		var cut = context.Render<IntegrationsPage>();

		cut.WaitForAssertion(() => Assert.Contains("Zoom (sales)", cut.Markup));
	}

	[Fact]
	public async Task Office365Tab_ListsTheLicences_AndRemovesOne()
	{
		await using var context = NewContext();
		var license = new O365UserLicenseUi { Id = 5, Name = "Microsoft 365 Business Basic", OfferId = "BB", OfferUrl = "https://offers.test/bb" };
		var (o365, _) = ControllerFake.Create<IUserOffice365Controller>((_, _) => Task.FromResult(new OrgUserOffice365Model()));
		// The server answers the licences left: the editor loads them again once the page took the model a removal answered.
		var deleted = false;
		Task<OrgUserOffice365Model> Delete() { deleted = true; return Task.FromResult(new OrgUserOffice365Model { LicensesPanelVisible = true }); }
		var (licenses, fake) = ControllerFake.Create<IUserOffice365LicensesController>((name, args) => name switch
		{
			nameof(IUserOffice365LicensesController.SetUserOffice365ModelLicenses) => Task.FromResult(new OrgUserOffice365Model { LicensesPanelVisible = true, LicensesDataSource = deleted ? [] : [license] }),
			nameof(IUserOffice365LicensesController.DeleteUserLicense) => Delete(),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(o365);
		context.Services.AddSingleton(licenses);
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<UserTabs>();

		Open(context, "/organizations/organization/active-users/edit-tabs/office365?orgItemId=4&packageId=2&accountId=31");
		var cut = context.Render<Office365>();

		cut.WaitForAssertion(() => Assert.Contains("Microsoft 365 Business Basic", cut.Markup));
		await cut.InvokeAsync(() => cut.FindComponent<Office365LicenseButtons>().Instance.OnDelete.InvokeAsync());
		cut.WaitForAssertion(() => Assert.DoesNotContain("Microsoft 365 Business Basic", cut.Markup));
		Assert.Equal(5, fake.Calls.Single(c => c.Name == nameof(IUserOffice365LicensesController.DeleteUserLicense)).Args[1]);
	}

	[Fact]
	public async Task UserRolesFix_PreviewsTheChanges_AndFixesTheIncludedUsers()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (roles, fake) = ControllerFake.Create<IUserRolesController>((name, args) => name switch
		{
			nameof(IUserRolesController.PreviewFixBulk) => Task.FromResult(new UserRoleBulkFixPreviewUi
			{
				UsersChecked = 2,
				Groups = [new() { Kind = UserRoleSettingKindUi.SecurityGroup, Description = "Add to Sales", UserCount = 2, AccountIds = [7, 8] }],
			}),
			nameof(IUserRolesController.FixIssuesBulk) => Task.FromResult(((int[])args[1]!).Select(id => new UserRoleBulkResultUi { AccountId = id, Success = true, Applied = ["Added to Sales"] }).ToArray()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(roles);
		OrganizationUserUi[] users = [new() { AccountId = 7, DisplayName = "Ann" }, new() { AccountId = 8, DisplayName = "Bob" }];

		var cut = context.Render<UserRolesFixDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.SelectedUsers, users));
		await cut.InvokeAsync(() => cut.Instance.OpenFixDialog());

		cut.WaitForAssertion(() => Assert.Contains("Add to Sales", cut.Markup));
		await cut.InvokeAsync(() => cut.FindComponent<Core.WebPortal.Components.FormControls.ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		await cut.InvokeAsync(() => cut.FindComponent<Core.WebPortal.Components.FormControls.ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		cut.WaitForAssertion(() => Assert.Contains("Added to Sales", cut.Markup));
		var fix = fake.Calls.Single(c => c.Name == nameof(IUserRolesController.FixIssuesBulk));
		Assert.Equal(new[] { 7, 8 }, (int[])fix.Args[1]!);
		Assert.Empty((string[])fix.Args[2]!);
	}

	[Fact]
	public async Task UserActions_OfferingALicence_RendersItsLicencePicker()
	{
		// The users list's actions bar: its licence pickers bound SelectedValue, which the Dropdown lacks (the list failed to render).
		await using var context = NewContext();
		var (actions, _) = ControllerFake.Create<IUserActionsController>((name, _) => name switch
		{
			nameof(IUserActionsController.GetActionsList) => Task.FromResult(new ActionsListResult
			{
				ActionsList = [new ListItemExt<UserActionTypes>(UserActionTypes.AssignO365License, "Assign")],
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(actions);
		Open(context, "/organizations/organization/active-users/index?userId=2&packageId=1&orgItemId=1");

		var cut = context.Render<UserActions>(p => p.Add(x => x.OrgItemId, 1).Add(x => x.PackageId, 1));

		cut.WaitForAssertion(() => Assert.Contains("SelectLicense", cut.Markup));
	}
}
