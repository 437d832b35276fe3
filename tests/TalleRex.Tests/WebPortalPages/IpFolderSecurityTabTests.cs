using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.IpFolderSecurity;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The website's IP folder security tab (part 043): each secured folder shows its path in backslashes (the
/// site root by name) and opens the folder's edit page for the site and the folder's full location; the add
/// button asks for the add page of the site, without a path.</summary>
public class IpFolderSecurityTabTests
{
	[Fact]
	public async Task FoldersOpenTheirEditPageByLocation_AndAddOpensTheSitesAddPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IWebsiteController>((name, args) => name == nameof(IWebsiteController.GetAllIpSecureFolders) && (int)args[0]! == 9
			? Task.FromResult(new[] { new IpSecureFolderUi { Name = "private", Path = "docs/" }, new IpSecureFolderUi { Name = "", Path = null! } })
			: throw new InvalidOperationException(name)).Controller);
		var requested = new List<string>();

		var cut = context.Render<IpFolderSecurity>(p => p.Add(x => x.WebsiteId, 9).Add(x => x.PackageId, 2).Add(x => x.NavigateRequested, (string url) => requested.Add(url)));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".website-ip-access-folder").Count));
		Assert.Equal(["\\docs\\", "\\"], cut.FindAll(".website-ip-access-path").Select(e => e.TextContent));
		Assert.Equal("RootFolder", cut.FindAll(".website-ip-access-folder")[1].TextContent);

		await cut.FindAll(".website-ip-access-folder")[0].ClickAsync(new());
		await cut.Find(".website-tab-add-button").ClickAsync(new());

		Assert.Equal(2, requested.Count);
		Assert.Contains("web/websites/edit-secure-folder", requested[0]);
		Assert.Contains("id=9", requested[0]);
		Assert.Contains("path=docs/private", requested[0]);
		Assert.Equal(cut.FindAll(".website-ip-access-folder")[0].GetAttribute("href"), requested[0]);
		Assert.Contains("web/websites/add-secure-folder", requested[1]);
		Assert.Contains("id=9", requested[1]);
		Assert.DoesNotContain("path=", requested[1]);
	}
}
