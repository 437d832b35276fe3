using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Website tabs (part 043): the virtual directory's MIME types tab shows one row per MIME map of the model,
/// and hands back only the filled rows, trimmed.</summary>
public class WebsiteTabsTests
{
	[Fact]
	public async Task MimeTypesTabShowsTheModelsMapsAndReturnsTheFilledOnesTrimmed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var model = new WebVirtualDirectoryUi { MimeMaps = [new MimeMapUi { Extension = " .json ", MimeType = "application/json" }, new MimeMapUi { Extension = ".x", MimeType = "" }] };

		var cut = context.Render<MimeTypesTab>(p => p.Add(x => x.Model, model));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		var filled = Assert.Single(cut.Instance.GetNonEmptyMimeMaps());
		Assert.Equal(".json", filled.Extension);
	}
}
