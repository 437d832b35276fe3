using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.MailTemplate;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The mail template list: each template's flags come from the settings name of its link, matched
/// without regard to case: what the user customised, an SMS body, an attachment and whether that
/// attachment is password protected.
/// </summary>
public class MailTemplatesServiceTests
{
	[Fact]
	public async Task Templates_take_their_flags_from_the_settings_name_of_their_link()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetMailTemplatesCustomisationStatus", new List<MailTemplateCustomisationStatus>
			{
				new() { Name = "userpasswordresetletter", IsHtmlCustomised = true, IsSmsCustomised = true },
			})
			.On("GetProtectedMailTemplates", new List<string> { "ACCOUNTSTATEMENTLETTER", "removeusersarchivesletter" });

		var items = (await new MailTemplatesService(fakes.Provider).GetMailTemplatesAsync(4)).SelectMany(g => g.MailTemplateItems).ToList();
		SettingsMailTemplateItemUi Item(string name) => items.Single(i => i.Url.EndsWith("settingsName=" + name));

		// Customisation flags of the user's own copy.
		Assert.True(Item("UserPasswordResetLetter").IsHtmlCustomised);
		Assert.True(Item("UserPasswordResetLetter").IsSmsCustomised);
		Assert.False(Item("UserPasswordResetLetter").IsSubjectCustomised);
		Assert.False(Item("AccountStatementLetter").IsHtmlCustomised);

		// SMS bodies only for the SMS templates, attachments only for the document templates.
		Assert.True(Item("UserPasswordResetLetter").HasSmsBody);
		Assert.False(Item("UserPasswordResetLetter").SendsAttachment);
		Assert.False(Item("AccountStatementLetter").HasSmsBody);
		Assert.True(Item("AccountStatementLetter").SendsAttachment);

		// Protection is asked once for the attachment templates, each name once, and marks every row of a
		// protected template (one template stands in two groups).
		var asked = (List<string>)fakes.ArgsOf("GetProtectedMailTemplates")[1];
		Assert.Single(asked, n => n == "RemoveUsersArchivesLetter");
		Assert.DoesNotContain("UserPasswordResetLetter", asked);
		var archives = items.Where(i => i.Url.EndsWith("settingsName=RemoveUsersArchivesLetter")).ToList();
		Assert.Equal(2, archives.Count);
		Assert.All(archives, i => Assert.True(i.IsDocumentProtected));
		Assert.True(Item("AccountStatementLetter").IsDocumentProtected);
		Assert.False(Item("OrphanedAdUsersLetter").IsDocumentProtected);
	}
}
