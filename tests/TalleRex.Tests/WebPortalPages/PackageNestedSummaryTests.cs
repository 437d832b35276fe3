using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageQuotas;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The nested hosting spaces summary of a space (part 052): each status chip's tooltip lists the customers
/// with spaces in that status under a header, adds an "and more" line only when the status holds more spaces than
/// named customers, and a status with no named customers has no tooltip.</summary>
public class PackageNestedSummaryTests
{
	[Fact]
	public async Task StatusTooltipsListTheCustomersAndSayWhenThereAreMore()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (statistics, fake) = ControllerFake.Create<IPackageStatisticsController>((name, _) => name switch
		{
			nameof(IPackageStatisticsController.GetPackageNestedSummary) => Task.FromResult(new PackageNestedSummaryUi
			{
				All = 6,
				ByStatus = { [PackageStatusUi.Active] = 4, [PackageStatusUi.Suspended] = 1, [PackageStatusUi.Cancelled] = 1 },
				CustomersByStatus = { [PackageStatusUi.Active] = ["Acme", "Globex"], [PackageStatusUi.Suspended] = ["Initech"] },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(statistics);

		var cut = context.Render<PackageNestedSummary>(p => p.Add(x => x.PackageId, 12));

		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("span[class*=nested-spaces-chip--]:not(.nested-spaces-chip--all)").Count));
		Assert.Equal(12, (int)fake.Calls.Single().Args[0]!);
		Assert.Equal("CustomersTooltipHeader\nAcme\nGlobex\nAndMoreSpaces", cut.Find(".nested-spaces-chip--active").GetAttribute("title"));
		Assert.Equal("CustomersTooltipHeader\nInitech", cut.Find(".nested-spaces-chip--suspended").GetAttribute("title"));
		Assert.False(cut.Find(".nested-spaces-chip--cancelled").HasAttribute("title"));
	}
}
