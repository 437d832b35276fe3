using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.StorageSpace;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's upload dialog (part 043): while the user's web policy keeps request filtering on,
/// a file whose extension the policy does not list is refused with an error, and the listed ones in the same batch
/// are still uploaded into the chosen folder.</summary>
public class FileManagerUploadModalTests
{
	[Fact]
	public async Task FilesOutsideThePolicysExtensionsAreRefused_TheOthersUploaded()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (files, fake) = ControllerFake.Create<IFileManagerController>((name, _) => name switch
		{
			nameof(IFileManagerController.CreateFile) or nameof(IFileManagerController.AppendFileBinaryChunk) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(files);
		var (policies, policyFake) = ControllerFake.Create<IWebPoliciesController>((name, _) => name switch
		{
			nameof(IWebPoliciesController.GetWebPolicySettings) => Task.FromResult(new WebPolicyUi
			{
				FileManagerSettings = new FileManagerSettingsUi { DisableIISRequestFiltering = false, EditableExtensions = "*.txt; .HTML" }
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(policies);
		var cut = context.Render<UploadFileModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.UserId, 5));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new FolderNode { Name = "www", Path = "\\www" }));
		Assert.Equal(new object?[] { 5 }, Assert.Single(policyFake.Calls).Args);
		var inputs = cut.FindComponents<InputFile>();
		inputs[0].UploadFiles(InputFileContent.CreateFromText("hello", "a.txt"));
		inputs[1].UploadFiles(InputFileContent.CreateFromText("MZ", "b.exe"));
		inputs[2].UploadFiles(InputFileContent.CreateFromText("<p/>", "c.html"));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		Assert.Equal(["\\www\\a.txt", "\\www\\c.html"], fake.Calls.Where(c => c.Name == nameof(IFileManagerController.CreateFile)).Select(c => (string)c.Args[1]!));
		Assert.DoesNotContain(fake.Calls, c => (string)c.Args[1]! == "\\www\\b.exe");
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error"));
	}

	[Fact]
	public async Task AFileTheBrowserHandsOverInPiecesIsUploadedWhole()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (files, fake) = ControllerFake.Create<IFileManagerController>((name, _) => name switch
		{
			nameof(IFileManagerController.CreateFile) or nameof(IFileManagerController.AppendFileBinaryChunk) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(files);
		context.Services.AddSingleton(ControllerFake.Create<IWebPoliciesController>((_, _) => Task.FromResult(new WebPolicyUi
		{
			FileManagerSettings = new FileManagerSettingsUi { DisableIISRequestFiltering = true }
		})).Controller);
		var cut = context.Render<UploadFileModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.UserId, 5));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new FolderNode { Name = "www", Path = "\\www" }));
		var input = cut.FindComponents<InputFileExt>()[0].Instance;
		await cut.InvokeAsync(() => input.FileNameChanged.InvokeAsync("site.zip"));
		await cut.InvokeAsync(() => input.FileStreamChanged.InvokeAsync(new PiecewiseStream(new byte[2500])));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		Assert.Equal(2500, fake.Calls.Where(c => c.Name == nameof(IFileManagerController.AppendFileBinaryChunk)).Sum(c => ((byte[])c.Args[2]!).Length));
	}

	/// <summary>Gives at most 1000 bytes a read, as the browser's file stream gives what has arrived.</summary>
	private sealed class PiecewiseStream(byte[] data) : MemoryStream(data)
	{
		public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
			base.ReadAsync(buffer, offset, Math.Min(count, 1000), cancellationToken);
	}
}
