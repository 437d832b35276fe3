using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.EnterpriseServer.Code.EmailSecurity;

/// <summary>
/// Email security (the spam filter in front of a space's mail): the mail routes that users keep, and the space's
/// protected mailboxes. A route belongs to a user (UserID), or to nobody when an administrator keeps it for all; a
/// space sees the routes of its owner and of the owner's resellers. A protected mailbox is a service item of the
/// EmailSecurity group in the space, named by its address; the daily journal is the ExchangeAccountDailyJournalEmailEnabled
/// row of the mailbox's account. The filter's own work goes to the provider of the space's EmailSecurity service.
/// </summary>
public class EmailSecurityController : IEmailSecurityController
{
    public const int ErrorAccessDenied = -55;
    public const int ErrorRouteNotFound = -1101;
    public const int ErrorRouteNameEmpty = -1102;

    private static readonly char[] HostSeparators = [',', ';', ' ', '\r', '\n', '\t'];

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public EmailSecurityController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>
    /// The service page tests its form before saving; with useExistingPassword the stored password of the service
    /// stands in for the blank one that the page sends.
    /// </summary>
    public bool TestConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator tests a service.");
        if (useExistingPassword)
            password = _db.ServiceProperties.Where(p => p.ServiceID == serviceId && p.PropertyName.ToLower() == "password")
                .Select(p => p.PropertyValue).FirstOrDefault() ?? "";
        var proxy = ServiceProxyFactory.GetServiceProxy<EmailSecurityProxy>(_db, serviceId);
        return proxy.TestConnection(schema, url, user, password);
    }

    /// <summary>Adds the route (ID 0) or updates it; answers its id, or a negative code.</summary>
    public int SetEmailSecurityRoute(EmailSecurityRoute route)
    {
        if (route == null || string.IsNullOrWhiteSpace(route.Name))
            return ErrorRouteNameEmpty;
        var userId = route.UserId > 0 ? route.UserId : (int?)null;
        if (userId == null ? !_security.IsAdministrator : !_security.CanAccessUser(_db, userId.Value))
            return ErrorAccessDenied;

        EmailSecurityRouteEntity entity;
        if (route.ID > 0)
        {
            entity = _db.EmailSecurityRoute.FirstOrDefault(r => r.ID == route.ID)!;
            if (entity == null)
                return ErrorRouteNotFound;
            if (!CanChange(entity))
                return ErrorAccessDenied;
        }
        else
        {
            entity = new EmailSecurityRouteEntity();
            _db.EmailSecurityRoute.Add(entity);
        }

        entity.Name = route.Name.Trim();
        entity.Type = route.Type;
        entity.Route = route.Route;
        entity.UserID = userId;
        entity.RouteType = (int)route.RouteType;
        entity.SmartHostAuthMechanism = (int)route.SmartHostAuthMechanism;
        entity.RequireTls = route.RequireTls;
        entity.AuthUsername = route.AuthUsername;
        if (!route.UseExistingAuthPassword || route.ID <= 0)
            entity.AuthPassword = route.AuthPassword;
        entity.Port = route.Port;
        entity.MaxMessageSize = route.MaxMessageSize;
        entity.MxHosts = route.MxHosts ?? "";
        entity.EnableSpamExperts = route.EnableSpamExperts;
        _db.SaveChanges();
        return entity.ID;
    }

    /// <summary>A route that a connector or a sender-based routing domain uses is kept, and the answer names them.</summary>
    public EmailSecurityResult DeleteEmailSecurityRoute(int id)
    {
        var entity = _db.EmailSecurityRoute.FirstOrDefault(r => r.ID == id)
            ?? throw new InvalidOperationException($"Email route {id} is not found.");
        if (!CanChange(entity))
            throw new UnauthorizedAccessException("The email route is not yours to delete.");
        var use = CheckUseEmailSecurityRoute(id);
        if (use.Status == EmailSecurityStatus.InUse)
            return use;
        _db.EmailSecurityRoute.Remove(entity);
        _db.SaveChanges();
        return new EmailSecurityResult { Status = EmailSecurityStatus.Success, Result = "" };
    }

    public EmailSecurityResult CheckUseEmailSecurityRoute(int id)
    {
        var consumers = _db.EmailRouteConnectors.Where(c => c.EmailRouteId == id).Select(c => c.ConnectorIdentity).ToList();
        consumers.AddRange(_db.SenderBasedRoutingDomains.Where(d => d.RouteId == id).Select(d => d.Domain.DomainName).ToList()!);
        consumers = consumers.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
        return consumers.Count == 0
            ? new EmailSecurityResult { Status = EmailSecurityStatus.Success, Result = "" }
            : new EmailSecurityResult { Status = EmailSecurityStatus.InUse, Result = string.Join(", ", consumers) };
    }

    /// <summary>The route without its password, null when it is missing or out of the caller's reach.</summary>
    public EmailSecurityRoute GetEmailSecurityRoute(int id)
    {
        var entity = _db.EmailSecurityRoute.FirstOrDefault(r => r.ID == id);
        return entity == null || !CanRead(entity) ? null! : ToRoute(entity);
    }

    /// <summary>UserID 0: every route the caller reaches (the service settings page's list); else that user's own.</summary>
    public List<EmailSecurityRoute> GetEmailSecurityRoutes(int UserID)
    {
        IEnumerable<EmailSecurityRouteEntity> routes;
        if (UserID > 0)
        {
            _security.CheckUserAccess(_db, UserID);
            routes = _db.EmailSecurityRoute.Where(r => r.UserID == UserID).ToList();
        }
        else
            routes = _db.EmailSecurityRoute.ToList().Where(CanRead);
        return routes.OrderBy(r => r.Name).Select(ToRoute).ToList();
    }

    public EmailSecurityResult GetAuthticket(int packageId, EmailSecurityUserRole role, string id)
    {
        CheckPackage(packageId);
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException("A domain or an address is required.", nameof(id));
        id = id.Trim();
        // The domains page names the domain by its id.
        if (role == EmailSecurityUserRole.Domain && int.TryParse(id, out var domainId))
            id = _db.Domains.Where(d => d.DomainID == domainId).Select(d => d.DomainName).FirstOrDefault() ?? id;
        var ownDomain = role == EmailSecurityUserRole.Domain ? id : id[(id.IndexOf('@') + 1)..];
        var packageIds = PackageController.NestedPackageIds(_db, packageId);
        if (!_db.Domains.Any(d => packageIds.Contains(d.PackageID) && d.DomainName == ownDomain))
            throw new UnauthorizedAccessException($"{ownDomain} is not a domain of space {packageId}.");
        return Proxy(packageId).GetAuthticket(id);
    }

    /// <summary>The routes of the space's owner and of the resellers above it, and the shared ones.</summary>
    public List<EmailSecurityRoute> GetEmailSecurityRoutesByPackageId(int packageId)
    {
        var package = CheckPackage(packageId);
        var owners = OwnerChain(package.UserID);
        return _db.EmailSecurityRoute.Where(r => r.UserID == null || owners.Contains(r.UserID.Value)).ToList()
            .OrderBy(r => r.Name).Select(ToRoute).ToList();
    }

    public string[] GetEmailSecurityMxHosts(int packageId) =>
        GetEmailSecurityRoutesByPackageId(packageId)
            .SelectMany(r => (r.MxHosts ?? "").Split(HostSeparators, StringSplitOptions.RemoveEmptyEntries))
            .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

    public int GetEmailSecurityQuotaUsedValue(int packageId)
    {
        CheckPackage(packageId);
        var packageIds = PackageController.NestedPackageIds(_db, packageId);
        var types = ItemTypeIds();
        return _db.ServiceItems.Count(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)
                                           && i.ItemTypeID != null && types.Contains(i.ItemTypeID.Value));
    }

    public int GetDailyJournalEmailQuotaUsedValue(int packageId)
    {
        CheckPackage(packageId);
        var packageIds = PackageController.NestedPackageIds(_db, packageId);
        return _db.ExchangeAccountDailyJournalEmailEnabled
            .Count(j => j.Item.PackageID != null && packageIds.Contains(j.Item.PackageID.Value));
    }

    public bool MailboxEmailSecurityEnabled(int itemId, int packageId, string emailAddress)
    {
        CheckPackage(packageId);
        if (string.IsNullOrWhiteSpace(emailAddress))
            return false;
        var types = ItemTypeIds();
        var address = emailAddress.Trim().ToLower();
        return _db.ServiceItems.Any(i => i.PackageID == packageId && i.ItemTypeID != null && types.Contains(i.ItemTypeID.Value)
                                         && i.ItemName != null && i.ItemName.ToLower() == address);
    }

    public bool MailboxDailyJournalEmailEnabled(int itemId, int packageId, string emailAddress)
    {
        CheckPackage(packageId);
        if (string.IsNullOrWhiteSpace(emailAddress))
            return false;
        var address = emailAddress.Trim().ToLower();
        return _db.ExchangeAccountDailyJournalEmailEnabled.Any(j => j.ItemID == itemId && j.Item.PackageID == packageId
            && ((j.Account.PrimaryEmailAddress != null && j.Account.PrimaryEmailAddress.ToLower() == address)
                || (j.Account.UserPrincipalName != null && j.Account.UserPrincipalName.ToLower() == address)));
    }

    private EmailSecurityProxy Proxy(int packageId) =>
        ServiceProxyFactory.GetPackageServiceProxy<EmailSecurityProxy>(_db, packageId, ResourceGroups.EmailSecurity);

    private List<int> ItemTypeIds() =>
        (from t in _db.ServiceItemTypes
         join g in _db.ResourceGroups on t.GroupID equals g.GroupID
         where g.GroupName == ResourceGroups.EmailSecurity
         select t.ItemTypeID).ToList();

    private PackagesEntity CheckPackage(int packageId)
    {
        var package = _db.Packages.FirstOrDefault(p => p.PackageID == packageId)
            ?? throw new InvalidOperationException($"Space {packageId} is not found.");
        _security.CheckUserAccess(_db, package.UserID);
        return package;
    }

    /// <summary>The user and its owners up the tree.</summary>
    private List<int> OwnerChain(int userId)
    {
        var chain = new List<int>();
        int? id = userId;
        while (id is int current && !chain.Contains(current))
        {
            chain.Add(current);
            id = _db.Users.Where(u => u.UserID == current).Select(u => u.OwnerID).FirstOrDefault();
        }
        return chain;
    }

    private bool CanRead(EmailSecurityRouteEntity route) =>
        route.UserID == null ? _security.IsAuthenticated
            : _security.CanAccessUser(_db, route.UserID.Value) || OwnerChain(_security.EffectiveUserId > 0 ? _security.EffectiveUserId : _security.UserId).Contains(route.UserID.Value);

    private bool CanChange(EmailSecurityRouteEntity route) =>
        route.UserID == null ? _security.IsAdministrator : _security.CanAccessUser(_db, route.UserID.Value);

    private EmailSecurityRoute ToRoute(EmailSecurityRouteEntity r) => new()
    {
        ID = r.ID,
        Name = r.Name ?? "",
        Type = r.Type ?? "",
        Route = r.Route ?? "",
        UserId = r.UserID ?? 0,
        Username = r.UserID == null ? "" : _db.Users.Where(u => u.UserID == r.UserID).Select(u => u.Username).FirstOrDefault() ?? "",
        RouteType = (EmailSecurityType)(r.RouteType ?? 0),
        SmartHostAuthMechanism = (AuthMechanisms)(r.SmartHostAuthMechanism ?? 0),
        RequireTls = r.RequireTls ?? false,
        AuthUsername = r.AuthUsername ?? "",
        UseExistingAuthPassword = !string.IsNullOrEmpty(r.AuthPassword),
        Port = r.Port ?? 0,
        MaxMessageSize = r.MaxMessageSize ?? -1,
        MxHosts = r.MxHosts,
        EnableSpamExperts = r.EnableSpamExperts,
    };
}
