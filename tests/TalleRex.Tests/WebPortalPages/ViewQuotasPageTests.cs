using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.ViewQuotas;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The space quotas page (part 052): the owner's initials come from the parts of a user name when no name is
/// given, a quota group without quotas gets no tab, and each quota shows what is left of it, unlimited staying -1.</summary>
public class ViewQuotasPageTests
{
	[Fact]
	public async Task OnlyGroupsWithQuotasGetATab_AndEachQuotaShowsWhatIsLeft()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackageDetails) => Task.FromResult(new PackageDetailsUi { PackageId = 3, PackageName = "Space one", UserId = 7 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { UserName = "john.smith" }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, _) => name switch
		{
			nameof(IPackageQuotasController.GetQuotas) => Task.FromResult(new List<DataSetQuotaGroupUi>
			{
				new() { GroupId = 1, GroupTitle = "Mailboxes group", Quotas = [] },
				new() { GroupId = 2, GroupTitle = "Web sites group", Quotas =
				[
					new() { QuotaTitle = "Sites", QuotaAllocatedValue = 10, QuotaUsedValue = 4 },
					new() { QuotaTitle = "Pointers", QuotaAllocatedValue = -1, QuotaUsedValue = 4 },
				] },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageAddonsController>((_, _) => Task.FromResult(Array.Empty<PackageAddonInfoUi>())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<QuotaViewer>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/account/space-statistics/view-quotas?packageId=3");

		var cut = context.Render<ViewQuotas>();

		cut.WaitForAssertion(() => Assert.Equal("JS", cut.Find(".package-subheader-avatar-text").TextContent));
		Assert.Contains("Web sites group", cut.Markup);
		Assert.DoesNotContain("Mailboxes group", cut.Markup);
		var quotas = cut.FindComponents<Stub<QuotaViewer>>().Select(q => (q.Instance.Parameters.Get(x => x.Label), q.Instance.Parameters.Get(x => x.QuotaAvailable)));
		Assert.Equal([("Sites", 6), ("Pointers", -1)], quotas);
	}
}
