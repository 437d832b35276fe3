using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.CloudFoldersDashboard;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.Dashboard.Components;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The cloud folders dashboard (part 001): "all organizations" (id 0) takes the statistics of the whole
/// space, one organization its own statistics, and the folders listed are those of the organization picked.</summary>
public class CloudFoldersDashboardTests
{
	[Fact]
	public async Task StatisticsFollowThePickedOrganization_OrTheSpaceForAll()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (folders, fake) = ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) => name switch
		{
			nameof(IEnterpriseStorageFoldersController.GetStatisticsByPackage) => Task.FromResult(new OrganizationStatisticsUi()),
			nameof(IEnterpriseStorageFoldersController.GetStatisticsByOrganization) => Task.FromResult(new OrganizationStatisticsUi()),
			nameof(IEnterpriseStorageFoldersController.GetEnterpriseCloudFoldersPaged) => Task.FromResult(new TablePagedDataUi<SharedFolderRow> { Total = 1, Data = [new() { Name = "shared-docs" }] }),
			nameof(IEnterpriseStorageFoldersController.GetResourcesData) => new TaskCompletionSource<CloudFoldersResourcesDataChartUi>().Task,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(folders);
		var cut = context.Render<Dashboard>(p => p.Add(x => x.PackageId, 2));

		await cut.InvokeAsync(() => cut.Instance.OrganizationChanged(0));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEnterpriseStorageFoldersController.GetStatisticsByPackage)));
		Assert.Equal(2, fake.Calls.Single(c => c.Name == nameof(IEnterpriseStorageFoldersController.GetStatisticsByPackage)).Args[0]);

		await cut.InvokeAsync(() => cut.Instance.OrganizationChanged(5));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEnterpriseStorageFoldersController.GetStatisticsByOrganization)));
		Assert.Equal(5, fake.Calls.Single(c => c.Name == nameof(IEnterpriseStorageFoldersController.GetStatisticsByOrganization)).Args[0]);
		Assert.Single(fake.Calls, c => c.Name == nameof(IEnterpriseStorageFoldersController.GetStatisticsByPackage));
		cut.WaitForAssertion(() => Assert.Contains("shared-docs", cut.Markup));
		var lastList = (EnterpriseStorageFoldersFilter)fake.Calls.Last(c => c.Name == nameof(IEnterpriseStorageFoldersController.GetEnterpriseCloudFoldersPaged)).Args[0]!;
		Assert.Equal(5, lastList.OrgItemId);
	}

	[Fact]
	public async Task ALateAnswerForThePreviousOrganization_LeavesTheCurrentStatistics()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var late = new TaskCompletionSource<OrganizationStatisticsUi>();
		var current = new OrganizationStatisticsUi();
		var (folders, fake) = ControllerFake.Create<IEnterpriseStorageFoldersController>((name, args) => name switch
		{
			nameof(IEnterpriseStorageFoldersController.GetStatisticsByOrganization) => (int)args[0]! == 5 ? late.Task : Task.FromResult(current),
			nameof(IEnterpriseStorageFoldersController.GetEnterpriseCloudFoldersPaged) => Task.FromResult(new TablePagedDataUi<SharedFolderRow> { Total = 0, Data = [] }),
			nameof(IEnterpriseStorageFoldersController.GetResourcesData) => new TaskCompletionSource<CloudFoldersResourcesDataChartUi>().Task,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(folders);
		var cut = context.Render<Dashboard>(p => p.Add(x => x.PackageId, 2));

		await cut.InvokeAsync(() => cut.Instance.OrganizationChanged(5));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEnterpriseStorageFoldersController.GetStatisticsByOrganization)));
		await cut.InvokeAsync(() => cut.Instance.OrganizationChanged(7));
		cut.WaitForAssertion(() => Assert.Same(current, cut.FindComponent<QuotaInfo>().Instance.OrganizationStatistics));

		await cut.InvokeAsync(() => late.SetResult(new OrganizationStatisticsUi()));
		await cut.InvokeAsync(() => { });

		Assert.Same(current, cut.FindComponent<QuotaInfo>().Instance.OrganizationStatistics);
	}
}
