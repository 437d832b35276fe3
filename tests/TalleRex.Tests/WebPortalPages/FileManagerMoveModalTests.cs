using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's move dialog (part 043): a move into the folder where a selected item already is, is
/// refused with an error and nothing sent; a move elsewhere sends the selected paths (leaving out any without a
/// path) with the destination and tells the page where they went.</summary>
public class FileManagerMoveModalTests
{
	[Fact]
	public async Task AMoveIntoTheItemsOwnFolderIsRefused_AnotherSendsThePaths()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) =>
			name == nameof(IFileManagerController.Move) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<TreeViewInput>();
		string? movedTo = null;
		var cut = context.Render<MoveModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.OnMoved, (string path) => movedTo = path));
		var docs = new FolderNode { Name = "docs", Path = "\\docs" };
		FolderNode[] selected = [new FolderNode { Name = "a.txt", Path = "\\docs\\a.txt", ParentNode = docs }, new FolderNode { Name = "b.txt", Path = "" }];

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(selected));
		await cut.InvokeAsync(() => cut.FindComponent<Stub<TreeViewInput>>().Instance.Parameters.Get(x => x.PathChanged).InvokeAsync("\\docs"));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		Assert.Empty(fake.Calls);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");

		await cut.InvokeAsync(() => cut.FindComponent<Stub<TreeViewInput>>().Instance.Parameters.Get(x => x.PathChanged).InvokeAsync("\\archive"));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		var move = Assert.Single(fake.Calls);
		Assert.Equal(7, move.Args[0]);
		Assert.Equal(["\\docs\\a.txt"], (string[])move.Args[1]!);
		Assert.Equal("\\archive", move.Args[2]);
		Assert.Equal("\\archive", movedTo);
	}
}
