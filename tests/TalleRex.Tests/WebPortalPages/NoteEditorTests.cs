using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The documentation note editor (053): a submitted note is saved only once the user confirms it, and a
/// declined confirmation saves nothing.</summary>
public class NoteEditorTests
{
	[Fact]
	public async Task ANote_IsSavedOnlyWhenTheUserConfirms()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var confirm = context.JSInterop.Setup<bool>("swalFire", _ => true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<CustomizedHtmlEditor>();
		context.ComponentFactories.AddStub<DocTagsInput>();
		context.ComponentFactories.AddStub<DocAccessItemsInput>();
		var model = new DocNoteEditionModel { Note = "<p>Router reboots at 2am</p>" };
		var saved = new List<DocNoteEditionModel>();
		var cut = context.Render<NoteEditor>(p => p
			.Add(x => x.Model, model)
			.Add(x => x.UserId, 3)
			.Add(x => x.IsCreation, true)
			.Add(x => x.OnSave, (DocNoteEditionModel m) => saved.Add(m)));

		confirm.SetResult(false);
		await cut.Find("form").SubmitAsync();
		Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "swalFire");
		Assert.Empty(saved);

		confirm.SetResult(true);
		await cut.Find("form").SubmitAsync();
		cut.WaitForAssertion(() => Assert.Same(model, Assert.Single(saved)));
	}
}
