/*
 * Answers mailbox lookups and send-right checks for the signature add-in by forwarding them to the
 * proxy's Exchange Server and Exchange Online services. HasSendRightAsync takes the Exchange
 * Online path when the mailbox has IsO365Account set and otherwise reads the on-premises
 * permission lists. In both paths the caller-supplied isUser predicate decides whether a listed
 * principal is the current user.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>
/// Reads mailbox accounts and Exchange or Exchange Online permissions through the enterprise proxy.
/// </summary>
public sealed class ProxySignatureAddinMailboxDirectory : ISignatureAddinMailboxDirectory
{
	private readonly IProxyProvider _proxies;

	public ProxySignatureAddinMailboxDirectory(IProxyProvider proxies) => _proxies = proxies;

	public async Task<SimpleExchangeAccount> FindAccountAsync(string name) =>
		await _proxies.ExchangeServer.GetSharedFoldersUserByAccountNameAsync(name);

	public async Task<bool> HasSendRightAsync(
		SimpleExchangeAccount mailbox,
		string mailboxName,
		Func<string, bool> isUser)
	{
		// The Exchange Online lists are queried in order: full access, then send-as, then
		// send-on-behalf. Each returns early on a match, so the later proxy calls are skipped, and
		// a null list counts as empty.
		if (mailbox.IsO365Account)
		{
			var full = await _proxies.ExchangeOnline.GetMailboxFullAccessUsersAsync(mailbox.ItemID, mailboxName)
				?? Array.Empty<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxFullAccessItem>();
			if (full.Any(f => isUser(f.User)))
			{
				return true;
			}

			var sendAs = await _proxies.ExchangeOnline.GetMailboxSendAsUsersAsync(mailbox.ItemID, mailboxName)
				?? Array.Empty<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxSendAsItem>();
			if (sendAs.Any(s => isUser(s.Trustee)))
			{
				return true;
			}

			var onBehalf = await _proxies.ExchangeOnline.GetMailboxSendOnBehalfUsersAsync(mailbox.ItemID, mailboxName)
				?? Array.Empty<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxSendOnBehalfItem>();
			// Send-on-behalf entries are matched on MailboxIdentity, while the other two lists use
			// User and Trustee.
			return onBehalf.Any(s => isUser(s.MailboxIdentity));
		}

		var permissions = await _proxies.ExchangeServer.GetMailboxPermissionsAsync(mailbox.ItemID, mailbox.AccountID);
		// On this path a null result throws, whereas a null Exchange Online list is treated as no
		// rights.
		if (permissions == null)
		{
			throw new InvalidOperationException($"The permissions of mailbox {mailboxName} could not be read");
		}

		// The three lists are merged, and any account grants the right if its user principal name,
		// primary email address or account name satisfies isUser.
		return (permissions.FullAccessAccounts ?? Array.Empty<TalleRex.Providers.Base.HostedSolution.ExchangeAccount>())
			.Concat(permissions.SendAsAccounts ?? Array.Empty<TalleRex.Providers.Base.HostedSolution.ExchangeAccount>())
			.Concat(permissions.OnBehalfOfAccounts ?? Array.Empty<TalleRex.Providers.Base.HostedSolution.ExchangeAccount>())
			.Any(a => isUser(a.UserPrincipalName) || isUser(a.PrimaryEmailAddress) || isUser(a.AccountName));
	}
}
