using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The file manager's row actions (part 043): the primary actions show as buttons, each needing its own
/// right (downloading only viewing, renaming and deleting more), the busy one spins, and every action, primary or
/// not, can be picked from the row's menu.</summary>
public class FileManagerRowActionsTests
{
	[Fact]
	public async Task InlineButtonsNeedTheirActionsRight_AndTheMenuOffersEveryAction()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var picked = new List<FileRowAction>();
		FileRowActionItem[] items =
		[
			new(FileRowAction.Download, "Download", IconUi.Download, IsPrimary: true),
			new(FileRowAction.Rename, "Rename", IconUi.Edit, IsPrimary: true),
			new(FileRowAction.Delete, "Delete", IconUi.Trash, IsPrimary: true, IsDanger: true),
			new(FileRowAction.Copy, "Copy", IconUi.Copy),
		];

		var cut = context.Render<FileManagerRowActions>(p => p.AddCascadingValue<IAuthorizeControl>(new ViewOnly())
			.Add(x => x.Items, items).Add(x => x.BusyAction, FileRowAction.Delete).Add(x => x.OnAction, (FileRowAction a) => picked.Add(a)));

		var buttons = cut.FindAll(".fm-row-actions-inline button");
		Assert.Equal(["Download", "Rename", "Delete"], buttons.Select(b => b.GetAttribute("aria-label")));
		Assert.Equal([false, true, true], buttons.Select(b => b.HasAttribute("disabled")));
		Assert.Contains("fm-row-action-busy", buttons[2].ClassList);
		Assert.Contains("fm-row-action-danger", buttons[2].ClassList);
		Assert.DoesNotContain("fm-row-action-busy", buttons[0].ClassList);

		var menu = cut.FindComponent<DropdownSelector<FileRowAction?>>();
		Assert.Equal([FileRowAction.Download, FileRowAction.Rename, FileRowAction.Delete, FileRowAction.Copy], menu.Instance.Items.Select(i => i.Key));
		await cut.InvokeAsync(() => menu.Instance.SelectedValueChanged.InvokeAsync(FileRowAction.Copy));
		await cut.Find(".fm-row-actions-inline button").ClickAsync(new());
		Assert.Equal([FileRowAction.Copy, FileRowAction.Download], picked);
	}

	private sealed class ViewOnly : IAuthorizeControl
	{
		public Task<bool> HasAccess(AuthAccessType access) => Task.FromResult(access == AuthAccessType.View);
	}
}
