using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The OneDrive shortcut override dialog of SharePoint sites (069): an enabled override cannot be saved
/// with an empty shortcut name, and a disabled shortcut is sent, for every selected user, with no name at all.</summary>
public class ShortcutOverrideDialogTests
{
	[Fact]
	public async Task AnEmptyNameBlocksSaving_AndADisabledShortcutIsSentWithoutAName()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<ISharePointOnlineController>((name, _) => name == nameof(ISharePointOnlineController.SetOneDriveShoutcutsOverride)
			? Task.CompletedTask
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		LibraryUserPermissionUi[] selected =
		[
			new() { UserPrincipalName = "ann@contoso.test", OverridenShortcutName = "Old" },
			new() { UserPrincipalName = "bob@contoso.test", OverridenShortcutName = "Old" },
		];

		var cut = context.Render<ShortcutOverrideDialog>(p => p.Add(x => x.ParentName, "Docs").Add(x => x.OrgItemId, 4)
			.Add(x => x.Url, "https://contoso.test/sites/a").Add(x => x.ListName, "Documents"));
		await cut.InvokeAsync(() => cut.Instance.OpenModal(selected));
		cut.FindAll("input[type=checkbox]")[0].Change(true);
		cut.Find("input[type=text]").Input("");
		Assert.True(SaveButton(cut).HasAttribute("disabled"));

		cut.FindAll("input[type=checkbox]")[1].Change(false);
		Assert.False(SaveButton(cut).HasAttribute("disabled"));
		SaveButton(cut).Click();

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		var args = fake.Calls[0].Args;
		Assert.Equal(["ann@contoso.test", "bob@contoso.test"], (string[])args[5]!);
		Assert.Equal(true, args[6]);
		Assert.Null(args[7]);
		Assert.All(selected, u => Assert.True(u.ShortcutOverrideEnabled && u.OverridenShortcutName is null));
	}

	private static AngleSharp.Dom.IElement SaveButton(IRenderedComponent<ShortcutOverrideDialog> cut) =>
		cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Button.Save"));
}
