using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>File manager dialogs (part 043): deleting sends the selected paths of the package, and nothing at all
/// while the home folder is among them.</summary>
public class FileManagerModalsTests
{
	[Fact]
	public async Task DeleteSendsTheSelectedPaths_ButNothingWhenTheHomeFolderIsSelected()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) =>
			name == nameof(IFileManagerController.Delete) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		var cut = context.Render<DeleteModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.MainWebsiteFolderName, "wwwroot"));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog([new FolderNode { Name = "Home", Path = "\\" }, new FolderNode { Name = "a.txt", Path = "\\a.txt" }]));
		await cut.Find(".modal-footer button").ClickAsync(new());
		Assert.Empty(fake.Calls);

		await cut.InvokeAsync(() => cut.Instance.OpenDialog([new FolderNode { Name = "a.txt", Path = "\\docs\\a.txt" }, new FolderNode { Name = "b.txt", Path = "" }]));
		await cut.Find(".modal-footer button").ClickAsync(new());
		var call = Assert.Single(fake.Calls);
		Assert.Equal(7, call.Args[0]);
		Assert.Equal(["\\docs\\a.txt"], (string[])call.Args[1]!);
	}
}
