using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The user profile disk paths of an RDS collection (053): the add dialog drops a blank path and puts a
/// given one in the collection's list, which the table shows once the dialog has closed.</summary>
public class ProfileDiskPathEditorTests
{
	[Fact]
	public async Task ABlankPathIsDropped_AGivenOneIsListed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var paths = new List<ProfileDiskItemUi>();

		var cut = context.Render<ProfileDiskPathEditor>(p => p.Add(x => x.TargetList, paths));

		await AddPath(cut, "   ");
		Assert.Empty(paths);
		Assert.Empty(cut.FindAll("tbody tr"));

		await AddPath(cut, @"AppData\Roaming");
		Assert.Equal([@"AppData\Roaming"], paths.Select(x => x.Path));
		cut.WaitForAssertion(() => Assert.Contains(@"AppData\Roaming", cut.Find("tbody tr").TextContent));
	}

	private static async Task AddPath(IRenderedComponent<ProfileDiskPathEditor> cut, string path)
	{
		cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_Add").Click();
		cut.Find(".modal input[type=text], .modal input:not([type])").Change(path);
		cut.Find(".modal-footer button").Click();
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnClosedJs());
	}
}
