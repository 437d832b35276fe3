using System.Web;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's note pages (part 066): viewing and editing a note lead back to the details of the same
/// device (user, space, organization and account of the query), and the view's edit link opens the device's
/// note editor for the note shown.</summary>
public class DeviceNotePagesTests
{
	[Fact]
	public async Task ViewAndEditLeadBackToTheSameDevice_AndEditOpensTheDevicesEditorForTheNote()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<NoteView>();
		context.ComponentFactories.AddStub<NoteEdit>();
		var device = Guid.NewGuid();
		context.Services.GetRequiredService<NavigationManager>().NavigateTo($"/?userId=3&noteId=14&packageId=2&orgItemId=4&accountId={device}");

		var view = context.Render<ViewNote>().FindComponent<Stub<NoteView>>().Instance.Parameters;
		var edit = context.Render<EditNote>().FindComponent<Stub<NoteEdit>>().Instance.Parameters;

		var editLink = string.Format(view.Get(x => x.EditPage)!, 14);
		Assert.StartsWith("organizations/devices/details/edit-note?", editLink.ToLowerInvariant());
		Assert.Equal("userId=3,packageId=2,orgItemId=4,accountId=" + device + ",noteId=14", Query(editLink));
		foreach (var back in new[] { view.Get(x => x.RedirectPage), edit.Get(x => x.RedirectPage) })
		{
			Assert.StartsWith("organizations/devices/details?", back!.ToLowerInvariant());
			Assert.Equal("userId=3,packageId=2,orgItemId=4,accountId=" + device, Query(back));
		}
		Assert.Equal(14, view.Get(x => x.NoteId));
		Assert.Equal(14, edit.Get(x => x.NoteId));
	}

	private static string Query(string url)
	{
		var query = HttpUtility.ParseQueryString(url[(url.IndexOf('?') + 1)..]);
		return string.Join(",", query.AllKeys.Select(k => k + "=" + query[k]));
	}
}
