using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An organization's applications list (053): with the Intune offer it offers creating an Intune app, the
/// Intune-only filter and detaching or deleting the organization's own Intune apps, unless the organization's app
/// permissions are read-only, which hides all three.</summary>
public class ApplicationsListTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task ReadOnlyAppPermissions_HideTheIntuneActions(bool readOnly)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<ApplicationActions>();
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Delete));
		var (apps, fake) = ControllerFake.Create<IApplicationsController>((name, _) => name switch
		{
			nameof(IApplicationsController.GetApplicationsPaged) => Task.FromResult(new TablePagedDataUi<ApplicationUi>
			{
				Total = 1,
				Data = [new() { Id = 1, Name = "7-Zip", IntuneAppId = 30, IntuneOrgItemId = 5, OwnerOrgName = "Contoso" }]
			}),
			nameof(IApplicationsController.DeleteIntuneApp) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(apps);
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) =>
			name == nameof(IDevicesController.OrgHasIntuneOffer) ? Task.FromResult(true) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetOrganizationO365SettingsCashed)
			? Task.FromResult(new OrganizationO365SettingsUi { AppPermissionsReadOnly = readOnly })
			: throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<ApplicationsList>(p => p.Add(x => x.OrgItemId, 5).Add(x => x.Control, Control.DevicesApplications_Index)
			.Add(x => x.CreateControl, Control.DevicesApplications_Add).Add(x => x.EditControl, Control.DevicesApplications_Edit));
		cut.WaitForAssertion(() => Assert.Contains("7-Zip", cut.Markup));

		Assert.Equal(!readOnly, cut.FindAll("a, button").Any(b => b.TextContent.Contains("CreateIntuneApp")));
		Assert.Equal(!readOnly, cut.Markup.Contains("IntuneAppsOnly"));
		Assert.Equal(readOnly ? 0 : 1, cut.FindAll("a[title=DetachIntuneApp]").Count);
		if (readOnly)
		{
			Assert.Empty(cut.FindAll("a[title=DeleteIntuneApp]"));
			return;
		}
		await cut.Find("a[title=DeleteIntuneApp]").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal([5, 30], fake.Calls.Single(c => c.Name == nameof(IApplicationsController.DeleteIntuneApp)).Args));
	}
}
