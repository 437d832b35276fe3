using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The name servers list of the DNS service settings (053): each row of the semicolon-joined setting takes
/// the title at its position (the rows past the titles the last one), and a row added comes back in the saved setting.</summary>
public class EditDomainListTests
{
	[Fact]
	public async Task RowsTakeTheirTitlesByPosition_AndAnAddedRowIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var settings = new Dictionary<string, string> { ["nameservers"] = "ns1.test;ns2.test;ns3.test" };

		var cut = context.Render<EditDomainList>(p => p.Add(x => x.Settings, settings).Add(x => x.NameTitles, ["Primary", "Secondary"]));

		cut.WaitForAssertion(() => Assert.Equal(["Primary", "Secondary", "Secondary"], cut.FindAll("label").Select(l => l.TextContent.Trim())));
		Assert.Equal(["ns1.test", "ns2.test", "ns3.test"], cut.FindAll("input").Select(i => i.GetAttribute("value")));

		cut.FindAll("button").First(b => b.TextContent.Trim() == "Add").Click();
		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("input").Count));
		cut.FindAll("input")[3].Change("ns4.test");
		var saved = new Dictionary<string, string>();
		cut.Instance.SaveSettings(saved);

		Assert.Equal("ns1.test;ns2.test;ns3.test;ns4.test", saved["nameservers"]);
	}
}
