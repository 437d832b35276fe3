using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.SecuredFolders;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Editing a website's secured-folders user (part 043): the groups table starts with the user's own groups
/// selected (by exact name), saving sends the selected groups for the website of the query, and the website's
/// secured folders tab opens again.</summary>
public class SecuredFolderUserEditTests
{
	[Fact]
	public async Task TheUsersGroupsStartSelected_AndSavingSendsTheSelection()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		// The groups arrive once the page has rendered, as they do from the server.
		var groups = new TaskCompletionSource<WebGroupUi[]>();
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetSecuredUser) => Task.FromResult(new WebUserUi { Name = "bob", Groups = ["editors"] }),
			nameof(IWebsiteController.GetSecuredGroups) => groups.Task,
			nameof(IWebsiteController.UpdateSecuredUser) => Task.FromResult(1),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(websites);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("web/websites/secured-folders/user?id=7&packageId=2&name=bob");

		var cut = context.Render<AddEditUser>();
		await cut.InvokeAsync(() => groups.SetResult([new WebGroupUi { Name = "admins" }, new WebGroupUi { Name = "editors" }, new WebGroupUi { Name = "Editors" }]));
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebsiteController.UpdateSecuredUser)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IWebsiteController.UpdateSecuredUser)).Args;
		Assert.Equal(7, sent[0]);
		Assert.Equal(["editors"], ((WebUserUi)sent[1]!).Groups);
		Assert.Contains("id=7", navigation.Uri);
		Assert.Contains("tab=SecuredFolders", navigation.Uri);
	}
}
