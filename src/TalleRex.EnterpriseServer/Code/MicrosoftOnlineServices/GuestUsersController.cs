using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Guest (B2B) users of a tenant: the directory is the tenant's (through the provider); the panel keeps only when a
/// guest's access ends, as an organization settings row, so the list can show it and the clean-up can act on it.
/// </summary>
public class GuestUsersController : MicrosoftOnlineSatelliteBase, IGuestUsersController
{
    internal const string ExpirationSettingsName = "GuestUsersExpiration";
    private readonly Tasks.ITaskManager _taskManager;

    public GuestUsersController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager) : base(db, security, orgs)
    {
        _taskManager = taskManager;
    }

    public GuestUsersPaged GetGuestUsersPaged(int itemId, NoLoginFilter noLoginFilter, string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows)
    {
        IEnumerable<GuestUser> rows = GetGuestUsers(itemId);
        var days = noLoginFilter switch
        {
            NoLoginFilter.NoLogin45 => 45,
            NoLoginFilter.NoLogin90 => 90,
            NoLoginFilter.NoLogin180 => 180,
            NoLoginFilter.NoLogin365 => 365,
            _ => 0,
        };
        if (days > 0)
        {
            var since = DateTimeOffset.UtcNow.AddDays(-days);
            rows = rows.Where(u => u.LastSignInDateTime == null || u.LastSignInDateTime < since);
        }
        if (!string.IsNullOrEmpty(filterValue))
            rows = rows.Where(u => (filterColumn ?? "") switch
            {
                nameof(GuestUser.DisplayName) => Contains(u.DisplayName, filterValue),
                nameof(GuestUser.UserPrincipalName) => Contains(u.UserPrincipalName, filterValue),
                nameof(GuestUser.EmailAddress) => Contains(u.EmailAddress, filterValue),
                _ => Contains(u.DisplayName, filterValue) || Contains(u.UserPrincipalName, filterValue) || Contains(u.EmailAddress, filterValue),
            });
        var list = Sort(rows, sortColumn).ToList();
        return new GuestUsersPaged { RecordsCount = list.Count, GuestUsersPage = Page(list, startRow, maximumRows) };
    }

    /// <summary>"Column" or "Column DESC"; the display name when none is given.</summary>
    private static IEnumerable<GuestUser> Sort(IEnumerable<GuestUser> rows, string sortColumn)
    {
        var parts = (sortColumn ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
        Func<GuestUser, object?> key = (parts.FirstOrDefault() ?? "") switch
        {
            nameof(GuestUser.UserPrincipalName) => u => u.UserPrincipalName,
            nameof(GuestUser.EmailAddress) => u => u.EmailAddress,
            nameof(GuestUser.WhenCreated) => u => u.WhenCreated,
            nameof(GuestUser.ExpirationTime) => u => u.ExpirationTime,
            nameof(GuestUser.LastSignInDateTime) => u => u.LastSignInDateTime,
            _ => u => u.DisplayName,
        };
        return desc ? rows.OrderByDescending(key) : rows.OrderBy(key);
    }

    public void RemoveGuestUser(int itemId, string userPrincipalName, string objectId)
    {
        Proxy(itemId).RemoveGuestUser(O365Settings(itemId), objectId);
        var expirations = Expirations(itemId);
        if (expirations.Remove(objectId ?? ""))
            SetOrgValue(itemId, ExpirationSettingsName, expirations);
        _taskManager.WriteInfo(AuditSource, "REMOVE_GUEST_USER", userPrincipalName, $"ItemId: {itemId}, ObjectId: {objectId}");
    }

    public GuestUser GetGuestUser(int itemId, string objectId)
    {
        var user = Proxy(itemId).GetGuestUser(O365Settings(itemId), objectId);
        if (user != null && Expirations(itemId).TryGetValue(user.ObjectId.ToString(), out var expires))
            user.ExpirationTime = expires;
        return user!;
    }

    public void InviteGuestUser(int itemId, string emailAddress, string inviteMessage, int expirationTimeInDays, string redirectUrl, string displayName)
    {
        if (string.IsNullOrWhiteSpace(emailAddress))
            throw new ArgumentException("A guest is invited by an email address.", nameof(emailAddress));
        var settings = O365Settings(itemId);
        var objectId = Proxy(itemId).InviteGuestUser(settings, emailAddress.Trim(), inviteMessage,
            string.IsNullOrEmpty(redirectUrl) ? settings.GuestUsersRedirectPage : redirectUrl, displayName);
        if (expirationTimeInDays > 0 && !string.IsNullOrEmpty(objectId))
            SetExpiration(itemId, objectId, expirationTimeInDays);
        _taskManager.WriteInfo(AuditSource, "INVITE_GUEST_USER", emailAddress, $"ItemId: {itemId}, ObjectId: {objectId}, Days: {expirationTimeInDays}");
    }

    /// <summary>Days from now; 0 or less takes the end away.</summary>
    public void UpdateGuestUserExpirationTime(int itemId, string objectId, int expirationTimeInDays)
    {
        OrgItem(itemId);
        SetExpiration(itemId, objectId, expirationTimeInDays);
    }

    public GuestUser[] GetGuestUsers(int itemId)
    {
        var users = Proxy(itemId).GetGuestUsers(O365Settings(itemId)) ?? [];
        var expirations = Expirations(itemId);
        foreach (var user in users)
            if (expirations.TryGetValue(user.ObjectId.ToString(), out var expires))
                user.ExpirationTime = expires;
        return users;
    }

    public Task SetGuestUserDisplayName(int itemId, string objectId, string displayName)
    {
        if (string.IsNullOrWhiteSpace(displayName))
            throw new ArgumentException("A guest's display name is required.", nameof(displayName));
        Proxy(itemId).SetGuestUserDisplayName(O365Settings(itemId), objectId, displayName.Trim());
        return Task.CompletedTask;
    }

    private Dictionary<string, DateTime> Expirations(int itemId) =>
        new(GetOrgValue<Dictionary<string, DateTime>>(itemId, ExpirationSettingsName) ?? new(), StringComparer.OrdinalIgnoreCase);

    private void SetExpiration(int itemId, string objectId, int days)
    {
        if (!Guid.TryParse(objectId, out var id))
            throw new ArgumentException("A guest is named by its object id.", nameof(objectId));
        var expirations = Expirations(itemId);
        if (days > 0)
            expirations[id.ToString()] = DateTime.UtcNow.Date.AddDays(days);
        else
            expirations.Remove(id.ToString());
        SetOrgValue(itemId, ExpirationSettingsName, expirations);
    }
}
