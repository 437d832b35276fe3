using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using NotePasswords = TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Passwords;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Documentation notes (part 037): a note's passwords tab lists the passwords linked to the note only
/// once the user's access to the note is confirmed; a failed check offers a retry instead.</summary>
public class NotePasswordsPageTests
{
	[Fact]
	public async Task ThePasswordsShowOnlyOnceAccessToTheNoteIsConfirmed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var answers = new Queue<Task<bool>>([Task.FromException<bool>(new InvalidOperationException("down")), Task.FromResult(true)]);
		var (access, fake) = ControllerFake.Create<IDocAccessController>((name, _) =>
			name == nameof(IDocAccessController.HasDocumentationAccess) ? answers.Dequeue() : throw new InvalidOperationException(name));
		context.Services.AddSingleton(access);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.View));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<NoteViewTabs>();
		context.ComponentFactories.AddStub<LinkedPasswords>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2&noteId=31");
		var cut = context.Render<NotePasswords>();

		cut.WaitForAssertion(() => Assert.Contains("LoadFailed", cut.Find(".note-passwords-state").TextContent));
		Assert.Empty(cut.FindComponents<Stub<LinkedPasswords>>());
		cut.Find(".note-passwords-state button").Click();

		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<Stub<LinkedPasswords>>()));
		var linked = cut.FindComponent<Stub<LinkedPasswords>>().Instance.Parameters;
		Assert.Equal((31, DocTagType.Note, 2), (linked.Get(x => x.LinkedItemId), linked.Get(x => x.LinkedItemType), linked.Get(x => x.UserId)));
		Assert.All(fake.Calls, c => Assert.Equal(new object?[] { DocItemType.Note, 31 }, c.Args));
		Assert.Equal(2, fake.Calls.Count);
	}
}
