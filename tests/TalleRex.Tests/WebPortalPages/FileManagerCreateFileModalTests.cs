using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's new-file dialog (part 043): a name that the folder already holds, in any case and
/// with spaces around it, is refused with an error and nothing is created; a new name with no content typed creates
/// an empty file in the chosen folder, and typed content goes with the file.</summary>
public class FileManagerCreateFileModalTests
{
	[Fact]
	public async Task AnExistingNameIsRefused_ANewOneIsCreatedInTheFolder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) => name switch
		{
			nameof(IFileManagerController.GetFiles) => Task.FromResult(new[] { new SystemFileUi { Name = "readme.txt" } }),
			nameof(IFileManagerController.CreateFile) or nameof(IFileManagerController.CreateFileWithContent) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		int started = 0;
		var cut = context.Render<CreateFileModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.OnExecuteStarted, () => started++));
		Task Ok() => cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new FolderNode { Name = "www", Path = "\\www" }));
		await cut.Find("input").ChangeAsync(new() { Value = " README.TXT" });
		await Ok();
		Assert.DoesNotContain(fake.Calls, c => c.Name.StartsWith("CreateFile", StringComparison.Ordinal));
		Assert.Equal(0, started);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));

		await cut.Find("input").ChangeAsync(new() { Value = "notes.txt" });
		await Ok();
		Assert.Equal(new object?[] { 7, "\\www\\notes.txt" }, fake.Calls.Single(c => c.Name == nameof(IFileManagerController.CreateFile)).Args);
		Assert.Equal(1, started);

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new FolderNode { Name = "www", Path = "\\www" }));
		await cut.Find("input").ChangeAsync(new() { Value = "todo.txt" });
		await cut.Find("textarea").ChangeAsync(new() { Value = "buy milk" });
		await Ok();
		Assert.Equal(new object?[] { 7, "\\www\\todo.txt", "buy milk" }, fake.Calls.Single(c => c.Name == nameof(IFileManagerController.CreateFileWithContent)).Args);
	}
}
