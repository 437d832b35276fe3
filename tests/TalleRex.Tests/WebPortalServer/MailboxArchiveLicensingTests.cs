using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The archive state of a mailbox as read from the user's Office 365 licences: known only when a paid
/// root licence is there and no group-less Exchange licence could grant an archive unseen.
/// </summary>
public class MailboxArchiveLicensingTests
{
	private static O365UserLicense Licence(string name, params string[] groups) =>
		new() { Name = name, ResourceGroups = groups.Select(g => new O365ResourceGroup { Name = g }).ToList() };

	[Fact]
	public void Archive_flags_come_from_the_paid_licences_and_names_from_the_root_ones_only()
	{
		var state = MailboxArchiveLicensing.Evaluate([
			Licence(" E3 ", "root", "ExchangeOnline"),
			Licence("e3", "Root"),
			Licence("Archiving", "ExchangeArchive"),
			Licence("Free")]);

		Assert.Equal(new MailboxArchiveLicense(true, false, "E3"), state);

		// No root licence, or a group-less Exchange licence beside it: nothing can be said.
		Assert.Same(MailboxArchiveLicense.Unknown, MailboxArchiveLicensing.Evaluate([Licence("Archiving", "ExchangeArchive")]));
		Assert.Same(MailboxArchiveLicense.Unknown, MailboxArchiveLicensing.Evaluate([Licence("E1", "Root"), Licence("Exchange Online (Plan 2)")]));
		Assert.Same(MailboxArchiveLicense.Unknown, MailboxArchiveLicensing.Evaluate([]));

		// A root licence with no name gives no name list rather than an empty one.
		Assert.Equal(new MailboxArchiveLicense(false, true, null), MailboxArchiveLicensing.Evaluate([Licence(" ", "Root", "ExchangeArchiveAddOn")]));
	}
}
