using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// What the Microsoft 365 satellite services share: an organization reached through the organizations service (which
/// refuses one that the caller may not reach), its Microsoft 365 settings, its accounts, and the proxy of the
/// Microsoft Online provider of its space on Core.Server. Abstract, so the registration skips it.
/// </summary>
public abstract class MicrosoftOnlineSatelliteBase
{
    protected readonly EnterpriseServerContext Db;
    protected readonly SecurityContext Security;
    protected readonly IOrganizationController Orgs;

    protected const string AuditSource = "MICROSOFT_ONLINE";

    protected MicrosoftOnlineSatelliteBase(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs)
    {
        Db = db;
        Security = security;
        Orgs = orgs;
    }

    /// <summary>The organization's service item; throws when it is missing or the caller may not reach it.</summary>
    protected ServiceItemsEntity OrgItem(int itemId)
    {
        var item = Db.ServiceItems.AsNoTracking().FirstOrDefault(i => i.ItemID == itemId
            && Db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID))
            ?? throw new InvalidOperationException($"Organization {itemId} is not found.");
        var owner = Db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => (int?)p.UserID).FirstOrDefault();
        if (owner == null ? !Security.IsAdministrator : !Security.CanAccessUser(Db, owner.Value))
            throw new UnauthorizedAccessException($"The signed-in user may not access organization {itemId}.");
        return item;
    }

    /// <summary>The organization's Microsoft 365 settings (access checked by the organizations service).</summary>
    protected OrganizationO365Settings O365Settings(int itemId) => Orgs.GetOrganizationO365Settings(itemId);

    /// <summary>The tenant of the organization; throws when it is not joined to one.</summary>
    protected string TenantId(int itemId) =>
        O365Settings(itemId).TenantId?.ToString()
        ?? throw new InvalidOperationException($"Organization {itemId} is not joined to a Microsoft 365 tenant.");

    /// <summary>The Microsoft Online provider of the organization's space.</summary>
    protected MicrosoftOnlineServicesProxy Proxy(int itemId) => PackageProxy(OrgItem(itemId).PackageID ?? 0);

    protected MicrosoftOnlineServicesProxy PackageProxy(int packageId) =>
        ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(Db, packageId, ResourceGroups.MicrosoftOnlineServices);

    /// <summary>The account of the organization; throws when it is not there.</summary>
    protected ExchangeAccountsEntity Account(int itemId, int accountId) =>
        Db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId && a.AccountID == accountId)
        ?? throw new InvalidOperationException($"Account {accountId} of organization {itemId} is not found.");

    /// <summary>The provider's view of an account: its names and cloud object id.</summary>
    protected static OrganizationUser ToOrgUser(ExchangeAccountsEntity a) => new()
    {
        AccountId = a.AccountID,
        ItemId = a.ItemID,
        AccountName = a.AccountName,
        DisplayName = a.DisplayName,
        PrimaryEmailAddress = a.PrimaryEmailAddress,
        UserPrincipalName = a.UserPrincipalName,
        SamAccountName = a.SamAccountName,
        AzureObjectId = a.AzureObjectId,
        IsO365Account = a.IsO365Account,
    };

    /// <summary>A JSON value kept among the organization's settings rows (a keyless table, so by SQL with parameters).</summary>
    protected T? GetOrgValue<T>(int itemId, string name) where T : class
    {
        var text = Db.ExchangeOrganizationSettings.AsNoTracking()
            .Where(s => s.ItemID == itemId && s.SettingsName == name).Select(s => s.Xml).FirstOrDefault();
        if (string.IsNullOrEmpty(text))
            return null;
        try
        {
            return global::System.Text.Json.JsonSerializer.Deserialize<T>(text);
        }
        catch (global::System.Text.Json.JsonException)
        {
            return null;
        }
    }

    protected void SetOrgValue<T>(int itemId, string name, T? value) where T : class
    {
        Db.Database.ExecuteSql($"DELETE FROM ExchangeOrganizationSettings WHERE ItemID = {itemId} AND SettingsName = {name}");
        if (value == null)
            return;
        var text = global::System.Text.Json.JsonSerializer.Serialize(value);
        Db.Database.ExecuteSql($"INSERT INTO ExchangeOrganizationSettings (ItemID, SettingsName, Xml) VALUES ({itemId}, {name}, {text})");
    }

    /// <summary>Rows of a page by the start row and size, size 0 or less meaning all.</summary>
    protected static T[] Page<T>(global::System.Collections.Generic.IEnumerable<T> rows, int startRow, int maximumRows) =>
        rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToArray();

    protected static bool Contains(string? value, string? part) =>
        string.IsNullOrEmpty(part) || (value ?? "").Contains(part, StringComparison.OrdinalIgnoreCase);
}
