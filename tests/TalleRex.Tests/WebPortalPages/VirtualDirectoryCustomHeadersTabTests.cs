using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A virtual directory's custom headers tab (part 043): the headers handed back for saving are the rows
/// with both a name and a value (a row added on the tab among them), trimmed; a row with a blank value is left
/// out.</summary>
public class VirtualDirectoryCustomHeadersTabTests
{
	[Fact]
	public async Task OnlyHeadersWithNameAndValueAreSaved_Trimmed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var model = new WebVirtualDirectoryUi { HttpHeaders = [new HttpHeaderUi { Key = " X-Frame-Options ", Value = " DENY " }, new HttpHeaderUi { Key = "X-Empty", Value = "  " }] };

		var cut = context.Render<CustomHeadersTab>(p => p.Add(x => x.Model, model));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		await cut.FindAll("button").First(b => b.TextContent.Contains("AddCustomHeader")).ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
		var added = cut.FindAll("tbody tr")[2].QuerySelectorAll("input");
		await added[0].ChangeAsync(new() { Value = "X-Powered-By" });
		await cut.FindAll("tbody tr")[2].QuerySelectorAll("input")[1].ChangeAsync(new() { Value = "panel" });

		var saved = cut.Instance.GetNonEmptyHttpHeaders();
		Assert.Equal([("X-Frame-Options", "DENY"), ("X-Powered-By", "panel")], saved.Select(h => (h.Key, h.Value)));
	}
}
