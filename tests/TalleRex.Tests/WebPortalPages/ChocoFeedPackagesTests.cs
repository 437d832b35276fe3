using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Chocolatey feeds (016), the excluded packages tab: it asks only for the excluded packages of its feed, and
/// including the ticked packages sends their ids with the Included status.</summary>
public class ChocoFeedPackagesTests
{
	[Fact]
	public async Task ListsTheFeedsExcludedPackages_AndIncludesTheTickedOnes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (feeds, fake) = ControllerFake.Create<IChocoSourceController>((name, _) => name switch
		{
			nameof(IChocoSourceController.GetChocoPackagesPaged) => Task.FromResult(new TablePagedDataUi<ChocoPackageUi>
			{
				Total = 2,
				Data = [new() { Id = 40, Name = "googlechrome" }, new() { Id = 41, Name = "notepadplusplus" }]
			}),
			nameof(IChocoSourceController.UpdateChocoPackages) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(feeds);

		var cut = context.Render<ExcludedPackagesTab>(p => p.Add(x => x.Id, 6));
		cut.WaitForAssertion(() => Assert.Contains("notepadplusplus", cut.Markup));
		var filter = Assert.IsType<ChocoPackagesTableFilter>(fake.Calls.First(c => c.Name == nameof(IChocoSourceController.GetChocoPackagesPaged)).Args[0]);
		Assert.Equal((6, ChocoPackageStatusUi.Excluded), (filter.Id, filter.Status));

		await cut.FindAll("tr").First(r => r.TextContent.Contains("notepadplusplus")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("a, button").First(b => b.TextContent.Trim() == "IncludePackageBtn").ClickAsync(new());

		var include = Assert.Single(fake.Calls, c => c.Name == nameof(IChocoSourceController.UpdateChocoPackages));
		Assert.Equal([41], (int[])include.Args[0]!);
		Assert.Equal(ChocoPackageStatusUi.Included, include.Args[1]);
	}
}
