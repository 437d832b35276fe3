using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.SecuredFolders;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Editing a website's secured folder (part 043): a folder of a website that is not found shows an error
/// and goes back to the website's secured folders tab without loading the folder; a found one is saved with the
/// users and groups ticked in its tables.</summary>
public class SecuredFolderEditTests
{
	[Fact]
	public async Task AMissingWebsiteShowsAnErrorAndGoesBack()
	{
		await using var context = new BunitContext();
		var (fake, navigation) = Setup(context, null, Task.FromResult(Array.Empty<WebUserUi>()), Task.FromResult(Array.Empty<WebGroupUi>()));

		context.Render<AddEditFolder>();

		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IWebsiteController.GetSecuredFolder));
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));
		Assert.Contains("id=7", navigation.Uri);
		Assert.Contains("tab=SecuredFolders", navigation.Uri);
	}

	[Fact]
	public async Task AFoundFolderIsSavedWithTheTickedUsersAndGroups()
	{
		await using var context = new BunitContext();
		// The users and groups arrive once the page has rendered, as they do from the server.
		var users = new TaskCompletionSource<WebUserUi[]>();
		var groups = new TaskCompletionSource<WebGroupUi[]>();
		var (fake, _) = Setup(context, new WebsiteUi(), users.Task, groups.Task);

		var cut = context.Render<AddEditFolder>();
		await cut.InvokeAsync(() => users.SetResult([new WebUserUi { Name = "ann" }, new WebUserUi { Name = "bob" }]));
		await cut.InvokeAsync(() => groups.SetResult([new WebGroupUi { Name = "admins" }, new WebGroupUi { Name = "editors" }]));
		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("tbody tr").Count));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebsiteController.UpdateSecuredFolder)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IWebsiteController.UpdateSecuredFolder)).Args;
		Assert.Equal(7, sent[0]);
		Assert.Equal(["bob"], ((WebFolderUi)sent[1]!).Users);
		Assert.Equal(["editors"], ((WebFolderUi)sent[1]!).Groups);
	}

	[Fact]
	public async Task GroupsListedBeforeTheFolderArrivesAreTickedAndKept()
	{
		await using var context = new BunitContext();
		// The folder answers after both tables have loaded.
		var folder = new TaskCompletionSource<WebFolderUi>();
		var (fake, _) = Setup(context, new WebsiteUi(), Task.FromResult(new[] { new WebUserUi { Name = "bob" } }),
			Task.FromResult(new[] { new WebGroupUi { Name = "admins" }, new WebGroupUi { Name = "editors" } }), folder.Task);

		var cut = context.Render<AddEditFolder>();
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
		await cut.InvokeAsync(() => folder.SetResult(new WebFolderUi { Title = "private", Path = "\\private", Users = ["bob"], Groups = ["editors"] }));
		cut.WaitForAssertion(() => Assert.Single(cut.FindComponent<SimpleTable<WebGroupUi>>().Instance.Selected));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebsiteController.UpdateSecuredFolder)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IWebsiteController.UpdateSecuredFolder)).Args;
		Assert.Equal(["editors"], ((WebFolderUi)sent[1]!).Groups);
	}

	private static (ControllerFake Fake, NavigationManager Navigation) Setup(BunitContext context, WebsiteUi? website, Task<WebUserUi[]> users, Task<WebGroupUi[]> groups, Task<WebFolderUi>? folder = null)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetWebsite) => Task.FromResult(website),
			nameof(IWebsiteController.GetSecuredFolder) => folder ?? Task.FromResult(new WebFolderUi { Title = "private", Path = "\\private", Users = ["bob"], Groups = ["editors"] }),
			nameof(IWebsiteController.GetSecuredUsers) => users,
			nameof(IWebsiteController.GetSecuredGroups) => groups,
			nameof(IWebsiteController.UpdateSecuredFolder) => Task.FromResult(1),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(websites);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("web/websites/add-edit-folder?id=7&packageId=2&name=private");
		return (fake, navigation);
	}
}
