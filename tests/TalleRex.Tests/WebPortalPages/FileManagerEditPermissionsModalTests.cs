using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's permissions dialog (part 043): the permissions of the selected path are shown and sent
/// back as ticked in the table, with the choice to reset the permissions of what the folder holds.</summary>
public class FileManagerEditPermissionsModalTests
{
	[Fact]
	public async Task TheTickedPermissionsAreSentWithTheResetChoice()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFileManagerController>((name, _) => name switch
		{
			nameof(IFileManagerController.GetFilePermissions) => Task.FromResult(new[]
			{
				new UserPermissionUi { AccountName = "ann", DisplayName = "Ann", Read = true },
				new UserPermissionUi { AccountName = "bob", DisplayName = "Bob", Read = true, Write = true },
			}),
			nameof(IFileManagerController.SetPermissions) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		int executed = 0;
		var cut = context.Render<EditPermissionsModal>(p => p.Add(x => x.PackageId, 7).Add(x => x.SelectedPath, "\\docs").Add(x => x.OnExecuted, () => executed++));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		var annRow = cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Ann"));
		await annRow.QuerySelectorAll("input[type=checkbox]")[1].ChangeAsync(new() { Value = true });
		await cut.InvokeAsync(() => cut.FindComponent<CheckBoxFor<bool>>().Instance.CheckedChanged.InvokeAsync(true));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		var sent = fake.Calls.Single(c => c.Name == nameof(IFileManagerController.SetPermissions)).Args;
		Assert.Equal((7, "\\docs", true), ((int)sent[0]!, (string)sent[1]!, (bool)sent[3]!));
		Assert.Equal([("ann", true, true), ("bob", true, true)], ((UserPermissionUi[])sent[2]!).Select(p => (p.AccountName, p.Read, p.Write)));
		Assert.Equal(1, executed);
	}
}
