using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The documentation note edit page (053): a user without access to the note sees "no access" and the note
/// is not fetched; with access the note is edited, saved for the page's user, and the page returns to that user's notes.</summary>
public class NoteEditPageTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task TheNoteIsFetchedAndSavedOnlyWithAccess(bool hasAccess)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var note = new DocNoteEditionModel { Note = "<p>Router reboots at 2am</p>" };
		var (access, _) = ControllerFake.Create<IDocAccessController>((name, _) => name == nameof(IDocAccessController.HasDocumentationAccess)
			? Task.FromResult(hasAccess)
			: throw new InvalidOperationException(name));
		var (notes, fake) = ControllerFake.Create<IDocNotesController>((name, _) => name switch
		{
			nameof(IDocNotesController.Get) => Task.FromResult(note),
			nameof(IDocNotesController.Update) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(access);
		context.Services.AddSingleton(notes);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<NoteEditor>();
		context.ComponentFactories.AddStub<HasNoAccess>();
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		navigation.NavigateTo("documentationnotes/edit?userId=3&noteId=14");

		var cut = context.Render<NoteEdit>();

		cut.WaitForAssertion(() => Assert.True(cut.HasComponent<Stub<HasNoAccess>>() || cut.HasComponent<Stub<NoteEditor>>()));
		Assert.Equal(!hasAccess, cut.HasComponent<Stub<HasNoAccess>>());
		if (!hasAccess)
		{
			Assert.Empty(fake.Calls);
			return;
		}
		var onSave = cut.FindComponent<Stub<NoteEditor>>().Instance.Parameters.Get(x => x.OnSave);
		await cut.InvokeAsync(() => onSave.InvokeAsync(note));

		var update = fake.Calls.Single(c => c.Name == nameof(IDocNotesController.Update));
		Assert.Equal(3, ((DocNoteEditionModel)update.Args[0]!).UserId);
		Assert.Contains("documentation/notes/index", navigation.Uri, StringComparison.OrdinalIgnoreCase);
	}
}
