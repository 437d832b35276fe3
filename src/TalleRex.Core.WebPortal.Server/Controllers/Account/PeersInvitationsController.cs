/*
 * Serves the account area's peer invitation endpoints to authenticated callers and passes each
 * request through to the users proxy. Deleting and resending forward the user id directly. The
 * paged listing first cleans the client's filter and sort column text with FixColumnName. It then
 * maps the returned items into UI rows along with a total count.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

[ApiController]
[Route("api/Account/[controller]/[action]")]
[Authorize]
public class PeersInvitationsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
    : ControllerBaseExt(proxies, authorizedUser), IPeersInvitationsController
{
    [HttpPost]
    public Task DeletePeerInvitation(int userId)
    {
        return Proxies.Users.DeletePeerInvitationAsync(userId);
    }

    [HttpPost]
    public Task ResendPeerInvitation(int userId, string invitePageBaseUrl)
    {
        return Proxies.Users.UpdatePeerInvitationCreatedCodeAsync(userId, invitePageBaseUrl);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<PeerInvitationUi>> GetPeerInvitationsPaged(PeerInvitationTablePagedFilter filter)
    {
        // Null filter, value and order text become empty strings before the call, so the proxy
        // never receives null for them. The start row is computed by TablePagedFilterHelper from
        // the filter.
        var invitations = await Proxies.Users.GetPeersInvitationsPagedAsync(
            filter.UserId,
            FixColumnName(filter.FilterColumn ?? string.Empty),
            filter.FilterValue ?? string.Empty, 
            FixColumnName(filter.OrderBy ?? string.Empty),
            TablePagedFilterHelper.StartRow(filter),
            filter.PageSize);
            
        var items = invitations.Items.ToArray(WebMapper.ToPeerInvitationUi);
        
        return new TablePagedDataUi<PeerInvitationUi>
        {
            Total = invitations.Count,
            Data = items
        };
    }

    /// <summary>
    /// Accepts only a single column name, optionally followed by ASC or DESC, and swaps known UI
    /// names for their query names. For example, "CustomerName desc" becomes "ud.Username desc",
    /// while "Name;x" yields an empty string. Blank or whitespace-only input is returned unchanged.
    /// </summary>
    private string FixColumnName(string tableColumnName)
    {
        if (string.IsNullOrWhiteSpace(tableColumnName))
        {
            return tableColumnName;
        }

        var propertyName = tableColumnName.Split(' ').First();
        if (!IsColumnExpression(propertyName, tableColumnName.Substring(propertyName.Length)))
        {
            return string.Empty;
        }

        return tableColumnName.Replace(propertyName, GetInternalColumnName(propertyName));
    }

    private static bool IsColumnExpression(string propertyName, string remainder)
    {
        // A name containing any character other than an ASCII letter, digit or underscore is
        // rejected. So is an empty name, which results from input that starts with a space.
        if (propertyName.Length == 0 || !propertyName.All(c => char.IsAsciiLetterOrDigit(c) || c == '_'))
        {
            return false;
        }

        var direction = remainder.Trim();
        return direction.Length == 0
            || direction.Equals("ASC", StringComparison.OrdinalIgnoreCase)
            || direction.Equals("DESC", StringComparison.OrdinalIgnoreCase);
    }

    private string GetInternalColumnName(string modelColumnName)
    {
        // Only these two names are translated; any other accepted name passes through unchanged.
        return modelColumnName switch
        {
            "CustomerName" => "ud.Username",
            "UserName" => "u.Username",
            _ => modelColumnName
        };
    }
}
