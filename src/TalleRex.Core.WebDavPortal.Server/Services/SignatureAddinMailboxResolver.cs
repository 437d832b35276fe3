using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>
/// Outcome of resolving the mailbox named by a browser add-in request.
/// </summary>
/// <param name="Access">Resolver decision for the request.</param>
/// <param name="Account">Target mailbox account when the request may proceed.</param>
/// <param name="Denial">Bounded denial category for audit records.</param>
public sealed record SignatureAddinMailbox(
	SignatureAddinMailboxAccess Access,
	SimpleExchangeAccount Account,
	SignatureAddinMailboxDenial? Denial = null);

/// <summary>
/// Resolves a caller and optional sender mailbox to the matching mailbox account.
/// </summary>
public sealed class SignatureAddinMailboxResolver
{
	private readonly ISignatureAddinMailboxDirectory _directory;
	private readonly SignatureAddinMailboxAccessCache _accessCache;

	public SignatureAddinMailboxResolver(ISignatureAddinMailboxDirectory directory, SignatureAddinMailboxAccessCache cache)
	{
		_directory = directory;
		_accessCache = cache;
	}

	/// <summary>
	/// Enforces the browser add-in mailbox rules for the caller identity.
	/// The caller's own mailbox is always allowed.
	/// </summary>
	/// <param name="caller">Authenticated caller.</param>
	/// <param name="sender">Optional mailbox requested by the browser add-in.</param>
	/// <returns>The authorization result with the target mailbox account when allowed.</returns>
	public async Task<SignatureAddinMailbox> ResolveAsync(ClaimsPrincipal caller, string sender)
	{
		// The caller's mailbox comes only from this claim, never from the sender value.
		string userPrincipalName = caller.FindFirst("signature_addin_upn")?.Value;
		if (string.IsNullOrEmpty(userPrincipalName))
		{
			// With no caller identity, an empty sender means nothing to resolve, and a named
			// sender is refused.
			if (string.IsNullOrEmpty(sender))
			{
				return NotFound();
			}

			return Denied(SignatureAddinMailboxDenial.UserHasNoAccount);
		}

		SimpleExchangeAccount user = await _directory.FindAccountAsync(userPrincipalName);
		if (user == null)
		{
			return Denied(SignatureAddinMailboxDenial.UserHasNoAccount);
		}

		// An empty sender, or one equal to the caller's UPN ignoring case, is the caller's own
		// mailbox and skips any permission read.
		if (string.IsNullOrEmpty(sender) || string.Equals(sender, userPrincipalName, StringComparison.OrdinalIgnoreCase))
		{
			return Allowed(user);
		}

		SimpleExchangeAccount requested = await _directory.FindAccountAsync(sender);
		if (requested == null)
		{
			return NotFound();
		}

		// A sender that resolves to the caller's own account is allowed even when spelled
		// differently.
		if (requested.AccountID == user.AccountID)
		{
			return Allowed(requested);
		}

		// Mailboxes of another organization are refused without reading Exchange rights.
		if (requested.ItemID != user.ItemID)
		{
			return Denied(SignatureAddinMailboxDenial.OtherOrganization);
		}

		Func<string, bool> isUser = IsUser(userPrincipalName, user);
		// The decision is cached per caller and mailbox account pair, so a changed right can take
		// up to Lifetime to show.
		bool hasAccess = await _accessCache.GetOrReadAsync(
			user.AccountID,
			requested.AccountID,
			() => _directory.HasSendRightAsync(requested, sender, isUser));
		return hasAccess ? Allowed(requested) : Denied(SignatureAddinMailboxDenial.NoExchangeRight);
	}

	private static SignatureAddinMailbox Denied(SignatureAddinMailboxDenial denial) => new(
		SignatureAddinMailboxAccess.Denied,
		null,
		denial);

	private static SignatureAddinMailbox Allowed(SimpleExchangeAccount account) => new(
		SignatureAddinMailboxAccess.Allowed,
		account);

	private static SignatureAddinMailbox NotFound() => new(
		SignatureAddinMailboxAccess.MailboxNotFound,
		null);

	/// <summary>
	/// Matches the caller by full UPN, account name or the part before "@", ignoring case; empty
	/// values never match.
	/// </summary>
	private static Func<string, bool> IsUser(string userPrincipalName, SimpleExchangeAccount user)
	{
		string alias = userPrincipalName.Split('@')[0];
		HashSet<string> names = new[] { userPrincipalName, user.AccountName, alias }
			.Where(n => !string.IsNullOrEmpty(n))
			.ToHashSet(StringComparer.OrdinalIgnoreCase);
		return name => !string.IsNullOrEmpty(name) && names.Contains(name);
	}
}
