using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SecuredFolders;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Website secured folders (part 043): enabling them on an IIS site whose ASP.NET isn't integrated
/// ("…I") asks first and does nothing when declined; on an integrated site they are enabled at once, and the
/// parent is told to reload the site.</summary>
public class SecuredFoldersTabTests
{
	[Theory]
	[InlineData("4", false, 1, 0)]
	[InlineData("4", true, 1, 1)]
	[InlineData("4I", false, 0, 1)]
	public async Task EnablingOnIisAsksUnlessAspNetIsIntegrated(string aspNet, bool confirmed, int questions, int installs)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(confirmed);
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) =>
			name == nameof(IWebsiteController.InstallSecuredFolders) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(websites);
		var reloads = 0;

		var cut = context.Render<SecuredFolders>(p => p
			.Add(x => x.PackageId, 4)
			.Add(x => x.Website, new WebsiteUi { Id = 9, IsIIS = true, AspNetInstalled = aspNet })
			.Add(x => x.OnWebsiteSettingsChanged, () => reloads++));
		cut.Find(".website-secured-folders-toggle").Click();

		cut.WaitForAssertion(() => Assert.Equal(installs, reloads));
		Assert.Equal(questions, context.JSInterop.Invocations.Count(i => i.Identifier == "swalFire"));
		Assert.Equal(installs, fake.Calls.Count(c => c.Name == nameof(IWebsiteController.InstallSecuredFolders) && (int)c.Args[0]! == 9));
		Assert.Equal(installs, fake.Calls.Count);
	}
}
