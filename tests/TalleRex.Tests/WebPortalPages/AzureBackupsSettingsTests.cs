using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using AzureBackupsSettingsPage = TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Settings;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure backups dashboard's settings (part 001): the user's own report policy is offered only when the
/// current space has the Azure backup report policy quota; otherwise the page says that nothing can be overridden.</summary>
public class AzureBackupsSettingsTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task TheOverridePolicyShows_OnlyWhenTheSpaceHasTheQuota(bool hasQuota)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name == nameof(IMenuController.GetDefaults)
			? Task.FromResult(new MenuDefaults { UserId = 3, PackageId = 2, OrgId = 4 })
			: throw new InvalidOperationException(name)).Controller);
		var (quotas, fake) = ControllerFake.Create<IPackageQuotasController>((name, _) => name == nameof(IPackageQuotasController.PackageHasQuota)
			? Task.FromResult(hasQuota)
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(quotas);
		context.ComponentFactories.AddStub<AzureBackupReportPolicy>();

		var cut = context.Render<AzureBackupsSettingsPage>();

		cut.WaitForAssertion(() => Assert.True(cut.HasComponent<Stub<AzureBackupReportPolicy>>() || cut.HasComponent<Note>()));
		Assert.Equal([2, QuotaUi.AzureBackupReportPolicyQuota], Assert.Single(fake.Calls).Args);
		Assert.Equal(hasQuota, cut.HasComponent<Stub<AzureBackupReportPolicy>>());
		Assert.Equal(!hasQuota, cut.HasComponent<Note>());
	}
}
