using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Mail list editors (part 073): the members typed into a provider's editor are written into the list that
/// the edit page saves.</summary>
public class MailListEditorTests : BunitContext
{
	public MailListEditorTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
		Services.AddSingleton(new TalleRex.Core.WebPortal.Components.CommonJS(JSInterop.JSRuntime));
	}

	[Fact]
	public async Task MembersAddedAndClearedInTheEditorChangeTheSavedList()
	{
		var list = new MailListUi { Members = ["a@example.com"] };
		// the edit page renders the editor inside its form
		var cut = Render<AbilityMailServer>(p => p.AddCascadingValue(new EditContext(list)));
		await cut.InvokeAsync(() => cut.Instance.BindMailList(list));

		Assert.Equal("a@example.com", cut.FindAll("input[type=email]")[0].GetAttribute("value"));

		cut.FindAll("input[type=email]")[^1].Change("b@example.com");
		Assert.Equal(["a@example.com", "b@example.com"], list.Members);

		cut.FindAll("input[type=email]")[0].Change("");
		Assert.Equal(["b@example.com"], list.Members);
	}
}
