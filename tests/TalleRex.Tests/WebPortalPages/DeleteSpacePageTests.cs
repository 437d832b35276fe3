using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The delete hosting space page (part 052): Delete stays disabled until the deletion is confirmed, then sends
/// only the organizations whose box is ticked and returns to the user's home.</summary>
public class DeleteSpacePageTests
{
	[Fact]
	public async Task DeletingSendsOnlyTheTickedOrganizations_OnceConfirmed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackageItems) => Task.FromResult(new List<PackageItemUi>()),
			nameof(IPackageController.GetPackagePackagesNames) => Task.FromResult(new List<string>()),
			nameof(IPackageController.DeletePackage) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(packages);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetPackageO365Organizations) => Task.FromResult(new List<OrganizationO365ShortInfoUi>
			{
				new() { OrganizationId = 21, OrganizationName = "Contoso" },
				new() { OrganizationId = 22, OrganizationName = "Fabrikam" },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/account/space-statistics/delete?userId=2&packageId=3");

		var cut = context.Render<DeleteSpace>();
		cut.WaitForAssertion(() => Assert.Contains("Fabrikam", cut.Markup));
		var delete = cut.FindAll(".delete-actions button")[1];
		Assert.True(delete.HasAttribute("disabled"));

		var fabrikamRow = cut.FindAll("tr").Single(r => r.TextContent.Contains("Fabrikam"));
		fabrikamRow.QuerySelector("input[type=checkbox]")!.Change(true);
		cut.FindAll(".delete-confirm input[type=checkbox]")[0].Change(true);
		cut.FindAll(".delete-actions button")[1].Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageController.DeletePackage)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IPackageController.DeletePackage)).Args;
		Assert.Equal(3, (int)sent[0]!);
		Assert.Equal([22], (List<int>)sent[1]!);
		Assert.False((bool)sent[2]!);
		Assert.DoesNotContain("delete", navigation.Uri);
	}
}
