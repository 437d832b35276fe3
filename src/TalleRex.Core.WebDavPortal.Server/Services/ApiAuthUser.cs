/*
 * A claims principal carrying a login name plus organization, item, account and display-name
 * claims. It is built either from an Exchange account record or by wrapping an existing
 * principal's identities, and the typed properties read the first matching claim on each access.
 */
using System.Security.Claims;
using System.Security.Principal;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using System.Linq;
using System.Collections.Generic;

namespace TalleRex.Core.WebDavPortal.Server.Services ;

public class ApiAuthUser : ClaimsPrincipal
{
	/// <summary>
	/// A null orgId or display name becomes an empty string, so every claim has a value. The item
	/// and account IDs are stored as decimal text, which OrgItemId and AccountId parse back.
	/// </summary>
	private static ClaimsIdentity GetClaimsIdentity(string login, SimpleExchangeAccount account, string orgId)
	{
		var claims = new List<Claim>
		{
			new("OrganizationId", orgId ?? ""),
			new("OrgItemId", $"{account.ItemID}"),
			new("AccountId", $"{account.AccountID}"),
			new("DisplayName", account.DisplayName ?? "")
		};

		var identity = new ClaimsIdentity(new GenericIdentity(login), claims);
		return identity;
	}

	public ApiAuthUser(string login, SimpleExchangeAccount account, string orgId) : base(GetClaimsIdentity(login, account, orgId))
	{
	}
	
	/// <summary>
	/// Reuses every identity of the given principal, so the typed properties read its claims
	/// without rebuilding them.
	/// </summary>
	public ApiAuthUser(ClaimsPrincipal principal) : base(principal.Identities)
	{
	}

	public string Login => Identity?.Name;
	public string OrganizationId => Claims.FirstOrDefault(x => x.Type == "OrganizationId")?.Value;
	/// <summary>
	/// A missing claim yields 0, but a claim whose value is not numeric makes int.Parse throw
	/// FormatException.
	/// </summary>
	public int OrgItemId => int.Parse(Claims.FirstOrDefault(x => x.Type == "OrgItemId")?.Value ?? "0");
	public int AccountId => int.Parse(Claims.FirstOrDefault(x => x.Type == "AccountId")?.Value ?? "0");
	public string DisplayName => Claims.FirstOrDefault(x => x.Type == "DisplayName")?.Value;
}
