using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.MIMETypes;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The website's MIME types tab (part 043): the saved site keeps the rows with an extension, a row added on
/// the tab among them, trimmed; a row left without an extension is dropped.</summary>
public class WebsiteMimeTypesTabTests
{
	[Fact]
	public async Task RowsWithAnExtensionAreSaved_Trimmed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var site = new WebVirtualDirectoryUi { MimeMaps = [new MimeMapUi { Extension = " .json ", MimeType = " application/json " }, new MimeMapUi { Extension = " ", MimeType = "text/x-unused" }] };

		var cut = context.Render<MIMETypes>(p => p.Add(x => x.WebVirtualDirectory, site));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		await cut.Find(".website-tab-add-button").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
		await cut.FindAll("tbody tr")[2].QuerySelectorAll("input")[0].ChangeAsync(new() { Value = ".webp" });
		await cut.FindAll("tbody tr")[2].QuerySelectorAll("input")[1].ChangeAsync(new() { Value = "image/webp" });

		var saved = cut.Instance.GetChangedData().MimeMaps;
		Assert.Equal([(".json", "application/json"), (".webp", "image/webp")], saved.Select(m => (m.Extension, m.MimeType)));
	}
}
