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

/// <summary>The file manager's copy dialog (part 043): nothing is sent until a destination is chosen; the copy then
/// sends the opened item with the destination, tells the page the destination folder, and a second OK sends nothing
/// until the dialog is opened again.</summary>
public class FileManagerCopyModalTests
{
	[Fact]
	public async Task TheItemIsCopiedOnceToTheChosenFolder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) =>
			name == nameof(IFileManagerController.Copy) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<TreeViewInput>();
		string? copiedTo = null;
		var cut = context.Render<CopyModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.OnCopied, (string path) => copiedTo = path));
		Task Ok() => cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new FolderNode { Name = "a.txt", Path = "\\docs\\a.txt" }));
		await Ok();
		Assert.Empty(fake.Calls);

		await cut.InvokeAsync(() => cut.FindComponent<Stub<TreeViewInput>>().Instance.Parameters.Get(x => x.PathChanged).InvokeAsync("\\archive"));
		await Ok();
		await Ok();

		Assert.Equal(new object?[] { 7, "\\docs\\a.txt", "\\archive" }, Assert.Single(fake.Calls).Args);
		Assert.Equal("\\archive", copiedTo);
	}
}
