using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's rename and zip dialogs (part 043): a rename swaps only the last occurrence of the old
/// name in the path, so a parent folder of the same name stays; a zip is named in the folder given by the parent
/// and gets the archive extension unless its name already ends with it, in any case.</summary>
public class FileManagerNamingModalsTests
{
	[Fact]
	public async Task ARenameChangesOnlyTheItemsOwnName()
	{
		await using var context = new BunitContext();
		var fake = Setup(context, nameof(IFileManagerController.Rename));
		string? renamed = null;
		var cut = context.Render<RenameModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.SelectedPath, "\\docs\\docs").Add(x => x.OnRenamed, (string name) => renamed = name));

		await cut.InvokeAsync(() => cut.Instance.SetName("docs"));
		await cut.Find("input").ChangeAsync(new() { Value = "papers" });
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		Assert.Equal(new object?[] { 7, "\\docs\\docs", "\\docs\\papers" }, Assert.Single(fake.Calls).Args);
		Assert.Equal("papers", renamed);
	}

	[Theory]
	[InlineData("backup", "\\www\\backup.zip")]
	[InlineData("Backup.ZIP", "\\www\\Backup.ZIP")]
	public async Task AZipIsNamedInTheParentFolderWithTheArchiveExtension(string typed, string sent)
	{
		await using var context = new BunitContext();
		var fake = Setup(context, nameof(IFileManagerController.Zip));
		var cut = context.Render<ZipModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.SelectedPath, "\\www\\a.txt").Add(x => x.ParentPath, "\\www"));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog([new FolderNode { Name = "a.txt", Path = "\\www\\a.txt" }, new FolderNode { Name = "b", Path = "" }]));
		await cut.Find("input").ChangeAsync(new() { Value = typed });
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		var zip = Assert.Single(fake.Calls);
		Assert.Equal(7, zip.Args[0]);
		Assert.Equal(["\\www\\a.txt"], (string[])zip.Args[1]!);
		Assert.Equal(sent, zip.Args[2]);
	}

	private static ControllerFake Setup(BunitContext context, string expected)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) =>
			name == expected ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		return fake;
	}
}
