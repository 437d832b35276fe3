using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.CustomErrors;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The website's custom errors tab (part 043): the server's "-1" (any) subcode shows as an empty box, and the
/// saved errors leave out rows without a code, are trimmed, and give an IIS site back "-1" for an empty subcode.</summary>
public class WebsiteCustomErrorsTabTests
{
	[Fact]
	public async Task AnySubcodeShowsEmpty_AndTheSavedErrorsDropCodelessRowsAndRestoreIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var directory = new WebVirtualDirectoryUi
		{
			IsIIS = true,
			HttpErrors = [new HttpErrorUi { ErrorCode = " 404 ", ErrorSubcode = "-1", HandlerType = "File", ErrorContent = " /404.html " }, new HttpErrorUi { ErrorCode = "500", ErrorSubcode = "13", HandlerType = "File", ErrorContent = "/500.html" }]
		};

		var cut = context.Render<CustomErrors>(p => p.Add(x => x.WebVirtualDirectory, directory));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		Assert.Equal("", cut.FindAll("tbody tr")[0].QuerySelectorAll(".website-custom-error-code input")[1].GetAttribute("value"));

		await cut.Find(".website-tab-add-button").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

		var saved = cut.Instance.GetChangedData()!.HttpErrors;
		Assert.Equal([("404", "-1", "/404.html"), ("500", "13", "/500.html")], saved.Select(e => (e.ErrorCode, e.ErrorSubcode, e.ErrorContent)));
	}
}
