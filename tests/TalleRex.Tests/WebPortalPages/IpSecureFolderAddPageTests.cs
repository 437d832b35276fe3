using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using AddIpSecureFolder = TalleRex.Core.WebPortal.Client.Pages.Web.Websites.IpSecureFolders.Add.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>IP-secured folders (part 043): a folder picked in the site's tree is secured under its path relative
/// to the site's content folder, with forward slashes, and nothing is sent before a folder is picked.</summary>
public class IpSecureFolderAddPageTests
{
	[Fact]
	public async Task TheFolderIsSentRelativeToTheSiteContentFolder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetWebsite) => Task.FromResult<WebsiteUi?>(new WebsiteUi { Id = 9, ContentPath = @"C:\Sites\a" }),
			nameof(IWebsiteController.AddIpSecurityRangeForLocation) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(websites);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<TreeViewInput>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=4&id=9");
		var cut = context.Render<AddIpSecureFolder>();
		cut.WaitForAssertion(() => cut.FindComponent<Stub<TreeViewInput>>());
		var create = () => cut.FindAll(".website-ip-folder-detail-actions button").Last();
		Assert.True(create().HasAttribute("disabled"));

		var tree = cut.FindComponent<Stub<TreeViewInput>>();
		Assert.Equal(@"C:\Sites\a", tree.Instance.Parameters.Get(x => x.StartingPath));
		await cut.InvokeAsync(() => tree.Instance.Parameters.Get(x => x.PathChanged).InvokeAsync(@"c:\sites\A\img\x"));
		create().Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebsiteController.AddIpSecurityRangeForLocation)));
		var args = fake.Calls.Single(c => c.Name == nameof(IWebsiteController.AddIpSecurityRangeForLocation)).Args;
		Assert.Equal(9, args[0]);
		Assert.Equal("img/x", args[1]);
		Assert.Empty((WebIpSecurityAddressUi[])args[2]!);
	}
}
