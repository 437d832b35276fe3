using Bunit;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Organization statistics (part 014): a tile's label links to its detail panel only when it has a Url.</summary>
public class OrganizationStatisticsTests : BunitContext
{
	private IRenderedComponent<StatisticsTile> RenderTile(string? url) =>
		Render<StatisticsTile>(p => p
			.Add(x => x.Label, "Mailboxes")
			.Add(x => x.Url, url)
			.AddChildContent("12"));

	[Fact]
	public void ATileWithAUrlLinksItsLabel()
	{
		var cut = RenderTile("/org/1/mailboxes");

		var link = cut.Find("a.org-stats-tile-link");
		Assert.Equal("/org/1/mailboxes", link.GetAttribute("href"));
		Assert.Contains("Mailboxes", link.TextContent);
		Assert.Contains("12", cut.Find(".org-stats-tile-value").TextContent);
	}

	[Fact]
	public void ATileWithoutAUrlShowsItsLabelAsText()
	{
		var cut = RenderTile(null);

		Assert.Empty(cut.FindAll("a"));
		Assert.Equal("Mailboxes", cut.Find("span.org-stats-tile-label").TextContent);
	}
}
