using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mail template footer editor (016, mail templates): the footer is saved for the selected user with the
/// '#' of its styles escaped once (a stored footer saved again keeps its escaping, an edited one gets it) and its
/// placeholders left as they are.</summary>
public class EditTemplateFooterTests
{
	[Fact]
	public async Task TheSavedFooterHasItsStyleHashesEscapedOnce()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var sent = new List<(int?, string)>();
		var (templates, _) = ControllerFake.Create<IMailTemplatesEditorController>((name, args) =>
		{
			if (name == nameof(IMailTemplatesEditorController.GetMailTemplateFooterSettings))
				return Task.FromResult(new SettingMailTemplateFooterEditUi { HtmlBody = "<p style=\"color:##000\">#Phone#</p>" });
			sent.Add(((int?)args[0], ((SettingMailTemplateFooterEditUi)args[1]!).HtmlBody));
			return Task.CompletedTask;
		});
		context.Services.AddSingleton(templates);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { UserId = 7 })).Controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("settings/mailtemplates/edit-template-footer?userId=7");

		var cut = context.Render<EditTemplateFooter>();
		cut.WaitForElement("form").Submit();
		cut.WaitForAssertion(() => Assert.Single(sent));
		var editor = cut.FindComponent<CustomizedHtmlEditor>();
		await cut.InvokeAsync(() => editor.Instance.ValueChanged.InvokeAsync("<p style=\"color:#fff\">#CompanyName#</p>"));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal(2, sent.Count));
		Assert.Equal([(7, "<p style=\"color:##000\">#Phone#</p>"), (7, "<p style=\"color:##fff\">#CompanyName#</p>")], sent);
	}
}
