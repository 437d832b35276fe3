using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.PersonalFolders.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Cloud personal folders (part 062): the bulk actions apply only once folders are selected, and "make
/// shared" turns the folder of every selected account into a shared one before the list is told to reload.</summary>
public class CloudPersonalFolderActionsTests
{
	[Fact]
	public async Task MakeSharedIsSentForEverySelectedAccount()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (folders, fake) = ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) =>
			name == nameof(IEnterpriseStorageFoldersController.SetPersonalFolderAsShared) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(folders);
		context.Services.AddSingleton(ControllerFake.Create<IPersonalFolderController>((name, _) => throw new InvalidOperationException(name)).Controller);
		var completed = 0;
		var cut = context.Render<PersonalFolderActions>(p => p
			.Add(x => x.OrgItemId, 9)
			.Add(x => x.AccountIds, Array.Empty<int>())
			.Add(x => x.ActionCompleted, () => completed++));
		Assert.True(cut.Find("button.btn-success").HasAttribute("disabled"));

		cut.Render(p => p.Add(x => x.AccountIds, new[] { 3, 5 }).Add(x => x.FolderNames, new[] { "ann", "bob" }));
		cut.FindComponent<Dropdown<PersonalFolderAction?>>().FindAll("a.dropdown-item").Single(a => a.TextContent.Contains(nameof(PersonalFolderAction.MakeShared))).Click();
		await cut.Find("button.btn-success").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(1, completed));
		Assert.Equal([3, 5], fake.Calls.Select(c => (int)c.Args[1]!));
		Assert.All(fake.Calls, c => Assert.Equal(9, c.Args[0]));
	}
}
