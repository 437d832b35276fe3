using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Services.Settings.MailTemplates;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The mail template editor shows directory tags as {{ad:...}} for the editor and stores them as
/// &lt;ad:...&gt;, and shows the SMS body only for the templates that send one.
/// </summary>
public class MailTemplatesEditorControllerTests
{
	private static (MailTemplatesEditorController, Answers<IUserController>) New(MailTemplateItem stored)
	{
		var (users, answers) = Answering<IUserController>();
		answers.Values["GetUserById"] = new UserInfo { UserId = 12 };
		answers.Values["GetMailTemplate"] = stored;
		answers.Values["GetMailTemplateVariables"] = new List<string>();
		answers.Values["SetMailTemplate"] = 0;

		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_Users"] = new esUsers(users, null!, null!, null!, null!, new SecurityContext());
		return (new MailTemplatesEditorController(proxies, null!, new MailTemplatesEditorService(proxies)), answers);
	}

	[Fact]
	public async Task Directory_tags_are_encoded_for_the_editor_and_stored_decoded_and_sms_shows_only_where_sent()
	{
		var (controller, users) = New(new MailTemplateItem { Subject = "Hello <ad:givenName>", HtmlBody = "<p><ad:mail>x</ad:mail></p>", AipLabelId = "Protect" });

		SettingMailTemplateItemEditUi shown = await controller.GetMailTemplateSettings(12, "PasswordReminderLetter");

		Assert.Equal("Hello {{ad:givenName}}", shown.Subject);
		Assert.Equal("<p>{{ad:mail}}x{{/ad:mail}}</p>", shown.HtmlBody);
		Assert.True(shown.IsSmsBodyVisible);
		Assert.True(shown.IsDocumentProtected);
		Assert.False((await controller.GetMailTemplateSettings(12, "AccountStatementLetter")).IsSmsBodyVisible);

		// Saving turns the editor's tags back into directory tags.
		await controller.SetMailTemplateSettings(12, new SettingMailTemplateItemEditUi { Subject = "Hi {{ad:givenName}}", TextBody = "{{ad:mail}}a{{/ad:mail}}" });

		var saved = (MailTemplateItem)users.Calls.Single(c => c.Name == "SetMailTemplate").Args[1]!;
		Assert.Equal("Hi <ad:givenName>", saved.Subject);
		Assert.Equal("<ad:mail>a</ad:mail>", saved.TextBody);
	}
}
