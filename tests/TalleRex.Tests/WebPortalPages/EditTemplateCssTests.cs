using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mail template CSS editor (016, mail templates): "save and exit" sends the edited CSS of the chosen
/// settings for the selected user and returns to the mail template settings only once the save went through.</summary>
public class EditTemplateCssTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task SaveAndExit_SendsTheCssAndLeavesOnlyOnceSaved(bool saveSucceeds)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (templates, fake) = ControllerFake.Create<IMailTemplatesEditorController>((name, _) => name switch
		{
			nameof(IMailTemplatesEditorController.GetMailTemplateCssSettings) => Task.FromResult(new SettingMailTemplateCssEditUi { CSS = "p { color: red; }" }),
			nameof(IMailTemplatesEditorController.SetMailTemplateCssSettings) => saveSucceeds ? Task.CompletedTask : Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(templates);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { UserId = 7 })).Controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("settings/mailtemplates/edit-template-css?settingsName=InvoiceTemplate&userId=7");

		var cut = context.Render<EditTemplateCss>();
		var css = cut.WaitForElement("textarea");
		css.Change("p { color: blue; }");
		var buttons = cut.FindComponent<SubmitButtonsPanel>();
		await cut.InvokeAsync(() => buttons.Instance.OnSaveAndExitClick.InvokeAsync());

		var save = fake.Calls.Single(c => c.Name == nameof(IMailTemplatesEditorController.SetMailTemplateCssSettings));
		Assert.Equal((7, "InvoiceTemplate"), ((int?)save.Args[0], (string)save.Args[1]!));
		Assert.Equal("p { color: blue; }", ((SettingMailTemplateCssEditUi)save.Args[2]!).CSS);
		if (saveSucceeds)
			Assert.DoesNotContain("edit-template-css", navigation.Uri);
		else
			Assert.EndsWith("edit-template-css?settingsName=InvoiceTemplate&userId=7", navigation.Uri);
	}
}
