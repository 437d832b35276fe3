using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using UserEditNote = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EditNote;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Editing a note of an organization user (part 014): the note editor returns to the user's notes (with the
/// user's account), and an edited note is written to the user's audit log as an update with its former text.</summary>
public class UserEditNotePageTests
{
	[Fact]
	public async Task TheEditorReturnsToTheUsersNotes_AndAnEditIsLoggedAsAnUpdate()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (notes, fake) = ControllerFake.Create<IDocNotesController>((name, _) =>
			name == nameof(IDocNotesController.SetNotesLogging) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(notes);
		context.ComponentFactories.AddStub<NoteEdit>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/organization/active-users/edit-tabs/edit-note?userId=5&noteId=9&packageId=2&orgItemId=4&accountId=31");

		var cut = context.Render<UserEditNote>();

		var editor = cut.FindComponent<Stub<NoteEdit>>().Instance.Parameters;
		Assert.Equal((5, 9), (editor.Get(x => x.UserId), editor.Get(x => x.NoteId)));
		var redirect = editor.Get(x => x.RedirectPage);
		Assert.StartsWith("organizations/organization/active-users/edit-tabs/notes?", redirect);
		Assert.Contains("userId=5", redirect);
		Assert.Contains("packageId=2", redirect);
		Assert.Contains("orgItemId=4", redirect);
		Assert.Contains("accountId=31", redirect);

		await cut.InvokeAsync(() => editor.Get(x => x.OnNoteEdited).InvokeAsync("old text"));
		Assert.Equal(new object?[] { 4, 31, 9, ObjectAuditLogActionTypeUi.Update, "old text" }, Assert.Single(fake.Calls).Args);
	}
}
