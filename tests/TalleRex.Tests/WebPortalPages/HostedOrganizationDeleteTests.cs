using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.HostedOrganizations;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Deleting a hosted organization (part 014): nothing is deleted until the admin ticks the agreement; then,
/// once confirmed, the delete sends the choice to keep the Office 365 users (offered for a linked tenant) and returns
/// to the space's organizations.</summary>
public class HostedOrganizationDeleteTests
{
	[Fact]
	public async Task DeleteNeedsTheAgreement_ThenSendsTheKeepUsersChoiceAndReturnsToTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrgByItemId) => Task.FromResult(new OrgUi { Name = "Contoso" }),
			nameof(IOrganizationSharedController.GetOrganizationStatisticsByOrganization) => Task.FromResult(new OrganizationStatisticsUi()),
			nameof(IOrganizationSharedController.GetOrganizationO365Settings) => Task.FromResult(new OrganizationO365SettingsUi { TenantId = Guid.NewGuid() }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackageContext) => Task.FromResult(new PackageContextUi()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(false)).Controller);
		var (organizations, fake) = ControllerFake.Create<IHostedOrganizationsController>((name, _) => name == nameof(IHostedOrganizationsController.DeleteOrganization)
			? Task.CompletedTask
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(organizations);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/organization/hosted-organizations/delete?userId=3&packageId=2&id=9");

		var cut = context.Render<DeleteConfirmation>();
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindComponents<CheckBox>().Count));
		var buttons = cut.FindComponent<SubmitButtonsPanel>();
		await cut.InvokeAsync(() => buttons.Instance.OnSaveClick.InvokeAsync());
		Assert.Empty(fake.Calls);

		var boxes = cut.FindComponents<CheckBox>();
		await cut.InvokeAsync(() => boxes.Single(b => b.Instance.Label == "LeaveO365Users").Instance.CheckedChanged.InvokeAsync(true));
		await cut.InvokeAsync(() => boxes.Single(b => b.Instance.Label == "DeleteAgree").Instance.CheckedChanged.InvokeAsync(true));
		await cut.InvokeAsync(() => buttons.Instance.OnSaveClick.InvokeAsync());

		Assert.Equal([9, true], Assert.Single(fake.Calls).Args);
		Assert.EndsWith("organizations/organization/hosted-organizations?userId=3&packageId=2", navigation.Uri, StringComparison.OrdinalIgnoreCase);
	}
}
