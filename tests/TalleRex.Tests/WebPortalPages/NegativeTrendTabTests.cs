using System.Text.Json;
using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;
using TalleRex.Core.WebPortal.Dto.ConnectWise;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's negative sentiment trend tab (053): the chart draws the daily negative counts with its
/// y axis 20% above the peak and never below 10, and a new list of counts draws the chart again.</summary>
public class NegativeTrendTabTests
{
	[Fact]
	public async Task TheChartTopsOutAboveThePeak_AndRedrawsForNewCounts()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");

		var cut = context.Render<NegativeTrendTab>(p => p.Add(x => x.DailySentimentCounts, [Day("2026-03-01", 3), Day("2026-03-02", 25)]));

		cut.WaitForAssertion(() => Assert.Single(Draws(context)));
		var first = Draws(context)[0];
		Assert.Equal(new double[] { 3, 25 }, first.Data.GetProperty("datasets")[0].GetProperty("data").EnumerateArray().Select(v => v.GetDouble()));
		Assert.Equal(30, first.Options.GetProperty("scales").GetProperty("y").GetProperty("max").GetDouble());

		cut.Render(p => p.Add(x => x.DailySentimentCounts, [Day("2026-03-03", 2), Day("2026-03-04", 4)]));

		cut.WaitForAssertion(() => Assert.Equal(2, Draws(context).Count));
		Assert.Equal(10, Draws(context)[1].Options.GetProperty("scales").GetProperty("y").GetProperty("max").GetDouble());
	}

	private static DailySentimentCountUi Day(string date, int negative) => new() { Date = date, NegativeCount = negative };

	private static List<(JsonElement Data, JsonElement Options)> Draws(BunitContext context) => context.JSInterop.Invocations
		.Where(i => i.Identifier == "initNegativeTrendChart")
		.Select(i => (JsonSerializer.SerializeToElement(i.Arguments[1]), JsonSerializer.SerializeToElement(i.Arguments[2])))
		.ToList();
}
