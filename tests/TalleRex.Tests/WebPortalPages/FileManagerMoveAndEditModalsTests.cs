using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's move and edit-file dialogs (part 043): a move into the folder where a selected item
/// already is, is refused with an error and nothing sent, while a move elsewhere sends the selected paths (leaving out
/// any without a path) with the destination; a file opens in the encoding the server reports, an emptied file is not
/// saved, and a save sends the edited text in the chosen encoding.</summary>
public class FileManagerMoveAndEditModalsTests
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

	[Fact]
	public async Task OpensInTheFilesEncoding_AndSavesOnlyNonEmptyTextInTheChosenOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) => name switch
		{
			nameof(IFileManagerController.GetFileContentForEdit) => Task.FromResult(new FileEditContentUi { Encoding = "utf-16", Content = "hello" }),
			nameof(IFileManagerController.UpdateFileBinaryContentUsingEncoding) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		int executed = 0;
		var cut = context.Render<EditFileModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.SelectedPath, "\\docs\\a.txt").Add(x => x.OnExecuted, () => executed++));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		var encodings = cut.FindComponent<DropdownSelector<string>>();
		Assert.Equal("utf-16", encodings.Instance.SelectedValue);
		Assert.Equal("hello", cut.Find("textarea").GetAttribute("value"));

		await cut.Find("textarea").ChangeAsync(new() { Value = "" });
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IFileManagerController.UpdateFileBinaryContentUsingEncoding));
		Assert.Equal(0, executed);

		await cut.InvokeAsync(() => encodings.Instance.SelectedValueChanged.InvokeAsync("us-ascii"));
		await cut.Find("textarea").ChangeAsync(new() { Value = "hi" });
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		var save = fake.Calls.Single(c => c.Name == nameof(IFileManagerController.UpdateFileBinaryContentUsingEncoding));
		Assert.Equal(new object?[] { 7, "\\docs\\a.txt", "hi", "us-ascii" }, save.Args);
		Assert.Equal(1, executed);
	}
}
