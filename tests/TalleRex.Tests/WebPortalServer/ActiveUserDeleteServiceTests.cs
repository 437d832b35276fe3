using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

public class ActiveUserDeleteServiceTests
{
	[Fact]
	public void The_online_mailbox_answer_trusts_the_live_lookup_and_falls_back_to_the_stored_type_only_when_it_failed()
	{
		// The live lookup answered: only a mailbox of a mailbox recipient type counts, whatever type is stored.
		Assert.True(ActiveUserDeleteService.ResolveHasOnlineMailbox(new ExchangeOnlineMailbox { TypeDetails = ExchangeOnlineRecipientTypeDetails.SharedMailbox }, false, ExchangeAccountType.Mailbox));
		Assert.False(ActiveUserDeleteService.ResolveHasOnlineMailbox(new ExchangeOnlineMailbox { TypeDetails = ExchangeOnlineRecipientTypeDetails.MailUser }, false, ExchangeAccountType.OnlineMailbox));
		Assert.False(ActiveUserDeleteService.ResolveHasOnlineMailbox(null, false, ExchangeAccountType.OnlineMailbox));

		// The live lookup failed: the stored account type decides.
		Assert.True(ActiveUserDeleteService.ResolveHasOnlineMailbox(null, true, ExchangeAccountType.OnlineRoomMailbox));
		Assert.False(ActiveUserDeleteService.ResolveHasOnlineMailbox(null, true, ExchangeAccountType.Mailbox));
	}

	[Fact]
	public void Users_and_online_mailboxes_have_no_on_premise_mailbox()
	{
		Assert.True(ActiveUserDeleteService.IsOnPremiseMailboxAccountType(ExchangeAccountType.Mailbox));
		Assert.True(ActiveUserDeleteService.IsOnPremiseMailboxAccountType(ExchangeAccountType.Room));
		Assert.False(ActiveUserDeleteService.IsOnPremiseMailboxAccountType(ExchangeAccountType.User));
		Assert.False(ActiveUserDeleteService.IsOnPremiseMailboxAccountType(ExchangeAccountType.OnlineSharedMailbox));
		Assert.False(ActiveUserDeleteService.IsOnPremiseMailboxAccountType(ExchangeAccountType.SharedOnlineArchiveMailbox));
	}
}
